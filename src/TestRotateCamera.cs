/*
 * Yaws the first MainCamera-tagged object by the HorizontalR axis each frame and, on ButtonStickR,
 * slerps it back to the local rotation recorded when it was found.
 */
using UnityEngine;

public class TestRotateCamera : MonoSingleton<TestRotateCamera>
{
	private GameObject mainCamera_;
	private Quaternion saveRotation_;
	private Quaternion lastRotation_;
	private float rotateCounter_ = 0.0f;

    // Update is called once per frame
    void Update()
	{
		// Research camera every frame
		if (!mainCamera_)
		{
			GameObject[] cams = GameObject.FindGameObjectsWithTag("MainCamera");
			if (cams.Length > 0)
			{
				mainCamera_ = cams[0];
				saveRotation_ = mainCamera_.transform.localRotation;
			}
		}

		if (rotateCounter_ > 0.0f)
		{
			// The counter falls from 1 at four per second, so the return takes 0.25 s; at 60 fps
			// that is about 15 frames.
			rotateCounter_ -= Time.deltaTime * 4.0f;
			if (rotateCounter_ < 0.0f) rotateCounter_ = 0.0f;
			mainCamera_.transform.localRotation = Quaternion.Slerp(lastRotation_, saveRotation_, 1.0f - rotateCounter_);
		}

		if (mainCamera_)
		{
			mainCamera_.transform.Rotate(0.0f, Input.GetAxisRaw("HorizontalR"), 0.0f);

			if (Input.GetButtonDown("ButtonStickR")) {
				lastRotation_ = mainCamera_.transform.localRotation;
				rotateCounter_ = 1.0f;
			}
		}
	}
}
