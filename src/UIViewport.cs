using UnityEngine;

/// <summary>
/// Attaching this script to a camera causes it to act as if its rectangle was the same as some other object.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1.0f;

	Camera mCam;

	void Start () { mCam = GetComponent<Camera>(); if (sourceCamera == null) sourceCamera = Camera.main; }

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Screen y grows upward, so the bottom-right marker gives the rect's lower edge. On
			// 800x600 with tl (100,500) and br (300,200), the rect is (0.125, 0.33, 0.25, 0.5).
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			float halfSize = fullSize * rect.height;

			// Values are written only when they change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != halfSize) mCam.orthographicSize = halfSize;
		}
	}
}
