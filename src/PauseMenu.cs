/*
 * Toggles the pause menu with Escape. While it is open, time is frozen at timeScale 0 and the
 * cursor is free. Closing it, or calling resume from the UI, restores timeScale 1 and locks the
 * cursor. MainMenu enables or disables this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenu, OptionsMenu;

    private void Awake()
    {
        // Resets timeScale on load, so a scene entered while paused does not stay frozen.
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {


            // Flips the panel first, then branches on its new state. The options panel closes
            // either way.
            pauseMenu.SetActive(!pauseMenu.activeInHierarchy);

            if (pauseMenu.activeInHierarchy)
            {
                OptionsMenu.SetActive(false);
                Cursor.visible = true;
                Time.timeScale = 0;
                Cursor.lockState = CursorLockMode.None;



            }
            else
            {
                OptionsMenu.SetActive(false);
                Cursor.visible = false;
                Time.timeScale = 1;
                Cursor.lockState = CursorLockMode.Locked;
            }
        }
    }

    public void resume()
    {
        Time.timeScale = 1;

        pauseMenu.SetActive(false);
        OptionsMenu.SetActive(false);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void backToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    public void quit()
    {
        Application.Quit();
    }
}
