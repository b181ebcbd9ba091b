/*
 * Checks the save-file and screen-list code without a frame loop: a written list reads back equal,
 * a read of a deleted save fails with an empty list, and screens are found by id or scene name,
 * with null for no match.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game's data code that needs no frame loop: the save files and the screen list.
public class DataTests
{
	/// <summary>
	/// Runs before any test here, so every save call lands in a folder new to this run rather than
	/// an earlier run's saves.
	/// </summary>
	static DataTests()
	{
		UseFreshDataFolder();
	}

	/// <summary>Points the game's saves in this process at a new empty folder.</summary>
	public static void UseFreshDataFolder()
	{
		string dir = HostRun.NewDataFolder();
		Directory.CreateDirectory(dir);
		Application.dataPath = dir;
		Application.persistentDataPath = dir;
	}

	[Fact]
	public void SaveDataWritesAListAndReadsTheSameListBack()
	{
		// The Japanese and empty entries check that the round trip keeps non-ASCII text and blank
		// lines.
		List<string> written = new List<string> { "first", "二番目", "", "last" };
		Assert.True(SaveData.writeFile(SaveData.LocalSaveType.UserData, written));
		Assert.True(SaveData.readFile(SaveData.LocalSaveType.UserData, out List<string> read));
		Assert.Equal(written, read);
	}

	[Fact]
	public void SaveDataReadOfAMissingFileFails()
	{
		// Deleting first makes the file missing even if another test wrote it.
		SaveData.deleteFile(SaveData.LocalSaveType.Other);
		Assert.False(SaveData.readFile(SaveData.LocalSaveType.Other, out List<string> read));
		Assert.Empty(read);
	}

	[Fact]
	public void ScreenListFindsAScreenByIdAndBySceneName()
	{
		Scriptableobject_Screen screens = ScriptableObject.CreateInstance<Scriptableobject_Screen>();
		screens.ScreenDataList = new[]
		{
			new ScreenData.Screen { id = ScreenData.Screen.Logo, SceneName = "Logo", type = ScreenData.ScreenType.LOGO },
			new ScreenData.Screen { id = ScreenData.Screen.Main, SceneName = "Title", type = ScreenData.ScreenType.TITLE },
		};
		Assert.Equal("Title", screens.SelectScreenData(ScreenData.Screen.Main).Value.SceneName);
		Assert.Equal(ScreenData.Screen.Logo, screens.SelectScreenData("Logo").Value.id);
		Assert.Null(screens.SelectScreenData(ScreenData.Screen.Ranking));
		// Scene-name lookup is case-sensitive: "title" does not match "Title".
		Assert.Null(screens.SelectScreenData("title"));
	}
}
