using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Assertions;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 校徽组件
/// </summary>
public class BadgeController : MonoBehaviour {

	public List<AudioClip> audioClips;
	public AudioClip dalvobexSong;
    public bool isLoaded = false;
	public bool isRotate = true;
	/// <summary>
	/// 旋转速度（度/秒）
	/// </summary>
	public float rotateSpeed = 45f;

	// Use this for initialization
	void Start () {
		audioClips = new List<AudioClip>();
		InitBadgeMusic ();
	}
	
	// Update is called once per frame
	void Update () {
		if (isRotate) {
			//绕自身向上的轴匀速旋转
			transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
		}
        // Becomes true only when exactly seven clips have arrived; a failed download adds nothing,
        // so one failure keeps this false.
        if (audioClips.Count == 7)
        {
            isLoaded = true;
        }
    }

	/// <summary>
	/// 初始化AR信息音频
	/// </summary>
	public void InitBadgeMusic()
	{
		//分包下载音频
		string url = "http://203.0.113.10:8080/download/AR/audios/";
		// Requests 1.mp3 to 7.mp3 at the same time; OnMusicDownload keeps the list in file-number order.
		for (int i = 1; i < 8; i++) {
			string name = i + ".mp3";
			CoroutineManager.StartCoroutineTask (LoadAudioAsset (url,name, new System.Action<AudioClip> (OnMusicDownload)));		
		}
		CoroutineManager.StartCoroutineTask (LoadAudioAsset (url,"dalvobex_song.mp3", new System.Action<AudioClip> (OnDALVOBEXSongDownload)));
	}

	/// <summary>
	/// 将下载的音频加入到集合中
	/// </summary>
	/// <param name="clip">Clip.</param>
	private void OnMusicDownload(AudioClip clip)
	{
		if (clip != null) {
			audioClips.Add (clip);
			//按文件名排序，下标与部件编号对应（1.mp3到7.mp3）
			audioClips.Sort ((a, b) => string.CompareOrdinal (a.name, b.name));
		}
	    
	}

	/// <summary>
	/// 将下载的校歌音频加入到集合中
	/// </summary>
	/// <param name="clip">Clip.</param>
	private void OnDALVOBEXSongDownload(AudioClip clip)
	{
		if (clip != null) {
			dalvobexSong = clip;
		}
	}
	/// <summary>
	/// 根据url地址加载音频
	/// </summary>
	/// <returns>The audio asset.</returns>
	/// <param name="url">URL.</param>
	/// <param name="Name">Name.</param>
	/// <param name="callback">Callback.</param>
	private IEnumerator LoadAudioAsset(string url ,string name,System.Action<AudioClip> callback)
	{
	    WWW www = new WWW (url + name);
		yield return www;

		if (string.IsNullOrEmpty (www.error)) {
			// Creates a 3D, streamed clip. The file name is kept as the clip name because the tap
			// handlers recognise the song by "dalvobex_song.mp3".
			AudioClip clip = www.GetAudioClip (true, true);
			clip.name = name;
			callback(clip);

		} else {
			Debug.LogError (name + "音频获取失败！");
			yield return null;
		}

		www.Dispose ();
	}

	/// <summary>
	/// 重置校徽为最终状态
	/// </summary>
	public void ResetBadge()
	{
		// The parent's name is the key into arDatas, so a badge with no parent is left as it is.
		if (gameObject.transform.parent == null) {
			return;
		}
		string arName = gameObject.transform.parent.name;
		if (Singleton<ARDataLoadManager>.Instance.arDatas.ContainsKey (arName)) {
			Singleton<ARDataLoadManager>.Instance.arDatas [arName].SetFinalTransform();
		}
	}

}
