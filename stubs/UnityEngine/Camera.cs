// Stand-ins for Unity's Camera (orthographic only) and Screen, whose size the host sets.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float orthographicSize = 5f;

		/// <summary>
		/// The first enabled camera on an active object.
		/// </summary>
		public static Camera main
		{
			get { return System.Array.Find(FindObjectsOfType<Camera>(), camera => camera.enabled); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			// Orthographic: orthographicSize world units span half the viewport's pixel height.
			float pixelsPerUnit = Screen.height * rect.height / (2f * orthographicSize);
			Vector3 center = transform.position;
			return new Vector3((position.x - center.x) * pixelsPerUnit + Screen.width * (rect.x + rect.width / 2f),
				(position.y - center.y) * pixelsPerUnit + Screen.height * (rect.y + rect.height / 2f),
				position.z - center.z);
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; }

		public static int height { get; internal set; }
	}
}
