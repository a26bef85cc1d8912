/*
 * Decides what a touch does to the video under it. A ray is cast from the AR camera through the
 * pointer position, and the VideoPlaybackBehaviour whose collider is hit is picked. That video is
 * either played fullscreen or toggled in on-texture playback. The playFullscreen flag is shared
 * state that callers such as VideoTouchHandler set just before calling TryPickingVideo. Starting
 * one video on texture pauses any other that is playing. Fullscreen playback runs in a coroutine
 * that forces landscape and later returns the screen to portrait.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using Vuforia;





public class VideoManager : Singleton<VideoManager>


{

    #region 视频播放控制相关

    public bool playFullscreen = false;

    /// <summary>
    /// Overwritten by every TryPickingVideo call; null when the pointer hits no video.
    /// </summary>
    public VideoPlaybackBehaviour currentVideo;


    #endregion





    public VideoPlaybackBehaviour GetPlayingVideo()
    {

        // Returns the first video in PLAYING state in FindObjectsOfType order, or null when none
        // is playing.
        VideoPlaybackBehaviour[] videos = FindObjectsOfType<VideoPlaybackBehaviour>();


        foreach (VideoPlaybackBehaviour video in videos)

        {

            if (video.CurrentState == VideoPlayerHelper.MediaState.PLAYING)

            {

                return video;

            }

        }


        return null;

    }

    public void ExitFullScreen(VideoPlaybackBehaviour currentVideo)
    {
    }
    public void TryPickingVideo()
    {
        // We don't currently have a way to test whether or not a fullscreen

        // video can be played on the current device, so just test for playability

        // on texture and display a warning if the user tries to play a video

        // in Play Mode



        if (VuforiaRuntimeUtilities.IsPlayMode() && PickVideo(Input.mousePosition) != null)

        {

            Debug.LogWarning("Playing videos is currently not supported in Play Mode.");

        }


        // There is no return after the warning, so in Play Mode the warning is logged and playback
        // still proceeds.
        currentVideo = PickVideo(Input.mousePosition);


        if (currentVideo != null)

        {

            if (playFullscreen)
            {
                // If the video cannot play fullscreen, this tap does nothing.
                if (currentVideo.VideoPlayer.IsPlayableFullscreen())
                {
                    // 暂停播放
                    currentVideo.VideoPlayer.Pause();

                    // 将视频位置重置为起始位置
                    currentVideo.VideoPlayer.SeekTo(0.0f);

                    // 从视频预加载到视频开始播放需要一段时间。这段时间我们通常不会改变资产的状态，视频应该保持暂停状态

                    // 如果我们立即播放它（因为有些设备上不会立即返回成功），

                    // 视频将显示静态图像，而不是显示视频内容

                    currentVideo.ShowBusyIcon();



                    // 等到这一帧结束，然后播放全屏视频

                    // 这样当系统资源时取景器和全屏视频数据可以同时进行显示

                    StartCoroutine(PlayFullscreenVideoAtEndOfFrame(currentVideo));

                }
            }

            else

            {

                // Videos that can render on a texture are toggled in place. Otherwise the else
                // branch falls back to fullscreen playback.
                if (currentVideo.VideoPlayer.IsPlayableOnTexture())

                {

                    VideoPlayerHelper.MediaState state = currentVideo.VideoPlayer.GetStatus();


                    // If the video exists and is paused, ready to play, reached its end

                    // or stopped, we should pause all other videos and start playing it



                    if (state == VideoPlayerHelper.MediaState.PAUSED ||

                        state == VideoPlayerHelper.MediaState.READY ||

                        state == VideoPlayerHelper.MediaState.STOPPED)

                    {

                        // PAUSED, READY and STOPPED resume from the current position after other
                        // playing videos are paused.
                        PauseOtherVideos(currentVideo);





                        // 这里将在设备上开启GPU视频播放（在Android上为Surface-only）。 我们将在这一帧结束时开启渲染静态图

                        currentVideo.VideoPlayer.Play(false, currentVideo.VideoPlayer.GetCurrentPosition());



                    }

                    else if (state == VideoPlayerHelper.MediaState.REACHED_END)

                    {

                        // REACHED_END restarts from position 0.
                        PauseOtherVideos(currentVideo);





                        // 首先搜索视频开头，然后在这一帧开始播放视频

                        // 结束，以便在我们渲染静态图像的情况下可以立即渲染视频纹理



                        currentVideo.VideoPlayer.Play(false, 0);
                    }

                    else if (state == VideoPlayerHelper.MediaState.PLAYING)

                    {

                        // A tap on a playing video pauses it. Any other state is left alone.
                        currentVideo.VideoPlayer.Pause();



                    }

                }

                else

                {

                    currentVideo.ShowBusyIcon();


                    // 等到这一帧结束，然后播放全屏视频

                    // 这样当系统资源时取景器和全屏视频数据可以同时进行显示

                    StartCoroutine(PlayFullscreenVideoAtEndOfFrame(currentVideo));



                }



            }

        }

    }

    /// <summary>
    /// Forces landscape, waits for the frame to end and 0.3 seconds more, then starts fullscreen
    /// playback from 0. After two more frame ends it restores the play icon and steps the
    /// orientation back to portrait.
    /// </summary>
    public static IEnumerator PlayFullscreenVideoAtEndOfFrame(VideoPlaybackBehaviour video)
    {


        Screen.orientation = ScreenOrientation.Landscape;
        yield return new WaitForEndOfFrame();

        // 需要暂停一段时间，确保设备全屏情况下显示正确的视频方向
        yield return new WaitForSeconds(0.3f);
        video.VideoPlayer.Play(true, 0);

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();


        Debug.Log("Fullscreen playback exited.");

        video.ShowPlayIcon();


        //先保持横屏，再旋转到竖屏
        Screen.autorotateToPortrait = true;
        // Only portrait autorotation stays enabled, so device rotation does not undo the final
        // switch to portrait.
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        yield return new WaitForSeconds(0.7f);
        Screen.orientation = ScreenOrientation.Portrait;
    }


    private VideoPlaybackBehaviour PickVideo(Vector3 screenPoint)
    {
        GameObject arCam = VuforiaManager.Instance.ARCameraTransform.gameObject;

        Camera[] cams = arCam.GetComponentsInChildren<Camera>();

        // Uses the first Camera under the AR camera transform.
        Ray ray = cams[0].ScreenPointToRay(screenPoint);

        RaycastHit hit = new RaycastHit();



        // Find the collider that the ray hits and return the VideoPlaybackBehaviour

        VideoPlaybackBehaviour[] videos = FindObjectsOfType<VideoPlaybackBehaviour>();

        // Returns the first video in FindObjectsOfType order whose collider the ray hits within
        // 10000 units, which is not necessarily the nearest one.
        foreach (VideoPlaybackBehaviour video in videos)

        {

            if (video.GetComponent<Collider>().Raycast(ray, out hit, 10000))

            {
                return video;

            }

        }

        return null;

    }


    // 暂停一些视频

    // currentVideo: 当前已经处于播放状态的视频



    private void PauseOtherVideos(VideoPlaybackBehaviour currentVideo)

    {

        VideoPlaybackBehaviour[] videos = FindObjectsOfType<VideoPlaybackBehaviour>();


        foreach (VideoPlaybackBehaviour video in videos)

        {

            // The chosen video is skipped by reference, and only videos in PLAYING state are
            // paused.
            if (video != currentVideo && video.CurrentState == VideoPlayerHelper.MediaState.PLAYING)

            {

                video.VideoPlayer.Pause();

            }

        }

    }

}
