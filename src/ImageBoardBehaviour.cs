using UnityEngine;

/// <summary>
/// Image board behaviour.
/// 主要用于控制新闻画板的开启和关闭
/// </summary>
public class ImageBoardBehaviour : MonoBehaviour {

	public Texture imageTexture;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// 将建好的新闻板通过uri传给素材图片
	/// </summary>
	public void DrawPhoto()
	{
		//获取新闻板的子物体，将截好的图片传给ImageView
		GameObject imageView = gameObject.transform.Find ("ImageView").gameObject;
		// Renderer.material gives this renderer its own material copy, so other boards sharing the
		// material are not changed.
		imageView.GetComponent <MeshRenderer> ().material.mainTexture = imageTexture;

	}
	/// <summary>
	/// 打开webView
	/// </summary>
	/// <param name="url">URL.</param>
	public void OpenWebView(string url)
	{
		// Hands the URL to the operating system, which may open another app.
		Application.OpenURL (url); 
	}
}
