using System.IO;

/// <summary>
/// 路径和地址字符串工具
/// </summary>
public static class IdealStrUtils
{
    /// <summary>
    /// 路径中最后一个'/'及其之前的部分
    /// </summary>
    public static string GetFilePath(string path)
    {
        return path.Substring(0, path.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// 地址中最后一个'/'之后的部分
    /// </summary>
    public static string GetUrlSuffix(string url)
    {
        return url.Substring(url.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// 不带扩展名的文件名
    /// </summary>
    public static string GetFilePureName(string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }
}
