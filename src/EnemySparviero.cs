/*
 * An empty MonoBehaviour whose Start and Update contain no code.
 */
using UnityEngine;



public class EnemySparviero : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
