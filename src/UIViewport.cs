using UnityEngine;

/// <summary>
/// Orthographic camera extension that automatically sets its rect to match the given screen coordinates.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera that will be used as a size reference for Top Left, Bottom Right, and Full values.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Transform that will be used as the top left corner of the screen (for example, a panel's top left corner).
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Transform that will be used as the bottom right corner of the screen (for example, a panel's bottom right corner).
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Orthographic size used when the viewport covers the full screen height.
	/// The applied size is this value multiplied by the viewport's height fraction.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	/// <summary>
	/// Cache the camera reference.
	/// </summary>

	void Start ()
	{
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
	}

	/// <summary>
	/// Update the camera's rect setting.
	/// </summary>

	void LateUpdate ()
	{
		// Both corners must be assigned; otherwise the camera keeps its last rect and size.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives the bottom edge. Corners at (100,500)
			// and (500,100) on a 1000x1000 screen give a rect of (0.1,0.1,0.4,0.4).
			Rect rect = new Rect(v0.x / Screen.width, v1.y / Screen.height,
				(v1.x - v0.x) / Screen.width,
				(v0.y - v1.y) / Screen.height);

			// Scaling by the height fraction keeps world units per pixel as in a full-height view.
			// A height of 0.4 with fullSize 1 gives 0.4.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
