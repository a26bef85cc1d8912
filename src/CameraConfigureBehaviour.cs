/*
 * Registers Vuforia callbacks so the camera uses continuous autofocus once Vuforia initializes and
 * again whenever the app resumes from pause.
 */
using UnityEngine;
using Vuforia;

public class CameraConfigureBehaviour : MonoBehaviour
{
    private void Start()
    {
        Debug.Log("已经设定好相机的对焦方式了");
        VuforiaARController.Instance.RegisterVuforiaInitializedCallback(OnVuforiaStarted);
        VuforiaARController.Instance.RegisterOnPauseCallback(OnPaused);
    }


    private void OnVuforiaStarted()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    private void OnPaused(bool paused)
    {
        // OnPaused receives true when pausing and false when resuming, and only the resume case
        // changes anything.
        if (!paused) // resumed
        {
            // Set again autofocus mode when app is resumed
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }
}
