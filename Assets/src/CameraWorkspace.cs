/*
 * Sets the orthographic camera size so a 1024x600 workspace fits the screen. It recomputes on
 * Awake, on WorkspaceSize changes and on ResolutionManager resolution events while enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraWorkspace : MonoBehaviour
{
	private Camera cameraMain;
	private Vector2 workspaceSize = new Vector2(1024, 600);

	public Vector2 WorkspaceSize
	{
		get { return workspaceSize; }
		set { workspaceSize = value; UpdateCamera(); }
	}

	Camera CameraMain { get { return cameraMain ?? (cameraMain = GetComponent<Camera>()); } }

	void Awake()
	{
		UpdateCamera();
	}

	void OnEnable()
	{
		ResolutionManager.Instance.OnResolutionChanged += UpdateCamera;
	}
	void OnDisable()
	{
		ResolutionManager.Instance.OnResolutionChanged -= UpdateCamera;
	}

	public void UpdateCamera()
	{
		float screenSize; // Ortho size.


		float screenRatio = Screen.height / (float)Screen.width;

		float workspaceSizeHeight = workspaceSize.y * 0.5f;
		float workspaceSizeWidth = workspaceSize.x * 0.5f * screenRatio;

		// Uses the tighter axis. For a 1024x768 screen: ratio 0.75, half width 384 > 300, so size
		// is floor(768)/2 = 384, which shows 1024 by 768 units.
		if (workspaceSizeHeight >= workspaceSizeWidth)
		{
			float workspaceHeight = Mathf.Floor(workspaceSizeHeight * 2 * (1 / screenRatio));
			screenSize = workspaceHeight * screenRatio / 2;
			
		}
		else
		{
			float workspaceWidth = Mathf.Floor(workspaceSizeWidth * 2);
			screenSize = workspaceWidth / 2;
		}

		CameraMain.orthographicSize = Mathf.Floor(screenSize);
	}
}
