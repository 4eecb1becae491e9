// NGUI replacement: the widgets, buttons and roots that the project uses, and NGUITools.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public int fontSize;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

/// <summary>
/// A click runs the method that the prefab names on the target object, while the button is enabled.
/// </summary>
public class UIButton : MonoBehaviour
{
	public GameObject target;
	public string methodName;

	void OnClick()
	{
		if (enabled && target != null)
		{
			target.SendMessage(methodName);
		}
	}
}

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// The enabled roots.
	/// </summary>
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}
