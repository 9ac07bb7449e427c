/*
 * Declares an empty Unity component with no fields or behaviour.
 */
using Quabetro;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class FigureHudView : MonoBehaviour
{
}
