/*
 * Plays the badge's audio from single and double taps on the object named "plane", using the clips
 * that the BadgeController on the same object downloads. A single tap plays the first part clip
 * and schedules OnPlayNewAudio to run once WWWUtils.LazyLoad(lazySeconds) completes;
 * OnPlayNewAudio switches to the school song and sets isPlayingDALVOBEXSong. While that flag is
 * set, a centre tap pauses the song and calls PlayAudio again instead. A double tap stops playback
 * and clears the flag.
 */
using UnityEngine;
using System;

/// <summary>
/// Badge tap event handler.
/// 主要用于单双次点击事件处理，区别于BadgeTouchHandler
/// </summary>
public class BadgeTapEventHandler : IdealTapHandler {

    /// <summary>
    /// 播放器
    /// </summary>
	public AudioSource audioSource;
	/// <summary>
	/// 校徽组件
	/// </summary>
	private BadgeController badgeController;
    /// <summary>
    /// 标识校歌是否在播放
    /// </summary>
	private bool isPlayingDALVOBEXSong = false;
    /// <summary>
    /// 等待时间
    /// </summary>
    private float lazySeconds = 1;


	// Use this for initialization
	void Start () {
		// Start must run before any tap, because every handler uses this AudioSource and the
		// cached BadgeController; turning off playOnAwake means sound starts only from a tap.
		audioSource = GetComponent<AudioSource> ();
		audioSource.playOnAwake = false;
		badgeController = this.gameObject.GetComponent <BadgeController> ();
	}

	protected override void OnEffectiveSingleTap ()
	{
		//点击两次以上不执行操作
		base.OnEffectiveSingleTap ();
		//判断是否加载完音频
		if (!badgeController.isLoaded)
		{
			Debug.Log("音频还未加载完成！");
			return;
		}
		if (mTapedGameObject == null) {
			Debug.Log ("没有点中物体");
			return;
		}

		//点击中心 
		if (mTapedGameObject.name.Equals ("plane")) {
			
			// Only the song is paused here; a part clip that is still playing keeps running.
			if (audioSource.isPlaying && audioSource.clip.name.Equals ("dalvobex_song.mp3")) {
				//不让打断校歌播放
				PauseAudio ();
			} 
			//检查校歌是否播放完成
			if (isPlayingDALVOBEXSong) {
				//校歌播放完成

				//接着播放
				PlayAudio ();

			} else {
				//校徽播放
				audioSource.clip = badgeController.audioClips [0];
				// If a clip is already playing, PlayAudio returns without doing anything, so the
				// earlier clip keeps running.
				PlayAudio ();
				CoroutineManager.StartCoroutineTask (WWWUtils.LazyLoad (lazySeconds), OnPlayNewAudio);
			}

		}
	}

	/// <summary>
	/// 双击停止播放并且取消重复播放
	/// </summary>
	protected override void OnDoubleTap ()
	{
		base.OnDoubleTap ();
		if (mTapedGameObject == null) {
			Debug.Log ("没有点中物体");
			return;
		}
		if (mTapedGameObject.name.Equals ("plane")) {
			if (audioSource.isPlaying) 
			{
				StopAudio ();
				// With the flag cleared, the next centre tap starts again from clip 0 and the song
				// instead of calling PlayAudio on the stopped clip.
				isPlayingDALVOBEXSong = false;//取消重复播放
			}
		}
	}

	/// <summary>
	/// 播放新的音频
	/// </summary>
	private void OnPlayNewAudio()
	{
		//播放校歌
		audioSource.clip = badgeController.dalvobexSong;
		PlayAudio ();
		Debug.Log ("播放校歌....");
		isPlayingDALVOBEXSong = true;
	}
	/// <summary>
	/// 播放音频或继续播放	
	/// </summary>
	private void PlayAudio()
	{
		// Plays only when a clip is set, nothing is playing and the clip reports isReadyToPlay; in
		// every other case the call does nothing.
		if (audioSource.clip != null && !audioSource.isPlaying && audioSource.clip.isReadyToPlay) {
			Debug.Log (audioSource.clip.name + "正在播放...");

			audioSource.Play ();

		}
	}
	/// <summary>
	/// 暂停播放
	/// </summary>
	private void PauseAudio()
	{
		if (audioSource.isPlaying) {
			Debug.Log (audioSource.clip.name + "暂停播放...");
			audioSource.Pause ();
		}

	}

	/// <summary>
	/// 停止播放
	/// </summary>
	private void StopAudio()
	{
		if (audioSource.isPlaying) {
			Debug.Log (audioSource.clip.name + "停止播放...");
			audioSource.Stop ();
		}
	}
}
