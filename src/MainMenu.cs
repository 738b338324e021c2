/*
 * Persistent menu controller, reached through sharedInstance. Each frame, isInMenu decides the
 * layout. It is set from the loaded scene index. In the menu, the main menu shows with a free
 * cursor and PauseMenu is disabled. In a level, the main menu is hidden and PauseMenu is enabled.
 * Death shows the death menu and frees the cursor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public static MainMenu sharedInstance;

    public bool isInMenu = true;

    public GameObject mainMenu, pauseMenu, DeathMenu;

    public void Update()
    {
        if (isInMenu)
        {
            gameObject.GetComponent<PauseMenu>().enabled = false;
            pauseMenu.SetActive(false);
            mainMenu.SetActive(true);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            gameObject.GetComponent<PauseMenu>().enabled = true;
            mainMenu.SetActive(false);
        }
    }
    private void Start()
    {
        // This runs before the duplicate check, so a second copy is also marked persistent before
        // it is destroyed.
        DontDestroyOnLoad(this.gameObject);
        if (sharedInstance == null)
        {
            sharedInstance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        Cursor.visible = true;

    }
    public void Quit()
    {
        Application.Quit();
    }

    public void ChooseLevel(string level)
    {
        SceneManager.LoadScene(level);
    }

    /// <summary>
    /// Scene index 0 counts as the menu. Any other index counts as a level.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        if (level == 0)
        {
            isInMenu = true;
        }
        else
            isInMenu = false;
    }

    public void Death()
    {
        DeathMenu.SetActive(true);
        gameObject.GetComponent<PauseMenu>().enabled = false;
        pauseMenu.SetActive(false);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }
}
