using UnityEngine;
using System.IO;
using UnityEngine.Networking;

public class IdealExtensions {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    //截屏
    public static void CaptureScreen()
    {
        //截图名字
        System.DateTime dt = System.DateTime.Now;
        // DateTime.ToString depends on the device culture. Slashes would act as path separators and
        // shared storage rejects colons, so both are replaced.
        string name = dt.ToString();
        name = name.Trim();
        name = name.Replace("/", "-");
        name = name.Replace(":", "-");
        name = "Screenshot" + name + ".png";
        // Only Android writes a file; other platforms do nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            //Texture2D物理像素
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            //ReadPixels:在宽度和高度区域从屏幕读取像素。
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            // ReadPixels reads the active render target, so when this is called decides what is
            // captured.
            screenShot.Apply();
            //转码成PNG格式
            byte[] bytes = screenShot.EncodeToPNG();
            //释放截图纹理
            Object.Destroy(screenShot);

            //拍摄的照片保存文件夹
            string directory = "/sdcard/DCIM/ARphoto";
            //文件夹相应路径不存在，就重新创建一个
            if (!Directory.Exists(directory))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(directory);
            }
            string path = directory + "/" + name;
            //写入文件目录
            File.WriteAllBytes(path, bytes);
        }
        else {
        }

    }
}
