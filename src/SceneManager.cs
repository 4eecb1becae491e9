/*
 * Loads scenes asynchronously, one at a time, and tracks the current and previous scene names.
 * EnterScene sets IsLoading, records the target and starts the AsyncLoadLevel coroutine. The
 * coroutine waits, loads with activation held back until progress reaches 0.9, then activates the
 * scene and calls OnSceneEntered. OnSceneEntered updates the scene names and clears IsLoading.
 */
using System.Collections;
using UnityEngine;

public class SceneManager : Singleton<SceneManager>
{
	#region Privates

	private object loadSceneLock = new object();

	/// <summary>
	/// BackScene reads this field. It is updated when EnterScene is called, while PrevScene changes
	/// only after loading finishes.
	/// </summary>
	private string preSceneId = null;
	private string curSceneId = null;

	#endregion

	#region Properties

	public string SceneToLoad
	{
		get;
		private set;
	}

	public string CurrentScene
	{
		get;
		private set;
	}

	public string PrevScene
	{
		get;
		private set;
	}

	public bool IsLoading
	{
		get;
		private set;
	}

	public float LoadProgress
	{
		get;
		private set;
	}

	public bool ApplicationIsQuitting
	{
		get;
		private set;
	}
	#endregion

	#region Unity Callbacks and Init

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	#endregion

	#region Methods

	public void EnterScene(string sceneId, bool showLoadingScene = true)
	{
		// This cheap check skips the lock. It is repeated inside the lock so that two callers
		// cannot both start a load.
		if (IsLoading)
		{
			return;
		}

		lock (loadSceneLock)
		{
			if (IsLoading)
			{
				Debugger.LogWarning("A scene has already been loading: " + SceneToLoad);
				return;
			}
			IsLoading = true;

			SceneToLoad = sceneId;
			preSceneId = curSceneId;
			curSceneId = sceneId;

			Debugger.Log("Entering scene: " + sceneId);
			StartCoroutine(AsyncLoadLevel(SceneToLoad, showLoadingScene));
		}
	}

	public void BackScene(bool showLoadingScene = true)
	{
		// Going back twice returns to the scene just left, because EnterScene sets preSceneId to
		// the scene being left.
		if (preSceneId == null)
		{
			Debugger.Log("Back Scene but pre scene is NULL!");
			return;
		}

		EnterScene(preSceneId, showLoadingScene);
	}

	// Called when the async operation is finished.
	void OnSceneEntered()
	{
		lock (loadSceneLock)
		{
			// A quit that was cancelled during the load is carried out now. IsLoading is cleared first,
			// so OnApplicationQuit lets it through; the scenes are left untouched.
			if (ApplicationIsQuitting)
			{
				IsLoading = false;
				Application.Quit();
				return;
			}

			Resources.UnloadUnusedAssets();
			PrevScene = CurrentScene;
			CurrentScene = SceneToLoad;
			SceneToLoad = null;
			IsLoading = false;
		}
	}

	IEnumerator AsyncLoadLevel(string level, bool showLoadingScene)
	{
		if (showLoadingScene)
		{
			Debugger.Log("Loading LoadingScene...");
			Debugger.LogWarning("Failed to instantiate LoadingScreen prefab. Check resources.");

			yield return null;
		}

		yield return new WaitForSeconds(1);

		Debugger.Log("Begin async loading scene: " + level);

		AsyncOperation status = Application.LoadLevelAsync(level);
		// Holding activation lets progress be reported before the new scene replaces the current
		// one.
		status.allowSceneActivation = false;

		while (!status.isDone)
		{
			LoadProgress = status.progress;
			// Unity keeps progress at 0.9 while activation is disallowed, so waiting for isDone
			// here would never end.
			if (LoadProgress >= 0.9f)
			{
				break;
			}

			yield return null;
		}

		status.allowSceneActivation = true;

		if (showLoadingScene)
		{
			Debugger.LogWarning("LoadingScreen is null. No unloading animation will be played.");
		}

		yield return status;

		// Scene has been entered
		OnSceneEntered();
	}

	void OnDestroy()
	{
		if (IsLoading)
		{
			StopCoroutine("AsyncLoadLevel");
		}
		base.OnDestroy();
	}

	void OnApplicationQuit()
	{
		if (IsLoading)
		{
			Debugger.Log("A scene is currently being loaded. Application will quit after the scene has been loaded.");
			ApplicationIsQuitting = true;
			// The quit is cancelled so the load can finish, and OnSceneEntered repeats it
			// afterwards.
			Application.CancelQuit();
		}
	}
	#endregion
}
