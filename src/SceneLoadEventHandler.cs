/*
 * Component whose Start and Update hooks have no effect.
 */
using UnityEngine;

public class SceneLoadEventHandler : MonoBehaviour
{


    private void Start()
    {
    }

    void Update()
    {

    }

}
