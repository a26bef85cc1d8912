/*
 * Shows a target's AR content when Vuforia reports it detected, tracked or extended-tracked, and
 * hides it on any other status. Content is found by this GameObject's name in ARDataLoadManager.
 * On the first sighting, AssetBundleBehaviour fetches the exhibit, and OnARDataFetched parents it
 * under the target, restores its saved transform, adds the loader for its type and shows it. Later
 * sightings only toggle it.
 */
using UnityEngine;
using Vuforia;

/// <summary>
/// 识别目标的事件处理：识别到时展示AR内容，丢失时隐藏
/// </summary>
public class IdealTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    private TrackableBehaviour mTrackableBehaviour;

    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour on the same object, no state changes ever reach this
        // handler.
        if (mTrackableBehaviour != null)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    private void OnTrackingFound()
    {
        ARData data;
        if (!Singleton<ARDataLoadManager>.Instance.arDatas.TryGetValue(name, out data))
        {
            return;
        }
        if (data.Exhibit == null)
        {
            //第一次识别到，先获取AR内容
            CoroutineManager.StartCoroutineTask(Singleton<AssetBundleBehaviour>.Instance.FetchSingleARData(data, OnARDataFetched));
        }
        else
        {
            ShowExhibit(data, true);
        }
    }

    private void OnTrackingLost()
    {
        ARData data;
        if (Singleton<ARDataLoadManager>.Instance.arDatas.TryGetValue(name, out data) && data.Exhibit != null)
        {
            ShowExhibit(data, false);
        }
    }

    /// <summary>
    /// AR内容获取完成回调：放到识别目标下并挂上对应的加载事件处理器
    /// </summary>
    private void OnARDataFetched(ARData data)
    {
        // With false, the local values are kept, and SetFinalTransform then replaces them with
        // those saved by CalculateVideoTransform.
        data.Exhibit.transform.SetParent(transform, false);
        data.SetFinalTransform();
        // AUDIO adds no handler in this switch.
        switch (data.Type)
        {
            case ARData.DataType.VIDEO:
                data.Exhibit.AddComponent<VideoLoadEventHandler>();
                break;
            case ARData.DataType.PREFAB:
                data.Exhibit.AddComponent<PrefabLoadEventHandler>();
                break;
            case ARData.DataType.IMAGE:
                data.Exhibit.AddComponent<ImageLoadEventHandler>();
                break;
        }
        ShowExhibit(data, true);
    }

    private void ShowExhibit(ARData data, bool show)
    {
        // Audio exhibits stay active once shown and are silenced by clearing play, while every
        // other type is switched on or off.
        if (data.Type == ARData.DataType.AUDIO)
        {
            //音频只切换播放开关
            if (show)
            {
                data.Exhibit.SetActive(true);
            }
            data.Exhibit.GetComponent<AudioLoadEventHandler>().play = show;
        }
        else
        {
            data.Exhibit.SetActive(show);
        }
    }
}
