/*
 * Two empty MonoBehaviourEx components; ParticleObserver also runs in edit mode.
 */
using UnityEngine;

[ExecuteAlways]
public class ParticleObserver : MonoBehaviourEx
{

}

public class Anchor : MonoBehaviourEx
{

}
