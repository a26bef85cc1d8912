// Stand-in for the two classes of Vuforia's video-playback sample (global namespace, as the scripts use them):
// the phone's video player as a state machine, READY once m_path is set. No decoding; it prints what it plays.
using System;
using UnityEngine;

public class VideoPlayerHelper
{
    public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY, ERROR }
    MediaState mState = MediaState.NOT_READY;
    float mPosition;
    internal string mPath;

    internal void Load(string path) { mPath = path; mState = MediaState.READY; }
    public bool IsPlayableOnTexture() => true;
    public bool IsPlayableFullscreen() => true;
    public MediaState GetStatus() => mState;
    public float GetCurrentPosition() => mPosition;
    public bool SeekTo(float position) { mPosition = position; return true; }

    // The full-screen player returns when the user leaves it, paused where it was.
    public bool Play(bool fullScreen, float seekPosition)
    {
        if (mState == MediaState.NOT_READY) return false;
        mPosition = seekPosition;
        Console.WriteLine("[Video] play " + mPath + (fullScreen ? " full screen" : " on texture") + " from " + seekPosition);
        mState = fullScreen ? MediaState.PAUSED : MediaState.PLAYING;
        return true;
    }

    public bool Pause()
    {
        if (mState != MediaState.PLAYING) return false;
        mState = MediaState.PAUSED;
        Console.WriteLine("[Video] pause " + mPath);
        return true;
    }
}

public class VideoPlaybackBehaviour : MonoBehaviour
{
    public string m_path;
    public Texture KeyframeTexture { get; set; }
    public VideoPlayerHelper VideoPlayer { get; private set; }
    public VideoPlayerHelper.MediaState CurrentState => VideoPlayer.GetStatus();

    void Awake() => VideoPlayer = new VideoPlayerHelper();
    void Update() { if (CurrentState == VideoPlayerHelper.MediaState.NOT_READY && !string.IsNullOrEmpty(m_path)) VideoPlayer.Load(m_path); }
    public void ShowBusyIcon() => Console.WriteLine("[Video] busy icon");
    public void ShowPlayIcon() => Console.WriteLine("[Video] play icon");
}
