/*
 * Maps Unity's reachability to the app's three network states and downloads a file to a local
 * path. ReadAndWriteFile is a coroutine: it waits for the download, then writes the bytes after
 * creating any missing folders, or logs the error, and disposes the request in either case.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 网络和文件工具
/// </summary>
public static class IdealTools
{
    public enum NetState
    {
        /// <summary>
        /// 数据网络
        /// </summary>
        MONET,
        WIFI,
        NO_NET
    }

    public static NetState GetNetType()
    {
        switch (Application.internetReachability)
        {
            // MONET means carrier data, and every reachability other than these two, NotReachable
            // included, gives NO_NET.
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return NetState.MONET;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return NetState.WIFI;
            default:
                return NetState.NO_NET;
        }
    }

    public static bool HasNet()
    {
        return GetNetType() != NetState.NO_NET;
    }

    /// <summary>
    /// 本地文件协议头
    /// </summary>
    public static string GetProtFlag()
    {
        return "file://";
    }

    /// <summary>
    /// 资源包的文件名
    /// </summary>
    public static string GetChildAssetBundleName(string path)
    {
        // Keeps only the text after the last '/', so "dir/sub/model" gives "model", and a path
        // with no '/' comes back whole.
        return IdealStrUtils.GetUrlSuffix(path);
    }

    /// <summary>
    /// 下载文件并写到本地
    /// </summary>
    public static IEnumerator ReadAndWriteFile(string from, string to)
    {
        WWW www = new WWW(from);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.WriteAllBytes(to, www.bytes);
        }
        else
        {
            Debug.LogError(from + "下载失败：" + www.error);
        }
        www.Dispose();
    }
}
