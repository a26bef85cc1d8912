/*
 * A coroutine that waits the given number of seconds and then ends.
 */
using System.Collections;
using UnityEngine;

public static class WWWUtils
{
    /// <summary>
    /// 延迟seconds秒
    /// </summary>
    public static IEnumerator LazyLoad(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
}
