/*
 * At Start, finds the VideoPlaybackBehaviour under its object. InflateKeyframeTexture then
 * downloads an image and sets it as that player's keyframe texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoLoadEventHandler : MonoBehaviour
{
    private VideoPlaybackBehaviour mVideoPlaybackBehaviour;
    void Start()
    {

        mVideoPlaybackBehaviour = this.gameObject.GetComponentInChildren<VideoPlaybackBehaviour>();
    }

    void Update()
    {

    }
    public IEnumerator InflateKeyframeTexture(string texturePath)
    {
        WWW www = new WWW(texturePath);
        yield return www;
        // A failed download leaves the keyframe texture unchanged.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            mVideoPlaybackBehaviour.KeyframeTexture = www.texture;
        }
    }
}
