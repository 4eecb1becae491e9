/*
 * Tests SceneManager's queued scene loads and their progress, the back navigation, and a quit that
 * arrives mid-load. It also covers ResourceManager's prefab loading by name and type, and
 * LocalizationManager's language switch. Loads are driven frame by frame through the
 * LoadUntilEntered helper. The prefab test writes its own JSON prefab to the temporary folder, and
 * Resources finds that folder first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests : HostTest
{
	/// <summary>
	/// Steps frames while a load is pending and the host has not quit, and records the progress
	/// after each frame. The cap of 500 frames ends a load that never finishes instead of hanging
	/// the test.
	/// </summary>
	static List<float> LoadUntilEntered(SceneManager scenes)
	{
		List<float> progress = new List<float>();
		for (int i = 0; i < 500 && scenes.IsLoading && !Host.HasQuit; i++)
		{
			Host.Frame();
			progress.Add(scenes.LoadProgress);
		}
		return progress;
	}

	[Fact]
	public void EnterSceneLoadsWithProgressAndBackSceneReturns()
	{
		SceneManager scenes = SceneManager.Instance;
		scenes.BackScene();
		// With no previous scene, BackScene only logs and starts no load.
		Assert.Contains("Back Scene but pre scene is NULL!", Host.Logs);

		scenes.EnterScene("Menu");
		// A second request while one is pending is ignored, so SceneToLoad stays "Menu".
		scenes.EnterScene("Other");
		Assert.Equal("Menu", scenes.SceneToLoad);
		List<float> progress = LoadUntilEntered(scenes);
		Assert.Contains(0.3f, progress);
		// Progress passes 0.3 on the way and stays at 0.9 once the scene is entered.
		Assert.Equal(0.9f, scenes.LoadProgress);
		Assert.Equal("Menu", Host.LoadedLevel);
		Assert.Equal("Menu", scenes.CurrentScene);
		Assert.Null(scenes.PrevScene);

		scenes.EnterScene("Game");
		LoadUntilEntered(scenes);
		Assert.Equal("Game", scenes.CurrentScene);
		Assert.Equal("Menu", scenes.PrevScene);

		// Going back swaps the two scenes, so the one left becomes PrevScene.
		scenes.BackScene();
		LoadUntilEntered(scenes);
		Assert.Equal("Menu", scenes.CurrentScene);
		Assert.Equal("Game", scenes.PrevScene);
		Assert.Equal("Menu", Host.LoadedLevel);
	}

	[Fact]
	public void AQuitDuringALoadIsCarriedOutAfterIt()
	{
		SceneManager scenes = SceneManager.Instance;
		scenes.EnterScene("Menu");
		// Quit during a load is only flagged; the host quits once the load completes.
		Application.Quit();
		Assert.False(Host.HasQuit);
		Assert.True(scenes.ApplicationIsQuitting);

		LoadUntilEntered(scenes);
		Assert.Equal("Menu", Host.LoadedLevel);
		Assert.True(Host.HasQuit);
		Assert.False(scenes.IsLoading);
	}

	[Fact]
	public void LoadPrefabByNameTypeAndTypeName()
	{
		WriteResource("Prefabs/UILabel.prefab", "{ \"name\": \"Label\", \"components\": [ { \"type\": \"UILabel\", \"fields\": { \"text\": \"hi\" } } ] }");
		ResourceManager resources = ResourceManager.Instance;

		GameObject first = resources.LoadPrefab("UILabel");
		// The name comes from the file, not from the JSON "Label", because Resources.Load renames
		// the asset after its file.
		Assert.Equal("UILabel", first.name);
		Assert.True(first.activeInHierarchy);
		Assert.Equal("hi", resources.LoadPrefab<UILabel>("UILabel").text);
		UILabel byType = resources.LoadPrefab<UILabel>();
		// Without a path the prefab is found by the type's name, and each call gives a separate
		// instance.
		Assert.NotSame(first.GetComponent<UILabel>(), byType);
		Assert.Equal("hi", byType.text);

		// A missing file, a prefab without the asked component, and a type with no prefab all give
		// null.
		Assert.Null(resources.LoadPrefab("Missing"));
		Assert.Null(resources.LoadPrefab<UIButton>("UILabel"));
		Assert.Null(resources.LoadPrefab<UIButton>());
	}

	[Fact]
	public void LanguageSwitchesWhatGetStringReturns()
	{
		LocalizationManager localization = LocalizationManager.Instance;
		// English is the default, and a key with no entry is given back unchanged.
		Assert.Equal("English", localization.Language);
		Assert.Equal("Shop", localization.GetString("Shop"));

		localization.Language = "Chinese";
		Assert.Equal("商店", localization.GetString("Shop"));
		Assert.Equal("Missing", localization.GetString("Missing"));
	}
}
