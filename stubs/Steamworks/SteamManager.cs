// Stand-in for Steamworks.NET's SteamManager: the one kept-alive component that starts the Steam stand-in, runs its callbacks each frame and shuts it down.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	static SteamManager instance;

	public static bool Initialized { get; private set; }

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		Initialized = SteamAPI.Init();
	}

	void Update()
	{
		if (Initialized) SteamAPI.RunCallbacks();
	}

	void OnDestroy()
	{
		if (instance != this) return;
		instance = null;
		if (Initialized) SteamAPI.Shutdown();
		Initialized = false;
	}
}
