using UnityEngine;

[ExecuteInEditMode]
public class CameraFOV : MonoBehaviour
{
	private void OnEnable()
	{
		if (viewcamera == null)
		{
			viewcamera = gameObject.GetComponent<Camera>();
		}
	}

	private void Start()
	{
		UpdateFOV();
	}

	private void UpdateFOV()
	{
		if (viewcamera == null)
		{
			return;
		}
		// FOV scales with the screen height, counted on a 640-pixel width, against a 960-pixel
		// reference: at 640×960 it stays 115, at 640×1136 and 1080×1920 it becomes about 136.
		viewcamera.fieldOfView = def_fov / (960f / (640f * Screen.height / Screen.width));
	}

	[HideInInspector]
	[SerializeField]
	private Camera viewcamera;

	private float def_fov = 115f;
}
