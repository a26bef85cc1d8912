/*
 * Handles single touches on the badge parts and shows text for the last touched part in an
 * on-screen label. A touch on the centre while the badge spins only stops the spin. While the
 * badge is still, a centre touch downloads one clip from a fixed address and plays it once the
 * request finishes, and touches on the other parts only change the label. Start also loads the
 * extra UI canvas from an asset bundle and parents it under IdealUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 校徽触摸事件脚本
/// </summary>
public class BadgeTouchHandler :IdealTouchHandler{
	public AudioSource audioSource;
	private ExtendUI extendUI;
	private List<int> squence;

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();
		audioSource.playOnAwake = false;
		squence = new List<int>();
		//下载扩展UI
		extendUI = new ExtendUI (IdealRepository.EXTEND_UI_ASSET_PATH, IdealRepository.EXTEND_UI_ASSET_NAME);
		Singleton<AssetBundleBehaviour>.Instance.FetchDefaultARDisplayUI (extendUI, OnARDataUIDownload);
	}
	/// <summary>
	/// 提示信息
	/// </summary>
	private string mess = "11";


	private void OnGUI()
	{
		// Drawn on every GUI event at x 10, y 350, 200 by 50 pixels; shows "11" until a part is
		// touched.
		GUI.Label (new Rect (10,350,200,50),mess);
	}
	protected override void OnSingleTouch ()
	{
        base.OnSingleTouch();

		// Looked up on every touch instead of being cached; the early return below holds until
		// BadgeController has all seven part clips.
		BadgeController badgeController = this.gameObject.GetComponent <BadgeController> ();
        //判断是否加载完音频
        if (!badgeController.isLoaded)
        {
            Debug.Log("音频还未加载完成！");
            return;

        }
        if (mTouchedGameObject == null) {
			Debug.Log ("没有点中物体");
			return;
		}
		//点击中心
		if (mTouchedGameObject.name.Equals ("plane") && !badgeController.isRotate) {
			mess = "点击了飞机......";
			// The clip is taken once the request has finished, so PlayAudio finds it ready.
			WWW www = new WWW("http://203.0.113.20/audios/1.mp3");
			// Every centre touch made while the badge is still starts a new request and coroutine.
			StartCoroutine (PlayDownloadedAudio (www));
		}
		if (mTouchedGameObject.name.Equals ("xi") && !badgeController.isRotate) {
			mess = "点击了西......";
		}
		if (mTouchedGameObject.name.Equals ("bei") && !badgeController.isRotate) {
			mess = "点击了北......";
		}
		if (mTouchedGameObject.name.Equals ("gong") && !badgeController.isRotate) {
			mess = "点击了工......";
		}
		if (mTouchedGameObject.name.Equals ("ye") && !badgeController.isRotate) {
			mess = "点击了业......";
		}
		if (mTouchedGameObject.name.Equals ("da") && !badgeController.isRotate) {
			mess = "点击了大......";
		}
		if (mTouchedGameObject.name.Equals ("xue") && !badgeController.isRotate) {
			mess = "点击了学......";

		}
		//点击中心 旋转  取消旋转
		if (mTouchedGameObject.name.Equals ("plane") && badgeController.isRotate) {
			badgeController.isRotate = false;

		}

	}

	private void OnARDataUIDownload()
	{
		Debug.Log ("UI下载完成...");
		if (Singleton<AssetBundleBehaviour>.Instance.assetBundles.ContainsKey (extendUI.UIName)) {
			GameObject uiPrefab = Singleton<AssetBundleBehaviour>.Instance.assetBundles [extendUI.UIName].LoadAsset ("ExtendCanvas") as GameObject; 
			GameObject uiRoot = GameObject.Find ("IdealUI");
			uiPrefab.transform.parent = uiRoot.transform;
			uiPrefab.SetActive (true);
			GameObject extendCanvas = uiPrefab.transform.GetChild (0).gameObject;
		}

	}
	/// <summary>
	/// 等待音频下载完成后播放
	/// </summary>
	private IEnumerator PlayDownloadedAudio(WWW www)
	{
		// Yielding the WWW resumes this coroutine only after the request has finished.
		yield return www;
		AudioClip audioClip = www.GetAudioClip (true, true);
		audioSource.clip = audioClip;
		PlayAudio ();
	}
	private void PlayAudio()
	{
		if (audioSource.clip != null && !audioSource.isPlaying && audioSource.clip.isReadyToPlay) {
			Debug.Log (audioSource.clip.name + "正在播放...");

			audioSource.Play ();

		}
	}
	private void PauseAudio()
	{
	}

	private void StopAudio()
	{
	}
}
