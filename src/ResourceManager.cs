/*
 * Loads prefabs from the Resources "Prefabs/" folder and creates an instance of each. The generic
 * overloads take a component from that instance, and the parameterless one uses the component
 * type's name as the prefab name.
 */
using UnityEngine;

public class ResourceManager : Singleton<ResourceManager>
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

	#region Methods

	public GameObject LoadPrefab(string prefab)
	{
		GameObject pResource = Resources.Load("Prefabs/" + prefab) as GameObject;
		if (pResource != null)
		{
			return Instantiate(pResource);
		}
		return null;
	}

	public T LoadPrefab<T>(string prefab) where T : MonoBehaviour
	{
		GameObject pInstance = LoadPrefab(prefab);
		if (pInstance != null)
		{
			T pComponent = pInstance.GetComponent<T>();
			if (pComponent == null)
			{
				// An instance without the component is destroyed, so the caller gets null and no
				// object is left in the scene.
				Destroy(pInstance);
			}
			return pComponent;
		}
		return null;
	}

	public T LoadPrefab<T>() where T : MonoBehaviour
	{
		string pPrefab = typeof(T).Name;
		return LoadPrefab<T>(pPrefab);
	}

	#endregion

}
