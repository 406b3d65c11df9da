using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game through the stand-in as the player does. The game keeps static state, so
/// tests run one at a time and each begins with Fresh(), a reset through the game's own calls.</summary>
static class Play
{
	public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	[ModuleInitializer]
	internal static void SetDataPath() => Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);

	/// <summary>A first start: no continue data, no clear, only the album's default picture open.</summary>
	public static McUserDataManager Fresh()
	{
		var user = new McUserDataManager();
		user.Initialize();
		user.Save();
		var album = new BelbevioAlbumDataManager();
		album.Initialize();
		album.Save();
		return user;
	}

	/// <summary>Loads a scene as the game's own scene changes do, after AudioManager.Clear.</summary>
	public static void Start(string scene)
	{
		AudioManager.initialize();
		AudioManager.Clear();
		Runner.Start(scene, typeof(AudioManager).Assembly);
	}

	/// <summary>Plays a script of its own (tests/data) in SceneScenario, as the title or map starts one.</summary>
	public static void Scenario(string sceneId)
	{
		BelbevioEngine.SetSceneID(sceneId);
		Start("SceneScenario");
		Runner.Frame();
	}

	public static void Title()
	{
		Start("SceneTitle");
		Wait(1.5f);
	}

	/// <summary>The map, as Continue opens it, once its loading balloon is gone.</summary>
	public static void Map()
	{
		Start("SceneMap");
		Wait(4f);
	}

	/// <summary>Taps an icon, then the info window's OK.</summary>
	public static void RunEvent(int place)
	{
		Click("MapIcon_" + place);
		Wait(0.5f);
		Click("OkButton", Runner.Find("OkButton").Count);
		Wait(1f);
	}

	/// <summary>Taps through a scenario until the scene changes, then waits out the map's loading.</summary>
	public static void TapThrough()
	{
		for (int i = 0; i < 20 && Runner.Scene == "SceneScenario"; i++)
		{
			Tap();
			Wait(0.5f);
		}
		Wait(4f);
	}

	public static void Wait(float seconds) => Runner.Wait(seconds);
	public static void Tap() => Runner.Tap();
	public static void Click(string name, int n = 1) => Assert.True(Runner.Click(name, n), "no active " + name);
	public static string Screen() => Runner.Screen();

	/// <summary>The one active object of that name (the stand-in's Find would make a blank one).</summary>
	public static GameObject One(string name) => Runner.Find(name).Last();

	public static string Text(string name) => One(name).GetComponent<UnityEngine.UI.Text>().text;

	public static void NoErrors() => Assert.Empty(Runner.errors);
}
