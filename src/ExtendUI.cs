/// <summary>
/// 扩展UI：资源包所在的目录和资源包名
/// </summary>
public class ExtendUI
{
    /// <summary>
    /// Set only by the constructor and read back through GetAssetPath.
    /// </summary>
    private string mAssetPath;

    /// <summary>
    /// 资源包名
    /// </summary>
    public string UIName { get; private set; }

    public ExtendUI(string assetPath, string uiName)
    {
        mAssetPath = assetPath;
        UIName = uiName;
    }

    public string GetAssetPath()
    {
        return mAssetPath;
    }
}
