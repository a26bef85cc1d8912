/*
 * Calls a method on the host's Android activity. It reads the static field named by
 * UNITY_ACTIVITY_NAME from the given Java class and calls the method with one string, then
 * disposes the class handle.
 */
using UnityEngine;

/// <summary>
/// 向宿主端（Android）发送消息
/// </summary>
public class IdealMessageSender : Singleton<IdealMessageSender>
{
    /// <summary>
    /// 调用宿主Activity的方法
    /// </summary>
    /// <param name="className">Java类名</param>
    /// <param name="methodName">方法名</param>
    /// <param name="message">参数</param>
    public void CallActivity(string className, string methodName, string message)
    {
        using (AndroidJavaClass javaClass = new AndroidJavaClass(className))
        {
            AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>(IdealRepository.UNITY_ACTIVITY_NAME);
            activity.Call(methodName, message);
        }
    }
}
