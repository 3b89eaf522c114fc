/*
 * Menu button handlers: load a scene by build index, quit the application, or toggle the help
 * panel's active state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuButtons : MonoBehaviour
{
    public GameObject helpPanel;
    public void LoadLevel(int index)
    {
        SceneManager.LoadScene(index);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void Help()
    {
        if (helpPanel.activeSelf)
        {
            helpPanel.SetActive(false);
        }
        else if (!helpPanel.activeSelf)
        {
            helpPanel.SetActive(true);
        }
    }
}
