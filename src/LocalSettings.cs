/*
 * ScriptableObject asset storing two boolean flags, LocalCfs and UnitTest.
 */
using UnityEngine;

public class LocalSettings : ScriptableObject
{
    public bool LocalCfs;
    public bool UnitTest;
}
