/*
 * Copies the main camera's field of view onto this camera once, in Awake.
 */
using UnityEngine;

/// <summary>
/// 3DのUIカメラを、Main Cameraにそろえる
/// </summary>
public class UiCamera3D : MonoBehaviour {

	void Awake ()
	{
		Camera	cameraForUi_	= GetComponent<Camera>();
		Camera	cameraMain_		= Camera.main;

		cameraForUi_.fieldOfView	= cameraMain_.fieldOfView;
	}
}
