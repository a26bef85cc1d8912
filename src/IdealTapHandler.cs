/*
 * A base behaviour that turns left-button releases into single, effective-single and double taps,
 * and Escape into a back event, for subclasses to override. Each release records the object under
 * the pointer. A first release fires OnSingleTap and opens a 0.3-second window, a second release
 * inside that window fires OnDoubleTap, and if the window lapses Update fires
 * OnEffectiveSingleTap.
 */
using UnityEngine;

/// <summary>
/// 点击事件处理基类：区分单击、有效单击（没有第二次点击）和双击
/// </summary>
public class IdealTapHandler : MonoBehaviour
{
    /// <summary>
    /// 双击的时间间隔
    /// </summary>
    private const float DOUBLE_TAP_TIME = 0.3f;
    /// <summary>
    /// 点中的物体，不属于本物体时为空
    /// </summary>
    protected GameObject mTapedGameObject;
    private float mLastTapTime;
    private bool mWaitingEffectiveTap = false;

    void Update()
    {
        //超过双击时间没有第二次点击，才是有效单击
        if (mWaitingEffectiveTap && Time.time - mLastTapTime > DOUBLE_TAP_TIME)
        {
            mWaitingEffectiveTap = false;
            OnEffectiveSingleTap();
        }
        if (Input.GetMouseButtonUp(0))
        {
            mTapedGameObject = PickGameObject(transform, Input.mousePosition);
            if (mWaitingEffectiveTap)
            {
                mWaitingEffectiveTap = false;
                OnDoubleTap();
            }
            else
            {
                mLastTapTime = Time.time;
                mWaitingEffectiveTap = true;
                OnSingleTap();
            }
        }
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickBack();
        }
    }

    /// <summary>
    /// 从屏幕点发出射线，返回点中的root或其子物体
    /// </summary>
    public static GameObject PickGameObject(Transform root, Vector3 screenPoint)
    {
        Camera camera = Camera.main;
        RaycastHit hit;
        // Returns null when there is no main camera, when the ray hits nothing, or when the hit is
        // neither root nor one of its descendants.
        if (camera != null && Physics.Raycast(camera.ScreenPointToRay(screenPoint), out hit) && hit.transform.IsChildOf(root))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    protected virtual void OnSingleTap()
    {
    }

    protected virtual void OnEffectiveSingleTap()
    {
    }

    protected virtual void OnDoubleTap()
    {
    }

    protected virtual void OnClickBack()
    {
    }
}
