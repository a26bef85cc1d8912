/*
 * These tests exercise device features through the player host: microphone recording and playback,
 * a failing speech recognition call, saving a photo under DCIM, and fitting the webcam texture to
 * the screen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeviceTests : PlayerTest
{
    [Fact]
    public void RecorderRecordsAndPlaysBackButNotWithoutAMicrophone()
    {
        StartAR();
        // The test records for 3 seconds, waits 2, then plays the recording back.
        Run("send Recorder Recording 3", "wait 2", "send Recorder PlayRecord");
        Assert.Equal("1", Get<AudioRecorderIO>("Recorder").mess);
        Assert.Contains("[Audio] play Microphone", Out.ToString());
        // The microphone is no longer recording after playback.
        Assert.False(Microphone.IsRecording(null));
        // Clearing the output makes the next check see only the second run.
        Out.GetStringBuilder().Clear();
        // With the microphone count at zero, recording should not start.
        Run("mic 0", "send Recorder Recording 3");
        Assert.DoesNotContain("[Microphone] start", Out.ToString());
    }

    [Fact]
    public void SpeechRecognitionEndsAtTheSdksRefusal()
    {
        // HTTPS traffic is routed to a closed local port so the recognizer's token request cannot
        // succeed.
        Environment.SetEnvironmentVariable("HTTPS_PROXY", "http://127.0.0.1:9");
        // WORDS is reset so the final check proves the failure left it unchanged.
        AudioRecorder.WORDS = string.Empty;
        Exception e = Assert.ThrowsAny<Exception>(() => new AudioRecorder().AsrData(new byte[3200]));
        Assert.Contains("token", e.Message);
        Assert.Equal(string.Empty, AudioRecorder.WORDS);
    }

    [Fact]
    public void PhotoButtonSavesAScreenSizedPng()
    {
        StartAR();
        // One second of slack allows for coarse file timestamps.
        DateTime start = DateTime.UtcNow.AddSeconds(-1);
        Run("send PhotoButton OnTakePhoto");
        string photo = Directory.GetFiles("/sdcard/DCIM/ARphoto").OrderBy(File.GetLastWriteTimeUtc).Last();
        Assert.True(File.GetLastWriteTimeUtc(photo) >= start);
        // The check guards against time-of-day colons in the file name.
        Assert.DoesNotContain(":", Path.GetFileName(photo));
        byte[] png = File.ReadAllBytes(photo);
        // Bytes 16 to 23 of a PNG are the IHDR width and height as big-endian integers.
        Assert.Equal(new byte[] { 0, 0, 4, 56, 0, 0, 7, 128 }, png.Skip(16).Take(8));
    }

    [Fact]
    public void WebcamImageFillsTheScreen()
    {
        StartAR();
        STCameraDeviceController controller = Singleton<STCameraDeviceController>.Instance;
        Assert.True(controller.camTexture.isPlaying);
        Image image = Get<Image>("IdealUI/CameraImage");
        Assert.Same(controller.camTexture, image.canvasRenderer.texture);
        Vector2 size = image.rectTransform.sizeDelta;
        // Rotating the size vector swaps width and height when the image is turned 90 degrees.
        Vector3 onScreen = image.transform.localRotation * new Vector3(size.x, size.y, 0);
        // The precision of 1 compares values rounded to one decimal place.
        Assert.Equal(Screen.width, Math.Abs(onScreen.x), 1);
        Assert.Equal(Screen.height, Math.Abs(onScreen.y), 1);
    }
}
