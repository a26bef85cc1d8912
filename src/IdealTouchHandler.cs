/*
 * The touch counterpart of the tap handler. Each ended touch records the picked object. A tapCount
 * of 1 fires OnSingleTouch and opens a 0.3-second window, a tapCount of 2 fires OnDoubleTouch and
 * closes it, and Update fires OnEffectiveSingleTouch when an open window lapses.
 */
using UnityEngine;

/// <summary>
/// 触摸事件处理基类：区分单次触摸、有效单次触摸和双次触摸
/// </summary>
public class IdealTouchHandler : MonoBehaviour
{
    /// <summary>
    /// 双次触摸的时间间隔
    /// </summary>
    private const float DOUBLE_TOUCH_TIME = 0.3f;
    /// <summary>
    /// 触摸到的物体，不属于本物体时为空
    /// </summary>
    protected GameObject mTouchedGameObject;
    private float mLastTouchTime;
    private bool mWaitingEffectiveTouch = false;

    void Update()
    {
        if (mWaitingEffectiveTouch && Time.time - mLastTouchTime > DOUBLE_TOUCH_TIME)
        {
            mWaitingEffectiveTouch = false;
            OnEffectiveSingleTouch();
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            // Only ended touches count, and a tap count other than 1 or 2 still sets the touched
            // object but fires no event.
            if (touch.phase != TouchPhase.Ended)
            {
                continue;
            }
            mTouchedGameObject = IdealTapHandler.PickGameObject(transform, touch.position);
            if (touch.tapCount == 1)
            {
                mLastTouchTime = Time.time;
                mWaitingEffectiveTouch = true;
                OnSingleTouch();
            }
            else if (touch.tapCount == 2)
            {
                mWaitingEffectiveTouch = false;
                OnDoubleTouch();
            }
        }
    }

    protected virtual void OnSingleTouch()
    {
    }

    protected virtual void OnEffectiveSingleTouch()
    {
    }

    protected virtual void OnDoubleTouch()
    {
    }
}
