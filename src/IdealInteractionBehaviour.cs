using UnityEngine;

/// <summary>
/// 拍照按钮交互
/// </summary>
public class IdealInteractionBehaviour : MonoBehaviour {

	// Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// 拍照按钮点击
	/// </summary>
	public void OnTakePhoto()
	{
		IdealExtensions.CaptureScreen();
	}
  
}
