/*
 * Maps touches to VideoManager. A single touch selects on-texture mode and a double touch selects
 * fullscreen mode, then each calls TryPickingVideo.
 */
using UnityEngine;

public class VideoTouchHandler : IdealTouchHandler
{


    // Use this for initialization
    void Start()
    {

    }


    protected override void OnEffectiveSingleTouch()
    {
        base.OnEffectiveSingleTouch();

        // The flag must be set before TryPickingVideo, which reads it to choose the playback mode.
        Singleton<VideoManager>.Instance.playFullscreen = false;

        Singleton<VideoManager>.Instance.TryPickingVideo();
    }

    protected override void OnDoubleTouch()
    {
        base.OnDoubleTouch();

        Singleton<VideoManager>.Instance.playFullscreen = true;

        Singleton<VideoManager>.Instance.TryPickingVideo();
    }
}
