/*
 * A Map subclass that adds no members or behavior of its own.
 */
using UnityEngine;

public class SimpleMap : Map
{

}
