/*
 * These tests walk the scene flow from the about screen (index 0) through loading (index 1) into
 * the AR scene. They also check focus mode, target frame rate, the Android calls made on entering
 * the view, and when buffered AR sets get loaded.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;

public class SceneTests : PlayerTest
{
    [Fact]
    public void AboutScreenQuitsOnEscapeAndStartsOnJoystickButton()
    {
        Run("key Escape");
        Assert.Contains("[Application] Quit", Out.ToString());
        // Escape logs a quit but leaves the about scene active.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run("key JoystickButton0");
        Assert.Equal("Vuforia-2-Loading", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoadingScreenMovesOnAfterItsDelay()
    {
        Run("key Return", "wait 4.9");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // At 5.1 seconds in total the AR scene is up, so the loading delay lies between 4.9 and
        // 5.1 seconds.
        Run("wait 0.2");
        Assert.Equal("Vuforia-3-AR", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FocusIsContinuousOnceVuforiaIsUpAndAgainOnResume()
    {
        // Starting from normal focus proves that starting AR switches the focus mode.
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        StartAR();
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Mode);
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        Run("pause");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.Mode);
        Run("resume");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.Mode);
    }

    [Fact]
    public void FrameRateIsTheRecommendedOneOnceVuforiaHasStarted()
    {
        // At 5.02 seconds the AR scene has just opened and the frame rate is still the default -1.
        Run("key Return", "wait 5.02");
        Assert.Equal(-1, Application.targetFrameRate);
        Run("frames 2");
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void ARViewToastsTheNetworkAndAsksAndroidForItsAssets()
    {
        Run("net DATA");
        StartAR();
        // The expected calls are compared in order; the data-network toast comes first.
        Assert.Equal(new[] { "showToastMessage(当前处于数据网络...)", "hideSplashView(隐藏splash视图)", "loadDALVOBEXAssets(加载AR信息)" }, AndroidJavaObject.Calls);
    }

    [Fact]
    public void BufferedARSetsLoadWhenVuforiaIsUpAndLaterOnlyWithANetwork()
    {
        string badge = Path.Combine(Host.Checkout(), "stubs", "android", "badge.json");
        // The network is cut only after the AR scene is reached.
        Run("key Return", "wait 5.02", "net NONE");
        IdealARBehaviour ar = Singleton<IdealARBehaviour>.Instance;
        ar.arBuffer.Add(badge);
        // The buffer drains on Vuforia coming up even without a network.
        Run("frames 2");
        Assert.Empty(ar.arBuffer);
        Run("wait 1.5");
        Assert.True(Singleton<DataSetBehaviour>.Instance.activatedDataSets.ContainsKey("badge"));
        ar.arBuffer.Add(badge);
        // Added later with no network, the path stays buffered.
        Run("wait 1");
        Assert.Single(ar.arBuffer);
        // Restoring Wi-Fi lets the next frame take it.
        Run("net WIFI", "frames 1");
        Assert.Empty(ar.arBuffer);
    }
}
