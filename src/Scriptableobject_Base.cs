/*
 * Holds a list of sound entries, each giving a file name, load paths and a loop flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scriptableobject_Base : ScriptableObject {
    [System.Serializable]
    public class SE {
		public string fileName;
		public string detail;
		public string ResourceLoadPath;
		public string AssetBundleName;
		public string AssetBundlePath;
		
		/// <summary>
		/// Entries loop unless this is cleared.
		/// </summary>
		public bool isLoop = true;
    }
	public SE[] List;
}
