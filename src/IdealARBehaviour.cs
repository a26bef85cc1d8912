/*
 * Runs as a scene singleton that feeds buffered AR names to IdealMessageReceiver.LoadOrActiveAR
 * once Vuforia is ready or while the network is up. Names in arBuffer are loaded and removed in
 * two places: all at once in the Vuforia-initialised callback, and each frame in Update while
 * IdealTools.HasNet() reports a connection. Start registers that callback and shows a toast
 * through the Android activity describing the network type.
 */
using UnityEngine;
using Vuforia;
using System;
using System.Collections.Generic;

/// <summary>
/// 主要用于控制AR信息回调以及加载
/// </summary>
public class IdealARBehaviour : Singleton<IdealARBehaviour>{
  
    private string asset;

    /// <summary>
    /// 指向本地ar信息路径
    /// </summary>
	public string path = String.Empty;
	/// <summary>
	/// 缓存ar信息集合
	/// </summary>
	public List<string> arBuffer = new List<string>();

    private void Awake()
    {
        
    }
    // Use this for initialization
    void Start () {
        VuforiaARController.Instance.RegisterVuforiaInitializedCallback(OnVuforiaInit);
		Init ();
        
    }
    /// <summary>
    /// 有网络时加载缓存的AR信息
    /// </summary>
    private void Update() {
		if (arBuffer.Count > 0) 
		{
			if (IdealTools.HasNet ()) 
			{
				// Loops over a copy because removing from a List during a foreach over that same
				// list throws. Remove drops the first equal entry, so a name queued twice is
				// loaded twice.
				foreach (string arName in arBuffer.ToArray ()) 
				{
					//加载或者激活AR信息
					Singleton<IdealMessageReceiver>.Instance.LoadOrActiveAR (arName);
                    //移除原先的ar名字
					arBuffer.Remove (arName);

				}
			}
		}
    }

    /// <summary>
    /// vuforia初始化完成回调
    /// </summary>
    private void OnVuforiaInit()
    {
		// Hides the splash view and asks the activity to load assets before the buffer is drained;
		// this path does not check the network.
		Singleton<IdealMessageSender>.Instance.CallActivity("dalvobex.mellador.unity.UnityActivity","hideSplashView","隐藏splash视图");
		Singleton<IdealMessageSender>.Instance.CallActivity("dalvobex.mellador.unity.UnityActivity","loadDALVOBEXAssets","加载AR信息");
		foreach (string arName in arBuffer.ToArray ()) {
			Singleton<IdealMessageReceiver>.Instance.LoadOrActiveAR (arName);
			arBuffer.Remove (arName);

		}
		
    }
	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		showNetState();

	}

	/// <summary>
	/// 不同环境下网络状态判断
	/// </summary>
	private void showNetState()
	{
		// Any network state other than these three shows no toast.
		switch(IdealTools.GetNetType ())
		{
			case IdealTools.NetState.MONET:
			    Singleton<IdealMessageSender>.Instance.CallActivity ("dalvobex.mellador.unity.UnityActivity", "showToastMessage", "当前处于数据网络...");
				break;
			case IdealTools.NetState.WIFI:
				Singleton<IdealMessageSender>.Instance.CallActivity ("dalvobex.mellador.unity.UnityActivity", "showToastMessage", "当前处于WIFI网络...");
				break;
			case IdealTools.NetState.NO_NET:
				Singleton<IdealMessageSender>.Instance.CallActivity ("dalvobex.mellador.unity.UnityActivity", "showToastMessage", "当前没有网络，功能受限！");
				break;
		}
	}
	/// <summary>
	/// ar信息名称
	/// </summary>
	/// <value>The asset.</value>
    public string Asset
    {
        get
        {
            return asset;
        }

        set
        {
            asset = value;
        }
    }
}
