namespace Octopus.Common
{
	/// <summary>
	/// The bridges' singleton; its GameObject's name is what the Java side answers to.
	/// </summary>
	public class OctopusSingleton<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
	{
	}
}
