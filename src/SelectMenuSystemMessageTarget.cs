/*
 * Base for receivers of menu confirmation; OnEnterMenu does nothing unless overridden.
 */
using UnityEngine;

public class SelectMenuSystemMessageTarget : MonoBehaviour {

    public virtual void OnEnterMenu(int index) { }

}
