using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;

public class STCameraDeviceController : Singleton<STCameraDeviceController>  {

	public WebCamTexture camTexture;
	CanvasScaler CanScaler;
	Camera ca;
	Image img;
	// Use this for initialization
	void Start () {
        //获取手机摄像头显示的组件
		img = GetComponentInChildren<Image>();
        //获取canvasScaler放到Scaler空间里
		CanScaler = GetComponentInChildren<CanvasScaler>();
        //获取屏幕分辨率
        CanScaler.referenceResolution = new Vector2(Screen.width,Screen.height);
        //调整图片大小（铺满屏幕）
        img.transform.localScale = new Vector3(-1,-1,-1);
        //设置图片中心点
        img.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        img.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        //设置图片轴心位置
        img.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        //设置摄像头画布大小（宽高互换，旋转90度后铺满屏幕）
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.width);
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.height);
        //旋转图片
        img.transform.Rotate(new Vector3(0, 0, 90));
        StartCoroutine(CallCamera());
	}

    //开启摄像头
    IEnumerator CallCamera()
    {
        //申请摄像头权限
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        //判断是否有摄像头权限
        if(Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            // Stops the previous capture so repeated calls never leave two textures running.
            if (camTexture !=null)
            {
                camTexture.Stop();
            }
            
            //摄像头设备集合
            var devices = WebCamTexture.devices;
            //设备名称
            var deviceName = devices[0].name;
			// Takes the first camera listed, so at least one device must exist. The size and 60
			// fps are requests; the device may deliver a different size.
			camTexture = new WebCamTexture(deviceName, Screen.width, Screen.height, 60);

            //将图像渲染到画布上
            img.canvasRenderer.SetTexture(camTexture);
			camTexture.Play ();
            

        }
           
    }
  
}
