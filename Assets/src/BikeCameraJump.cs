/*
 * Zooms the main camera out and back in over a given time after MakeCameraJump, skipping frames
 * while the level or bike is paused. Init must run first: it records the camera's starting size
 * once in BikeSettings and fixes the zoom range that Jump uses each frame.
 */
using UnityEngine;

public class BikeCameraJump : MonoBehaviour
{
    public static BikeCameraJump Instance;

    private Camera mainCamera;

    private bool isInJump;

    private float time;

    private float totalTime;

    private float minOrtographicSize;

    private float maxOrtographicSize;

    private const float speed = 50f;

    public void Init()
    {
        this.mainCamera = Camera.main;
        BikeCameraJump.Instance = this;
        // A value under 1 counts as unrecorded, so size 5 becomes CAMERA_ORIGINAL 5 and the camera
        // shrinks to about 4.545, giving a range of 4.545 to 5; later Init calls skip this and do
        // not shrink again.
        if (BikeSettings.CAMERA_ORIGINAL < 1f)
        {
            BikeSettings.CAMERA_ORIGINAL = this.mainCamera.orthographicSize;
            this.mainCamera.orthographicSize /= 1.1f;
        }

        this.maxOrtographicSize = BikeSettings.CAMERA_ORIGINAL;
        this.minOrtographicSize = this.mainCamera.orthographicSize;
    }

    public void MakeCameraJump(float time)
    {
        this.time = time;
        this.totalTime = time;
        this.isInJump = true;
    }

    private void Update()
    {
        if (LevelLogic.Instance == null || LevelLogic.Instance.isPausedNow)
        {
            return;
        }
        if (BikeLogic.Instance.IsPaused)
        {
            return;
        }
        if (!this.isInJump)
        {
            return;
        }
        this.Jump();
    }

    private void Jump()
    {
        this.time -= Time.deltaTime;
        // During the first half of the time the size grows by 50 units per second until it passes
        // max, during the second half it shrinks, and at the end it snaps to min.
        if (this.time <= 0f)
        {
            this.isInJump = false;
            this.mainCamera.orthographicSize = this.minOrtographicSize;
        }
        else if (this.time > this.totalTime / 2f)
        {
            if (this.mainCamera.orthographicSize > this.maxOrtographicSize)
            {
                return;
            }
            this.mainCamera.orthographicSize += Time.deltaTime * speed;
        }
        else
        {
            if (this.mainCamera.orthographicSize < this.minOrtographicSize)
            {
                return;
            }
            this.mainCamera.orthographicSize -= Time.deltaTime * speed;
        }
    }
}
