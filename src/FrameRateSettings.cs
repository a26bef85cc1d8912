/*
 * After Vuforia starts, applies the renderer's recommended frame rate for the NONE hint as the
 * application's target frame rate.
 */
using UnityEngine;
using Vuforia;

public class FrameRateSettings : MonoBehaviour
{
    private void Start()
    {
        VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
    }

    private void OnVuforiaStarted()
    {
        int targetFrameRate = VuforiaRenderer.Instance.GetRecommendedFps(VuforiaRenderer.FpsHint.NONE);

        // Logs and assigns only when the value differs, so a matching rate is left alone without a
        // log line.
        if (Application.targetFrameRate != targetFrameRate)
        {
            Debug.Log("Setting frame rate to " + targetFrameRate + "fps");
            Application.targetFrameRate = targetFrameRate;
        }
    }
}
