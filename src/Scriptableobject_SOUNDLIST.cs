/*
 * Reuses the sound entry list of Scriptableobject_Base without adding anything.
 */
using UnityEngine;

public class Scriptableobject_SOUNDLIST : Scriptableobject_Base {
}
