/*
 * Waits a set delay after the component starts, then loads the scene that follows the active one
 * in the build order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class AsyncSceneLoader : MonoBehaviour
{

    public float loadingDelay = 5.0f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadNextSceneAfter(loadingDelay));
    }

    private IEnumerator LoadNextSceneAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // The next scene is the active build index plus one, so from build index 2 this loads
        // index 3.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
