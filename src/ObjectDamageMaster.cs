/*
 * Marker: a character holding one in its children takes hits without HitShot's on-screen check.
 */
using UnityEngine;

public class ObjectDamageMaster : MonoBehaviour {
}
