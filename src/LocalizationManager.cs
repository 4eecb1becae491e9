using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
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

	#region Properties

	/// <summary>
	/// Reads and writes Localization.language directly and caches nothing, so GetString sees a
	/// change at once.
	/// </summary>
	public string Language
	{
		get
		{
			return Localization.language;
		}

		set
		{
			Localization.language = value;
		}
	}

	#endregion

	#region Methods

	public string GetString(string id)
	{
		return Localization.Get(id);
	}
	#endregion
}
