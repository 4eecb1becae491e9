using UnityEngine;

/// <summary>
/// The one T in the scene, or else a new GameObject named after T that is kept across level loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	#region Privates

	private static T _instance;

	#endregion

	#region Properties

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(singleton);
					_instance = singleton.AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	#endregion

	#region Unity Callbacks and Init

	protected virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	#endregion
}
