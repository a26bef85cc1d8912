/*
 * Tap handler for videos; its single-tap, double-tap and back overrides only call the base
 * handler.
 */
using UnityEngine;

public class VideoTapHandler : IdealTapHandler
{

    protected override void OnEffectiveSingleTap()
    {
        base.OnEffectiveSingleTap();

    }

    protected override void OnDoubleTap()
    {
        base.OnDoubleTap();

    }

    protected override void OnClickBack()
    {
        base.OnClickBack();

    }
}
