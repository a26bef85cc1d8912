/*
 * Tap handler for image boards. It keeps the object's ImageBoardBehaviour and defers double taps
 * to the base handler.
 */
using UnityEngine;
using Vuforia;
using Application = UnityEngine.Application;

public class ImageBoardTapHandler : IdealTapHandler
{
    private ImageBoardBehaviour mImageBoardBehaviour;
    void Start()
    {
        //获取图片板渲染器

        mImageBoardBehaviour = this.gameObject.GetComponent<ImageBoardBehaviour>();
    }

    protected override void OnDoubleTap()
    {
        base.OnDoubleTap();
    }
}
