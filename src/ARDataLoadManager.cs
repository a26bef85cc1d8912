/*
 * Reads an AR info JSON file into the dictionary of content keyed by target name and returns the
 * file's data set name. A key that is already present keeps its existing entry and exhibit, and
 * the file's new value for that key is dropped.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 管理AR内容数据，键为识别目标的名称（数据集名_目标名）
/// </summary>
public class ARDataLoadManager : Singleton<ARDataLoadManager>
{
    public Dictionary<string, ARData> arDatas = new Dictionary<string, ARData>();

    /// <summary>
    /// 读取宿主端给出的AR信息文件
    /// </summary>
    /// <param name="arPath">AR信息文件的本地路径</param>
    /// <returns>数据集名称</returns>
    public string LoadARInfo(string arPath)
    {
        ARInfo info = JsonConvert.DeserializeObject<ARInfo>(File.ReadAllText(arPath));
        foreach (KeyValuePair<string, ARData> pair in info.ARDatas)
        {
            //已有的数据保留其展示物体
            if (!arDatas.ContainsKey(pair.Key))
            {
                arDatas.Add(pair.Key, pair.Value);
            }
        }
        return info.DataSet;
    }

    private class ARInfo
    {
        public string DataSet;
        public Dictionary<string, ARData> ARDatas;
    }
}
