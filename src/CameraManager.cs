using UnityEngine;

/// <summary>
/// Holds the scene's main camera and the GUI camera. Minigames move the main camera; Reset puts it
/// back where it stood when the Main scene started.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public Camera mainCamera;
	public Camera guiCamera;

	private Vector3 _startPosition;
	private Quaternion _startRotation;

	void Awake()
	{
		LorraTix.cameraManager = this;
		if (mainCamera != null)
		{
			_startPosition = mainCamera.transform.position;
			_startRotation = mainCamera.transform.rotation;
		}
	}

	public void Reset()
	{
		mainCamera.transform.position = _startPosition;
		mainCamera.transform.rotation = _startRotation;
	}
}
