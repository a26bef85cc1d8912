/*
 * Holds one AR content entry from the host's info file and fits its exhibit to the target's usable
 * area. CalculateVideoTransform scales the exhibit to the largest rectangle of the given aspect
 * ratio that fits inside w by h. When isFinal is true it also saves that placement, which
 * SetFinalTransform later restores with the rotation reset.
 */
using System;
using UnityEngine;

/// <summary>
/// 一条AR内容数据，由宿主端的AR信息文件读入
/// </summary>
[Serializable]
public class ARData
{
    public enum DataType
    {
        VIDEO,
        AUDIO,
        PREFAB,
        IMAGE
    }

    public enum VideoPosition
    {
        CENTER
    }

    /// <summary>
    /// 内容类型
    /// </summary>
    public DataType Type;
    /// <summary>
    /// 内容的网络地址
    /// </summary>
    public string Path;
    /// <summary>
    /// 资源包中的资源名
    /// </summary>
    public string Name;
    /// <summary>
    /// 识别图上可用区域的宽和高
    /// </summary>
    public float W;
    public float H;
    /// <summary>
    /// 展示物体
    /// </summary>
    [NonSerialized]
    public GameObject Exhibit;

    /// <summary>
    /// These defaults mean that SetFinalTransform, called before any final calculation, puts the
    /// exhibit at the origin with unit scale.
    /// </summary>
    private Vector3 mFinalPosition = Vector3.zero;
    private Vector3 mFinalScale = Vector3.one;

    /// <summary>
    /// 按宽高比在w x h区域内放下画板
    /// </summary>
    public void CalculateVideoTransform(float ratio, float w, float h, VideoPosition position, bool isFinal)
    {
        float width = w;
        float height = h;
        // For example, with ratio 1.78, w 2 and h 2, 1.78 is at least 1, so width stays 2 and
        // height becomes 2 / 1.78, about 1.12.
        if (ratio >= w / h)
        {
            //宽度铺满
            height = w / ratio;
        }
        else
        {
            //高度铺满
            width = h * ratio;
        }
        // Height goes on z and y stays 1, so the board lies flat in the x–z plane. Exhibit must
        // already be set.
        Exhibit.transform.localScale = new Vector3(width, 1, height);
        if (position == VideoPosition.CENTER)
        {
            Exhibit.transform.localPosition = Vector3.zero;
        }
        if (isFinal)
        {
            mFinalPosition = Exhibit.transform.localPosition;
            mFinalScale = Exhibit.transform.localScale;
        }
    }

    /// <summary>
    /// 恢复到最终状态
    /// </summary>
    public void SetFinalTransform()
    {
        Exhibit.transform.localPosition = mFinalPosition;
        Exhibit.transform.localRotation = Quaternion.identity;
        Exhibit.transform.localScale = mFinalScale;
    }
}
