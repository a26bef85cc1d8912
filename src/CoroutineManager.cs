/*
 * Starts coroutines on the singleton instance so that code outside a MonoBehaviour can run them.
 * The overload that takes a callback wraps the task so the callback runs once the task's
 * enumerator has finished.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 协程管理：让非MonoBehaviour也能启动协程
/// </summary>
public class CoroutineManager : Singleton<CoroutineManager>
{
    public static Coroutine StartCoroutineTask(IEnumerator task)
    {
        return Instance.StartCoroutine(task);
    }

    /// <summary>
    /// 任务结束后调用callback
    /// </summary>
    public static Coroutine StartCoroutineTask(IEnumerator task, Action callback)
    {
        return Instance.StartCoroutine(RunTask(task, callback));
    }

    private static IEnumerator RunTask(IEnumerator task, Action callback)
    {
        yield return task;
        callback();
    }
}
