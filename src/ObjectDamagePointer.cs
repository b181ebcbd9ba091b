/*
 * Marker whose position HitShot uses as the damage test point.
 */
using UnityEngine;

public class ObjectDamagePointer : MonoBehaviour {
}
