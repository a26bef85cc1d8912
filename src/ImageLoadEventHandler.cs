using UnityEngine;
/// <summary>
/// 绘制图片纹理
/// </summary>
public class ImageLoadEventHandler : MonoBehaviour
{
    private ImageBoardBehaviour mImageBoardBehaviour;
    // Use this for initialization
    void Start()
    {
        // The photo is drawn once, at Start, so a texture assigned after that is not shown by this
        // handler.
        mImageBoardBehaviour = this.gameObject.GetComponent<ImageBoardBehaviour>();

        if (mImageBoardBehaviour != null)
        {
            mImageBoardBehaviour.DrawPhoto();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
