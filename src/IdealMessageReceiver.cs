/// <summary>
/// 接收宿主端（Android）发来的消息
/// </summary>
public class IdealMessageReceiver : Singleton<IdealMessageReceiver>
{
    /// <summary>
    /// 加载或者激活AR信息
    /// </summary>
    /// <param name="arPath">AR信息文件的本地路径</param>
    public void LoadOrActiveAR(string arPath)
    {
        // The path is stored before the file is read, so it stays set even if reading throws.
        Singleton<IdealARBehaviour>.Instance.path = arPath;
        string dataSetName = Singleton<ARDataLoadManager>.Instance.LoadARInfo(arPath);
        DataSetBehaviour dataSetBehaviour = Singleton<DataSetBehaviour>.Instance;
        //已激活或从缓存中重新激活的数据集不再下载
        if (!dataSetBehaviour.IsDataSetLoaded(dataSetName))
        {
            // Only a data set that is not yet loaded is fetched, from SERVER_URL and DATASET
            // joined by '/', with LoadDataSet passed in as the completion callback.
            CoroutineManager.StartCoroutineTask(dataSetBehaviour.DownloadDataSets(IdealRepository.SERVER_URL + "/" + IdealRepository.DATASET, dataSetName, dataSetBehaviour.LoadDataSet));
        }
    }
}
