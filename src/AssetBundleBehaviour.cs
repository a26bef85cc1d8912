/*
 * Downloads Unity asset bundles with WWW, keeps each loaded bundle by name in assetBundles, and
 * turns ARData entries into scene objects. FetchAllAssetsResource must run before
 * FetchAssetBundle, because FetchAssetBundle reads hashes and dependencies from the manifest
 * stored in mAssetBundleManifest. FetchSingleARData picks a builder by data type. Video and image
 * boards come from Resources prefabs, and audio gets an AudioSource filled by a separate
 * coroutine. Prefab content comes from a cached bundle, or is downloaded and cached on first use.
 * The callback receives the data unless a prefab download fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// 与AR资源相关
/// </summary>
public class AssetBundleBehaviour : Singleton<AssetBundleBehaviour>
{
    private const int MAX_COUNT = 10;
    /// <summary>
    /// Loaded bundles keyed by bundle name. FetchSingleARData checks this before downloading, so a
    /// bundle is loaded once and reused for later prefab requests with the same derived name.
    /// </summary>
    public Dictionary<string, AssetBundle> assetBundles;
    /// <summary>
    /// Receives the WWW of each successful bundle fetch, under the same name used in assetBundles.
    /// </summary>
    public Dictionary<string, WWW> wwwDownloadingDic;


    /// <summary>
    /// Set by FetchAllAssetsResource. FetchAssetBundle reads hashes and dependency lists from it,
    /// so calling that method first fails with a null reference.
    /// </summary>
    AssetBundleManifest mAssetBundleManifest;//获取资源包清单

    string mass = "11";

    /// <summary>
    /// The dictionaries are created in Awake so they exist before any scene component's Start can
    /// begin a fetch.
    /// </summary>
    private void Awake()
    {
        Init();
    }


    void Update()
    {
    }

    void Init()
    {
        assetBundles = new Dictionary<string, AssetBundle>();
        wwwDownloadingDic = new Dictionary<string, WWW>();
    }




    /// <summary>
    /// 加载多个资源包
    /// </summary>
    /// <param name="manifestUrl"></param>
    /// <returns></returns>
    public IEnumerator FetchAllAssetsResource(string manifestUrl)
    {
        WWW www = new WWW(manifestUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            //下载失败：不登记资源包
            Debug.Log(www.error);
            www.Dispose();
            yield break;
        }
        mAssetBundleManifest = www.assetBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;//获取清单文件
        string[] abs = mAssetBundleManifest.GetAllAssetBundles();       //根据清单得到所有资源名数组

        // FetchAssetBundle joins this value directly to each bundle name without adding a
        // separator.
        string childManifestPath = IdealStrUtils.GetFilePath(manifestUrl);

        Debug.Log(manifestUrl);
        // Bundles are fetched one after another because each child coroutine is awaited. A failing
        // bundle ends only its own coroutine, and the loop continues with the next name.
        foreach (var name in abs)   //遍历 下载所有这些资源 并保存AssetBundle
        {
            yield return StartCoroutine(FetchAssetBundle(childManifestPath, name));
        }
        www.Dispose();
    }


    void OnGUI()
    {
    }
    #region 加载AR内容必须的资源和UI,都是合集
    /// <summary>
    /// 加载扩展AR内容的资源包
    /// </summary>
    /// <param name="url">加载的地址</param>
    /// <param name="assetName">资源名</param>
    /// <returns></returns>
    public IEnumerator FetchAssetBundle(string url, string assetName)
    {
        Debug.Log(url);

        // Passing the manifest hash lets Unity reuse the cached copy while the hash matches and
        // download again when it changes.
        WWW www = WWW.LoadFromCacheOrDownload(url + assetName, mAssetBundleManifest.GetAssetBundleHash(assetName));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            //下载失败：不登记资源包
            Debug.Log(www.error);
            www.Dispose();
            yield break;
        }
        string[] depends = mAssetBundleManifest.GetAllDependencies(assetName);//根据清单得到某个资源所有依赖项数组
        foreach (string item in depends)
        {
            www.assetBundle.LoadAsset(item);//加载所有依赖项
        }
        // Dictionary.Add throws if the name is already present, which ends the coroutine before
        // the bundle is registered in assetBundles.
        wwwDownloadingDic.Add(assetName, www);//添加到下载任务集合中
        assetBundles.Add(assetName, www.assetBundle);//添加到数据集合中
        www.Dispose();
    }

    /// <summary>
    /// 加载扩展AR内容的资源包
    /// </summary>
    /// <param name="url">加载的地址</param>
    /// <param name="assetName">资源名</param>
    /// <returns></returns>
    public IEnumerator FetchSingleAssetBundle(string url, string assetName, int version)
    {

        // Adds a trailing slash so that url + assetName forms a path. For example, res/ui and menu
        // give res/ui/menu.
        if (!url.EndsWith("/"))
        {
            url += "/";
        }

        // The caller's version number selects the cache entry; FetchDefaultARDisplayUI passes 0.
        WWW www = WWW.LoadFromCacheOrDownload(url + assetName, version);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            //下载失败：不登记资源包
            Debug.Log(www.error);
            www.Dispose();
            yield break;
        }

        wwwDownloadingDic.Add(assetName, www);//添加到下载任务集合中
        assetBundles.Add(assetName, www.assetBundle);//添加到数据集合中
        www.Dispose();
    }
    #endregion





    #region 加载AR内容


    /// <summary>
    /// 从资源包中找到视频预制体
    /// </summary>
    /// <returns></returns>
    GameObject FetchVideoPrefab()
    {
        return GameObject.Instantiate(Resources.Load<GameObject>("IdealVideo"));
    }
    /// <summary>
    /// 从资源包中音频预制体
    /// </summary>
    /// <returns></returns>
    GameObject FetchAudioPrefab()
    {
        return GameObject.Instantiate(Resources.Load<GameObject>("IdealVideo"));
    }
    IEnumerator FetchAudioSource(string url, string name, AudioSource audioSource)
    {
        // The clip is requested from url + name directly, so url must already end with a
        // separator.
        WWW www = new WWW(url + name);
        Debug.Log(url + "||" + name);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // GetAudioClip(true, true) requests a 3D streaming clip, so the clip may not be ready
            // at once. AudioLoadEventHandler checks isReadyToPlay before it plays.
            AudioClip ac = www.GetAudioClip(true, true);
            ac.name = name;
            audioSource.clip = ac;

        }
        else
        {
            Debug.LogError(www.error);
            Debug.LogError(name + "音频获取失败！");
            yield return null;
        }
        www.Dispose();
    }

    /// <summary>
    /// 加载附件预制体
    /// </summary>
    /// <returns></returns>
    GameObject FetchImageBoardPrefab()
    {
        return GameObject.Instantiate(Resources.Load<GameObject>("IdealImageBoard"));
    }

    /// <summary>
    /// 获取一个ARData数据对象
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public IEnumerator FetchSingleARData(ARData data,Action<ARData> callback)
    {
        // A type not handled here falls through with Exhibit unchanged and still reaches the
        // callback.
        switch (data.Type)
        {
            case ARData.DataType.VIDEO:
                data.Exhibit = FetchVideoPrefab();
                data.CalculateVideoTransform(IdealRepository.VIDEO_SCALE, data.W, data.H, ARData.VideoPosition.CENTER, true);
                data.Exhibit.GetComponent<VideoPlaybackBehaviour>().m_path = data.Path;
                break;
            case ARData.DataType.AUDIO:
                //播放需要一段时间，所以把AudioClip的操作放在这里
                data.Exhibit = new GameObject("audioEmpty");
                AudioLoadEventHandler aleh = data.Exhibit.AddComponent<AudioLoadEventHandler>();

                aleh.path = data.Path;
                aleh.audioSource = data.Exhibit.AddComponent<AudioSource>();
                string url = IdealStrUtils.GetFilePath(data.Path);
                string name = IdealStrUtils.GetUrlSuffix(data.Path);
                // The clip loads on its own coroutine and is not awaited, so the callback can fire
                // before the clip is set.
                CoroutineManager.StartCoroutineTask(FetchAudioSource(url, name, aleh.audioSource));
                break;
            case ARData.DataType.PREFAB:
                // The cache key is derived from the path, the download uses the full path, and the
                // asset taken from the bundle is data.Name.
                string assetName = IdealTools.GetChildAssetBundleName(data.Path);
                if (!assetBundles.ContainsKey(assetName))
                {
                    mass = data.Path;
                    WWW www = WWW.LoadFromCacheOrDownload(data.Path,0);

                    Debug.Log(data.Path);
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.Log(www.error);
                        //下载失败：不登记资源包，下次识别到时重新下载
                        www.Dispose();
                        yield break;
                    }
                    Debug.Log(www.bytesDownloaded+"--------------------------");
                    AssetBundle ab = www.assetBundle;

                    Debug.Log(data.Name);
                    // Registering the bundle lets later requests with the same derived name skip
                    // the download and load from the open bundle.
                    assetBundles.Add(assetName, ab);

                    GameObject prefab = ab.LoadAsset(data.Name) as GameObject;//最终只加载这个
                    data.Exhibit = GameObject.Instantiate(prefab);
                    www.Dispose();
                }
                else
                {
                    mass = "啊哈哈";
                    // Cached branch: nothing yields before the callback, so the callback runs in
                    // the same frame the coroutine starts.
                    GameObject prefab = assetBundles[assetName].LoadAsset<GameObject>(data.Name);
                    data.Exhibit = UnityEngine.Object.Instantiate(prefab);
                }
                break;
            case ARData.DataType.IMAGE:
                data.Exhibit = FetchImageBoardPrefab();
                WWW imgwww = new WWW(data.Path);
                yield return imgwww;
                // On a failed image download the board keeps its default texture and transform,
                // and the callback still runs.
                if (imgwww.error == null)
                {
                    data.Exhibit.GetComponent<ImageBoardBehaviour>().imageTexture = imgwww.texture;
                    float height = data.Exhibit.GetComponent<ImageBoardBehaviour>().imageTexture.height;
                    float width = data.Exhibit.GetComponent<ImageBoardBehaviour>().imageTexture.width;
                    Debug.Log(height + "==============" + width);
                    // The texture aspect replaces the fixed video scale. For example, a 1024 by
                    // 512 image gives 1024 / 512 = 2.
                    data.CalculateVideoTransform(width / height, data.W, data.H, ARData.VideoPosition.CENTER, true);
                }
                imgwww.Dispose();
                break;
        }
        callback(data);
    }
    #endregion

    #region 加载资源包
    /// <summary>
    /// 加载资源包
    /// </summary>
    public void LoadAssetBundle()
    {

    }
    #endregion



    /// <summary>
    /// 从服务器上下载默认AR显示方式的UI
    /// </summary>
    /// <param name="extendUI"></param>
    /// <param name="callback">下载结束后的回调</param>
    public void FetchDefaultARDisplayUI(ExtendUI extendUI, Action callback)
    {
        // Uses the UI name as the bundle name and version 0, and hands callback to
        // CoroutineManager together with the fetch.
        CoroutineManager.StartCoroutineTask(FetchSingleAssetBundle(extendUI.GetAssetPath(), extendUI.UIName, 0), callback);
    }

    /// <summary>
    /// 清空资源
    /// </summary>
    public void CleanAssetBundles()
    {
        // Clears Unity's whole download cache, so later LoadFromCacheOrDownload calls fetch from
        // the network again. Bundles already held in assetBundles stay loaded.
        Caching.CleanCache();//清理磁盘，直接删除之前保存的AssetBundle
    }

}
