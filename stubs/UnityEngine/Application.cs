// Stand-in for Unity's Application, Debug, LogType, Screen and ScreenOrientation: paths, URL and quit (logged; the host's loop ends on isQuitting),
// log lines printed to standard output (one each; an exception with its stack) and passed to the log events, and the screen's plain state.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static event LogCallback logMessageReceivedThreaded;

		private static string data, assets;

		private static string persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameHost");

		// Set by Quit; the host's frame loop ends when it reads true.
		public static bool isQuitting { get; set; }

		public static int targetFrameRate { get; set; } = -1;

		// The game's shipped files (Resources, StreamingAssets): the folder src of the checkout, found above the running program.
		public static string assetsPath
		{
			get { return assets ?? (assets = FindDataPath()); }
			set { assets = value; }
		}

		// The game's own data folder (its shipped files here), as on an installed build.
		public static string dataPath
		{
			get { return data ?? assetsPath; }
			set { data = value; }
		}

		public static string streamingAssetsPath
		{
			get { return assetsPath + "/StreamingAssets"; }
		}

		// As in Unity, the folder exists once it is asked for.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistent);
				return persistent;
			}
			set { persistent = value; }
		}

		private static string FindDataPath()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
				{
					return Path.Combine(dir.FullName, "src");
				}
			}
			return AppContext.BaseDirectory;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			isQuitting = true;
			Debug.Log("Application.Quit");
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		// A release build; the host's --development makes it a development build.
		public static bool isDebugBuild { get; set; }

		public static void Log(object message)
		{
			Write(message, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Console.Out.WriteLine("Exception: " + exception);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		private static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, "", type);
		}
	}

	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;

		public static int height { get; set; } = 1080;

		public static bool fullScreen { get; set; } = true;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		public static bool autorotateToPortrait { get; set; } = true;

		public static bool autorotateToPortraitUpsideDown { get; set; } = true;

		public static bool autorotateToLandscapeLeft { get; set; } = true;

		public static bool autorotateToLandscapeRight { get; set; } = true;

		static bool fixedSize;

		// The host's screen of a fixed size (a handheld's own display): the game's SetResolution keeps it.
		public static void SetFixedSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
			fixedSize = true;
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			if (!fixedSize)
			{
				Screen.width = width;
				Screen.height = height;
			}
			fullScreen = fullscreen;
		}
	}
}
