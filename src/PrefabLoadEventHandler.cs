/*
 * Rotates its object while a single finger drags across the screen. It also holds helpers for
 * two-point distance, scale ratio and angle wrapping.
 */
using UnityEngine;

public class PrefabLoadEventHandler : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only single-finger input rotates the object; any other touch count is ignored.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            // Each moved frame turns the object a fixed 5 degrees about its own position. The drag
            // sets only the axis, not the angle. A drag of (10, 0) gives v = (10, 0, 0) and axis =
            // v × down = (0, 0, -10).
            if (touch.phase == TouchPhase.Moved)
            {
                //获得手指移动位置，x轴方向为水平旋转角度
                Vector2 rotateVector = touch.deltaPosition;

                //获得旋转轴
                Vector3 v = new Vector3(rotateVector.x, 0, rotateVector.y);

                //获得旋转轴（水平方向）
                Vector3 axis = Vector3.Cross(v, Vector3.down);

                //让模型围绕旋转轴旋转
                gameObject.transform.RotateAround(gameObject.transform.position, axis, 5);
            }
        }
    }

    /// <summary>
    /// Euclidean distance; for example, (0, 0) and (3, 4) give 5.
    /// </summary>
    float GetTwoTouchPointDistance(Vector2 point1, Vector2 point2)
    {
        float x1 = point1.x;

        float y1 = point1.y;

        float x2 = point2.x;

        float y2 = point2.y;

        return Mathf.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
    }

    void ScaleObject(Transform transform, float scale)
    {
        if (transform != null)
        {
            // A factor of exactly 1 leaves the scale alone, and a null transform is ignored.
            if (scale != 1)
            {
                transform.localScale *= scale;
            }
        }
    }

    float GetScaleLevel(float newDistance, float oldDistance)
    {
        // Ratio of new to old distance, with 1 when either distance is zero. For example, 150 over
        // 100 gives 1.5.
        if (newDistance != 0 && oldDistance != 0)
        {
            return newDistance / oldDistance;
        }
        return 1;
    }
    /// <summary>
    /// 得到当前的图片的缩放比大小
    /// </summary>
    /// <param name="oP1"></param>
    /// <param name="oP2"></param>
    /// <param name="nP1"></param>
    /// <param name="nP2"></param>
    /// <returns></returns>
    float GetScale(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)

    {
        float tempA = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float tempB = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        // With coincident old points tempA is 0. Float division then gives infinity, or NaN if the
        // new points also coincide.
        return tempB / tempA;
    }
    /// <summary>
    /// 限制旋转角度
    /// </summary>
    /// <param name="angle"></param>
    /// <returns></returns>
    float ClampRotateDegree(float angle)
    {
        // Wraps by at most one turn: 400 becomes 40 and -450 becomes -90, while 800 only reaches
        // 440.
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;

        }
        return angle;
    }
}
