/*
 * Downloads Vuforia target data sets and loads them into the object tracker. Sets in use are kept
 * in activatedDataSets; sets turned off but still loaded are kept in deActivatedDataSets. The
 * tracker is fetched only after Vuforia reports initialization, so LoadDataSet, DeActiveDataSet
 * and IsDataSetLoaded depend on that callback having run. DownloadDataSets copies the .xml and
 * .dat pair into persistent storage and passes the name to a callback. LoadDataSet then loads the
 * set by that name, renames each trackable's scene behaviour and adds event handler components.
 * IsDataSetLoaded reactivates a deactivated set instead of loading it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using Application = UnityEngine.Application;
using Screen = UnityEngine.Screen;
using Object = UnityEngine.Object;

/// <summary>
/// 管理版本切换
/// </summary>
public class DataSetBehaviour : Singleton<DataSetBehaviour>
{
    /// <summary>
    /// Null until OnVuforiaInitialized runs.
    /// </summary>
    ObjectTracker mObjectTracker;         // 目标识别和跟踪对象
    /// <summary>
    /// 已激活的数据集，可以获取到其中的Trackable
    /// </summary>
    public Dictionary<String, DataSet> activatedDataSets;
    /// <summary>
    /// 坏了已加载的数据集，已经从识别器中移除 
    /// </summary>
    public Dictionary<String, DataSet> deActivatedDataSets;
    /// <summary>
    /// Holds the latest status text, overwritten at each download and load step.
    /// </summary>
    public string mass = string.Empty;
    /// <summary>
    /// Holds the local xml URL from the last download check.
    /// </summary>
    public string mess1 = string.Empty;
    // Use this for initialization
    void Start()
    {
        //启动增强现实功能
        VuforiaARController.Instance.RegisterVuforiaInitializedCallback(OnVuforiaInitialized);
        // The dictionaries are created in Start, so calls made from other components' Awake would
        // find them null.
        activatedDataSets = new Dictionary<string, DataSet>();
        deActivatedDataSets = new Dictionary<string, DataSet>();




    }

    // Update is called once per frame
    void Update()
    {
    }

    //增强现实启动后回调
    private void OnVuforiaInitialized()
    {
        mObjectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
    }
    #region 切换场景时取消激活数据集


    /// <summary>
    /// 通过数据集名称取消激活，并将激活的识别库添加到缓存
    /// </summary>
    /// <param name="name"></param>
    public void DeActiveDataSet(string name)
    {
        // Unknown names are ignored. The set moves to deActivatedDataSets without being destroyed,
        // so IsDataSetLoaded can reactivate it.
        if (activatedDataSets.ContainsKey(name))
        {
            DataSet dataSet = activatedDataSets[name];
            mObjectTracker.DeactivateDataSet(dataSet);
            activatedDataSets.Remove(name);
            deActivatedDataSets[name] = dataSet;
        }
    }
    /// <summary>
    /// 通过数据集匹配进行数据集取消激活
    /// </summary>
    /// <param name="dataSet"></param>
    public void DeActiveDataSet(DataSet dataSet)
    {
        // The set is found by reference. The return after the inner call is needed because that
        // call removes an entry from the dictionary being enumerated, and continuing the loop
        // would throw.
        foreach (KeyValuePair<String, DataSet> pair in activatedDataSets)
        {
            if (pair.Value == dataSet)
            {
                DeActiveDataSet(pair.Key);
                return;
            }
        }
    }
    #endregion
    /// <summary>
    /// 测试GUI
    /// </summary>
    private void OnGUI()
    {
    }

    /// <summary>
    /// 从网络上下载数据集
    /// </summary>
    /// <param name="path"></param>
    /// <param name="name"></param>
    /// <param name="callback">回调函数，传入数据集的名称，在下载完成之后调用</param>
    public IEnumerator DownloadDataSets(string path, string name, Action<string> callback)
    {
        // For example, path sets and name demo give sets/demo.xml and sets/demo.dat.
        string netXmlFile = path + "/" + name + ".xml";
        string netDatFile = path + "/" + name + ".dat";

        // The local copies go to persistentDataPath/DATASET, the same folder LoadDataSet reads
        // from.
        string localXmlFile = Application.persistentDataPath + "/DATASET/" + name + ".xml";
        string localDatFile = Application.persistentDataPath + "/DATASET/" + name + ".dat";

        // Both copies run at the same time; the local files are read only after both have finished.
        Coroutine xmlTask = CoroutineManager.StartCoroutineTask(IdealTools.ReadAndWriteFile(netXmlFile, localXmlFile));
        Coroutine datTask = CoroutineManager.StartCoroutineTask(IdealTools.ReadAndWriteFile(netDatFile, localDatFile));
        yield return xmlTask;
        yield return datTask;

        // Success is judged by reading both local copies back through WWW, using the prefix from
        // IdealTools.GetProtFlag.
        WWW xmlWWW = new WWW(IdealTools.GetProtFlag() + localXmlFile);
        yield return xmlWWW;
        WWW datWWW = new WWW(IdealTools.GetProtFlag() + localDatFile);
        yield return datWWW;
        mess1 = IdealTools.GetProtFlag() + localXmlFile + "===========";
        // Both files must read without error. Only then does the callback run, with the bare set
        // name.
        if (xmlWWW.error == null && datWWW.error == null)
        {
            Debug.Log(name + "数据集下载成功！");
            mass = name + "数据集下载成功！";
            callback(name);
        }
        else
        {
            Debug.Log(xmlWWW.error);
            Debug.Log(datWWW.error);
            Debug.LogError(name + "数据集下载失败！");
            /**直接调用宿主端AR数据对象可能会有错***/
            Singleton<IdealARBehaviour>.Instance.arBuffer.Add(Singleton<IdealARBehaviour>.Instance.path);
            mass = name + "数据集下载失败！" + xmlWWW.error + datWWW.error;
            mess1 = (IdealTools.GetProtFlag() + localXmlFile);
        }

        // Both requests are disposed on either outcome.
        xmlWWW.Dispose();
        datWWW.Dispose();
    }
    /// <summary>
    /// 将某个识别数据文件加载到内存，共目标检测使用
    /// </summary>
    /// <param name="dataSetName"></param>
    public void LoadDataSet(string dataSetName)
    {   //通过目标识别器，加载数据集

        mass = "加载...";
        // IsDataSetLoaded has a side effect: it reactivates a deactivated set. The code below
        // therefore creates a set only for names not seen before.
        if (!IsDataSetLoaded(dataSetName))
        {
            mass = dataSetName;
            DataSet dataSet = mObjectTracker.CreateDataSet();
            //请求创建
            string filePath = Application.persistentDataPath + "/DATASET" + "/" + dataSetName + ".xml";
            mass = filePath;
            if (dataSet.Load(filePath, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
            {
                // The tracker is stopped around activation and started again whether it succeeds or not.
                mObjectTracker.Stop();
                //激活数据集
                if (mObjectTracker.ActivateDataSet(dataSet))
                {
                    // The set is recorded only after activation succeeds. A failed load or
                    // activation leaves no entry, so a later call tries again.
                    activatedDataSets.Add(dataSetName, dataSet);
                    mObjectTracker.Start();
                    // 也加入已经激活的字典
                    if (dataSetName.EndsWith("_OT"))
                    {
                        // Names ending in _OT are set up as object targets; every other name is
                        // set up as image targets.
                        InitDataSetObjectTarget(dataSet);
                    }
                    else
                    {
                        InitDataSetImageTarget(dataSet);
                    }

                }
                else
                {
                    Debug.Log(dataSetName + "数据集激活失败！");
                    mass = dataSetName + "数据集激活失败";
                    //激活失败也要恢复识别
                    mObjectTracker.Start();
                }
            }
            else
            {
                Debug.Log(dataSetName + "数据集加载失败！");
                mass = dataSetName + "数据集加载失败";
            }

        }
        else
        {
            Debug.Log(dataSetName + "数据集已经加载！");
            mass = dataSetName + "数据集已经加载！";
        }


    }

    //对每个trackable做特殊的标记处理，涉及到ID和组件添加
    private void InitDataSetImageTarget(DataSet dataSet)
    {
        //获取数据集的名称
        string dataName = IdealStrUtils.GetFilePureName(dataSet.Path);
        //获取数据集中所有的trackable字典
        IEnumerable<Trackable> list = dataSet.GetTrackables();

        // Each trackable is matched to its scene ImageTargetBehaviour by ID and renamed. For
        // example, set demo and trackable cup give demo_cup.
        foreach (var trackable in list)
        {
            ImageTargetBehaviour itb = GetImageTargetBehavioursByTrackable(trackable);


            //文件名_目标识别号
            itb.name = dataName + "_" + trackable.Name;

            //为每个挂载产生对应的事件处理器
            itb.gameObject.AddComponent<IdealTrackableEventHandler>();
            itb.gameObject.AddComponent<TurnOffBehaviour>();
            // Position and rotation are reset relative to the parent.
            itb.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            itb.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);





        }



    }
    /// <summary>
    /// 获取某个trackable对应的ImageBehaviour
    /// </summary>
    /// <param name="trackable"></param>
    /// <returns></returns>
    public ImageTargetBehaviour GetImageTargetBehavioursByTrackable(Trackable trackable)
    {
        // Scans every ImageTargetBehaviour in the scene. If several share the ID, the last one
        // found wins; if none matches, the result is null.
        ImageTargetBehaviour result = null;
        ImageTargetBehaviour[] itbs = GetAllImageTargetBehaviours();
        if (itbs != null)
        {
            foreach (ImageTargetBehaviour itb in itbs)
            {
                if (trackable.ID.Equals(itb.ImageTarget.ID))
                {
                    result = itb;
                }
            }
        }

        return result;
    }
    public ImageTargetBehaviour[] GetAllImageTargetBehaviours()
    {
        return FindObjectsOfType<ImageTargetBehaviour>();
    }
    private void InitDataSetObjectTarget(DataSet dataSet)
    {
        //获取数据集的名称
        string dataName = IdealStrUtils.GetFilePureName(dataSet.Path);
        //获取数据集中所有的trackable字典
        IEnumerable<Trackable> list = dataSet.GetTrackables();



        foreach (var trackable in list)
        {
            // Same steps as the image path, without TurnOffBehaviour.
            ObjectTargetBehaviour otb = GetObjectTargetBehavioursByTrackable(trackable);

            otb.name = dataName + "_" + trackable.Name;
            otb.gameObject.AddComponent<IdealTrackableEventHandler>();
            otb.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            otb.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);

        }

    }
    public ObjectTargetBehaviour GetObjectTargetBehavioursByTrackable(Trackable trackable)
    {
        // Same search as for image targets: the last match wins, and the result is null when none
        // matches.
        ObjectTargetBehaviour result = null;
        ObjectTargetBehaviour[] itbs = GetAllObjectTargetBehaviours();
        if (itbs != null)
        {
            foreach (ObjectTargetBehaviour itb in itbs)
            {
                if (trackable.ID.Equals(itb.ObjectTarget.ID))
                {
                    result = itb;
                }

            }
        }

        return result;
    }
    public ObjectTargetBehaviour[] GetAllObjectTargetBehaviours()
    {
        return FindObjectsOfType<ObjectTargetBehaviour>();
    }
    /// <summary>
    /// 判断数据集是否被加载
    /// </summary>
    /// <param name="dataSetName"></param>
    /// <returns></returns>
    public bool IsDataSetLoaded(string dataSetName)
    {
        //已经激活的数据集存储字段去匹配

        if (activatedDataSets.ContainsKey(dataSetName))
        {
            return true;
        }
        else if (deActivatedDataSets.ContainsKey(dataSetName))
        {
            //发现记录中被取消激活的数据集，这时候把AR内容加进去就可以
            DataSet ds = deActivatedDataSets[dataSetName];
            // The cached set is reactivated without stopping the tracker. The name moves back to
            // activatedDataSets whatever ActivateDataSet returns.
            mObjectTracker.ActivateDataSet(ds);
            activatedDataSets.Add(dataSetName, ds);
            //从已经取消激活的字典中清除该记录
            deActivatedDataSets.Remove(dataSetName);
            return true;
        }
        else
        {
            return false;
        }

    }
}
