/*
 * Pause overlay built on the inherited mainMenu and confirmQuit panels. The Pause button toggles
 * the panel and sets Time.timeScale to 0 or 1, and changing scene sets it back to 1 before
 * LevelLoader takes over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenuBehaviour : MainMenuBehaviour {

    void Awake()
    {
        mainMenu.SetActive(false);
    }

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetButtonDown("Pause")
            && !LevelLoader.instance.fading)
        {
            TogglePauseMenu();
        }
    }

    void TogglePauseMenu()
    {
        //if main menu is off
        if (!mainMenu.activeInHierarchy)
        {
            Time.timeScale = 0;
            mainMenu.SetActive(true);
            confirmQuit.SetActive(false);
        }
        
        else
        {
            Time.timeScale = 1;
            mainMenu.SetActive(false);
        }
    }

    public override void ConfirmQuit()
    {
        Time.timeScale = 0;
        mainMenu.SetActive(false);
        confirmQuit.SetActive(true);
    }

    public void Resume()
    {
        mainMenu.SetActive(false);
        Time.timeScale = 1;
    }

    public void ReturnToPause()
    {
        // Time stays at 0, as ConfirmQuit set it, so the game is still paused.
        confirmQuit.SetActive(false);
        mainMenu.SetActive(true);
    }

    public override void ChangeScene(string sceneName)
    {
        confirmQuit.SetActive(false);
        // Time.timeScale is global and persists across scene loads, so without this reset the next
        // scene would start frozen.
        Time.timeScale = 1f;
        LevelLoader.instance.LoadLevel(sceneName);
    }
}
