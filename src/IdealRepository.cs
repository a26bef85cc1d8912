/*
 * Holds shared constants: server locations, file extensions, result strings, prefab names, an
 * Android activity field name, fully qualified class names and names for an extra UI bundle. As
 * each value is const, it is compiled into every piece of code that reads it.
 */
using UnityEngine;

public static class IdealRepository
{

    public const string DATASET = "DATASET";


    public const string DEFAULT_SERVER_URL = "http://10.128.51.214";

    public const string SERVER_URL = "http://203.0.113.10:8080/download/AR";
    public const string XML = ".xml";
    public const string DAT = ".dat";
    public const string UNITY3D = ".unity3d";

    public const float DATASET_DOWNLOAD = 2f;
    public const string SUCCESS = "success";
    public const string FAIL = "fail";

    public const string VIDEO_PREFAB = "IdealVideo";
    public const string DEFAULT_VIDEO_PREFAB = "Video";
    public const string IMAGE_BOARD_PREFAB = "IdealImageBoard";
    /// <summary>
    /// This is the width-over-height ratio for 16:9, about 1.778, so a width of 1 pairs with a
    /// height of 0.5625.
    /// </summary>
    public const float VIDEO_SCALE = 16f / 9f;

    //u3d activity name
    public const string UNITY_ACTIVITY_NAME = "currentActivity";


    public const string PKG_UNITY_VIEW_ACTIVITY = "dalvobex.mellador.unity.UnityActivity";
    public const string PKG_IDEAL_AR_MANAGER = "com.valrinia.idealar.unity.IdealARManager";




    //ui install
    public const string EXTEND_UI_ASSET_PATH = "http://192.168.1.106/hehe/assets/IdealInner";
    public const string EXTEND_UI_ASSET_NAME = "ideal";

    public const string EXTEND_UI_NAME = "ExtendCanvas";
}
