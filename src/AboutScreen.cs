using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AboutScreen : MonoBehaviour
{
    public void OnStartAR()
    {
        Debug.Log("Starttt");
        // Loaded by name, so this scene must be in the build settings.
        SceneManager.LoadScene("Vuforia-2-Loading");
    }

    private void Update()
    {
        // Key release, not press, so a held key starts once; else-if allows one action per frame.
        if (Input.GetKeyUp(KeyCode.Return))
        {   // user hits ENTER button
            OnStartAR();
        } else if (Input.GetKeyUp(KeyCode.JoystickButton0))
        {   // user hits the first joystick button
            OnStartAR();
        } else if (Input.GetKeyUp(KeyCode.Escape))
        {
            // user click esc button to quit the application
            Application.Quit();
        }
    }


}
