/*
 * Tracks whether a camera rendered this object: rendering sets the flag, and LateUpdate clears it
 * every frame.
 */
using UnityEngine;

public class RenderCheck : MonoBehaviour {
	private bool _isBecame;
	public bool isBecame { get { return this._isBecame; } }

	void Awake(){
		this._isBecame = true;
	}

	void OnWillRenderObject(){
		this._isBecame = true;
	}

	void LateUpdate(){
		this._isBecame = false;
	}
}
