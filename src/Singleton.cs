/*
 * Gives each MonoBehaviour type T one shared instance. The first read of Instance looks for an
 * existing T in the scene. If none is found, it creates a GameObject named "(singleton)" plus the
 * type name, adds T to it and keeps it across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T mInstance;
    private static object mLock = new object();
    private static bool mApplicationIsQuit = false;

    public static T Instance
    {
        get
        {
            if (mApplicationIsQuit)
            {
                return null;
            }

            lock (mLock)
            {
                if (null == mInstance)
                {
                    mInstance = (T)FindObjectOfType(typeof(T));

                    // When the scene holds more than one T, the first one found is returned and
                    // nothing is created; later reads reuse it.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return mInstance;
                    }

                    if (null == mInstance)
                    {
                        GameObject go = new GameObject();
                        mInstance = go.AddComponent<T>();
                        go.name = "(singleton)" + typeof(T);

                        DontDestroyOnLoad(go);
                    }
                }

                return mInstance;
            }
        }
    }

    public void OnDestroy()
    {
        // The flag is static per T, so after any instance of T is destroyed, including on scene
        // unload or quit, Instance returns null for the rest of the run.
        mApplicationIsQuit = true;
    }
}
