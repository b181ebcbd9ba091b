/*
 * Finds screen settings by id or by scene name.
 */
using System.Linq;
using UnityEngine;

public class Scriptableobject_Screen : ScriptableObject {
	public ScreenData.Screen[] ScreenDataList;

	public ScreenData.Screen? SelectScreenData(int id) {
		// The first matching entry wins, and null is returned when nothing matches.
		var list = ScreenDataList.Where(p => p.id == id);
		if (list.Count() > 0){
			return list.First();
		}
		return null;
	}

	public ScreenData.Screen? SelectScreenData(string SceneName) {
		var list = ScreenDataList.Where(p => p.SceneName == SceneName);
		if (list.Count() > 0){
			return list.First();
		} 
		return null;
	}
}
