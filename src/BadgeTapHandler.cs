/*
 * Lets the user tap the seven named parts of the badge to hear each part's clip, and starts the
 * school song when the centre alone is tapped. A tap on a part, made while the song is silent and
 * the badge is still, plays audioClips[n-1] and appends n to squence. Every tap also schedules
 * OnPlayNewAudio, which plays the song and turns rotation on only when squence is exactly [1],
 * then clears it. LateUpdate ties rotation to the song each frame, and Start loads an extra UI
 * canvas from an asset bundle.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
/// <summary>
/// 校徽添加点击事件脚本
/// </summary>
public class BadgeTapHandler : IdealTapHandler {
	public AudioSource audioSource;
	/// <summary>
	/// Part numbers tapped since the last OnPlayNewAudio check, in tap order; read and emptied
	/// there.
	/// </summary>
	public List<int> squence;
	private ExtendUI extendUI;
	/// <summary>
	/// 校徽组件
	/// </summary>
	private BadgeController badgeController;
    /// <summary>
    /// 标识校歌是否在播放
    /// </summary>
	private bool isPlayingDALVOBEXSong = false;
    /// <summary>
    /// 延迟时间
    /// </summary>
    private float lazySeconds = 1;
    /// <summary>
    /// 提示信息
    /// </summary>
    private string message = "11";


	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();
		audioSource.playOnAwake = false;
		squence = new List<int>();
		badgeController = this.gameObject.GetComponent <BadgeController> ();
		//下载扩展UI
		extendUI = new ExtendUI (IdealRepository.EXTEND_UI_ASSET_PATH, IdealRepository.EXTEND_UI_ASSET_NAME);
		Singleton<AssetBundleBehaviour>.Instance.FetchDefaultARDisplayUI (extendUI, OnARDataUIDownload);
	}

	/// <summary>
	/// GUI
	/// </summary>
    void OnGUI()
    {
    }
	/// <summary>
	/// 动态监控播放状态
	/// </summary>
	void LateUpdate()
	{
		// Runs every frame after Update. Whenever the song is not playing (a part clip, no clip or
		// a stopped song all count), rotation is forced off and the badge is reset to its final
		// transform, so part taps pass the !isRotate tests as soon as the song ends.
		if (audioSource!=null&&audioSource.clip!=null&&audioSource.clip.name.Equals("dalvobex_song.mp3")&&audioSource.isPlaying) 
		{
			isPlayingDALVOBEXSong = true;
			badgeController.isRotate = true;											
		} else {
			isPlayingDALVOBEXSong = false;
			badgeController.isRotate = false;
			badgeController.ResetBadge ();
		}
	}

	/// <summary>
	/// 添加单次点击事件回调
	/// </summary>
	protected override void OnSingleTap ()
	{
        base.OnSingleTap ();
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

        Debug.Log(mTapedGameObject.name + "被点中了");

        //点击中心 
		if( audioSource!=null && !isPlayingDALVOBEXSong)
		{
			// Index 0 means 1.mp3 because BadgeController keeps audioClips sorted by name, and
			// isLoaded only turns true once all seven have arrived.
			if (mTapedGameObject.name.Equals ("plane") && !badgeController.isRotate) 
			{
				message = "点击了飞机......";
			
				// Clip index is the part number minus one.
				audioSource.clip = badgeController.audioClips [0];
				PlayAudio ();
				squence.Add (1);

			}
            //点击西
			if (mTapedGameObject.name.Equals ("xi") && !badgeController.isRotate) 
			{
				message = "点击了西......";
				audioSource.clip = badgeController.audioClips [1];
				PlayAudio ();
				squence.Add (2);
			}
            //点击北
			if (mTapedGameObject.name.Equals ("bei") && !badgeController.isRotate) 
			{
				message = "点击了北......";
				audioSource.clip = badgeController.audioClips [2];
				PlayAudio ();
				squence.Add (3);

			}
            //点击工
			if (mTapedGameObject.name.Equals ("gong") && !badgeController.isRotate) 
			{
				message = "点击了工......";
				audioSource.clip = badgeController.audioClips [3];
				PlayAudio ();
				squence.Add (4);
			}
            //点击业
			if (mTapedGameObject.name.Equals ("ye") && !badgeController.isRotate) 
			{
				message = "点击了业......";
				audioSource.clip = badgeController.audioClips [4];
				PlayAudio ();
				squence.Add (5);
			}
            //点击大
			if (mTapedGameObject.name.Equals ("da") && !badgeController.isRotate) 
			{
				message = "点击了大......";
				audioSource.clip = badgeController.audioClips [5];
				PlayAudio ();
				squence.Add (6);
			}
            //点击学
			if (mTapedGameObject.name.Equals ("xue") && !badgeController.isRotate) 
			{
				message = "点击了学......";
				audioSource.clip = badgeController.audioClips [6];
				PlayAudio ();
				squence.Add (7);

			}
		}


        //点击校徽 =》停止旋转
		if (mTapedGameObject.name.Equals ("plane") && !isPlayingDALVOBEXSong && badgeController.isRotate) {
			badgeController.isRotate = false;

		}
		// Scheduled on every tap that passes the two early returns, whatever was hit. Example:
		// tapping plane alone leaves [1] at the check, so the song plays; tapping plane then xi
		// before that check gives [1, 2], which fails, and the second check then sees an empty
		// list and fails too.
		CoroutineManager.StartCoroutineTask (WWWUtils.LazyLoad (lazySeconds), OnPlayNewAudio);

	}
    /// <summary>
    /// 播放校歌
    /// </summary>
	private void OnPlayNewAudio()
	{        
        // squence is cleared after every check, so a mismatch does not block the next centre tap.
        if(validateSquence())
        {
            audioSource.clip = badgeController.dalvobexSong;
            PlayAudio();
            Debug.Log("播放校歌....");
            isPlayingDALVOBEXSong = true;
			// LateUpdate keeps setting this to true every frame for as long as the song plays.
			badgeController.isRotate = true;
            squence.Clear();
        }
        else
        {
            //顺序不对，清空重新计数
            squence.Clear();
        }
	}


    /// <summary>
    /// 拓展UI下载完成回调
    /// </summary>
	private void OnARDataUIDownload()
	{
		Debug.Log ("UI下载完成...");
		// Does nothing unless a bundle is stored under extendUI.UIName; GameObject.Find only
		// returns active objects, so an active object named IdealUI must exist to act as the
		// parent.
		if (Singleton<AssetBundleBehaviour>.Instance.assetBundles.ContainsKey (extendUI.UIName)) {
			GameObject uiPrefab = Singleton<AssetBundleBehaviour>.Instance.assetBundles [extendUI.UIName].LoadAsset ("ExtendCanvas") as GameObject; 
			GameObject uiRoot = GameObject.Find ("IdealUI");
			uiPrefab.transform.parent = uiRoot.transform;
			uiPrefab.SetActive (true);
			GameObject extendCanvas = uiPrefab.transform.GetChild (0).gameObject;
		}

	}

    /// <summary>
    /// 验证播放队列
    /// </summary>
    /// <returns><c>true</c> if this instance is pre order; otherwise, <c>false</c>.</returns>
    private bool validateSquence()
    {
        // Joins the numbers into a string, e.g. [1] gives "1" and [1, 2] gives "12". Only exactly
        // "1" passes.
        string mark = string.Empty;
        foreach(var order in squence)
        {
            mark += order;
        }
        Debug.Log(mark);
        if(mark.Equals("1"))
        {
           return true;
        }
        return false;
    }

	/// <summary>
	/// 播放音频或继续播放	
	/// </summary>
	private void PlayAudio()
	{
		// Does nothing unless a clip is set, the source is idle and the clip reports
		// isReadyToPlay.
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
		// Guarded by isPlaying, so on an idle source it neither logs nor pauses.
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
