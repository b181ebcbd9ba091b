/*
 * Declares a serializable parameter class with an explosion effect id and a life value that
 * defaults to 100.
 */
using UnityEngine;

public class Scriptableobject_BossParameter : MonoBehaviour {
	
	[System.Serializable]
	public class parameter {
		public int explosionEffId;
		public int life = 100;
	}
}
