/*
 * Starts or stops an AudioSource every frame according to the play flag. FetchSingleARData creates
 * this component with its own AudioSource and fills the clip asynchronously, so LateUpdate keeps
 * checking until a ready clip exists.
 */
using System;
using UnityEngine;

public class AudioLoadEventHandler : MonoBehaviour
{
    /// <summary>
    /// 播放个音频
    /// </summary>
    public AudioSource audioSource;
    /// <summary>
    /// 播放开关
    /// </summary>
    public Boolean play = false;
    /// <summary>
    /// 音频所在的本地路径？
    /// </summary>
    public String path = string.Empty;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Because this is polled every frame, setting play is enough to control playback.
    /// </summary>
    private void LateUpdate()
    {
        if (play)
        {

            PlayAudio();
        }
        else
        {
            StopAudio();
        }
    }
    private void PlayAudio()
    {

        // The isPlaying guard keeps Play from restarting the clip every frame. Playback waits
        // until a clip is assigned and ready.
        if (audioSource.clip != null && !audioSource.isPlaying && audioSource.clip.isReadyToPlay)
        {
            Debug.Log(audioSource.clip.name + "正在播放...");

            audioSource.Play();

        }
    }
    /// <summary>
    /// 暂停播放，暂时不用
    /// </summary>
    private void PauseAudio()
    {
        if (audioSource.isPlaying)
        {
            Debug.Log(audioSource.clip.name + "暂停播放...");
            audioSource.Pause();

        }
    }
    /// <summary>
    /// 停止音频播放
    /// </summary>
    private void StopAudio()
    {
        if (audioSource.isPlaying)
        {
            Debug.Log(audioSource.clip.name + "停止播放...");
            audioSource.Stop();

        }
    }
}
