using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// <para>Script that is attached to the main menu controller.</para>
/// </summary>

public class MainMenuBehaviour : MonoBehaviour
{
    [Tooltip("The Main Menu")]
    public GameObject mainMenu;

    [Tooltip("Confirmation menu to quit")]
    public GameObject confirmQuit;

    ButtonSelector mainMenuBS;
    ButtonSelector confirmQuitBS;

    private void Start()
    {
        // Resets a pause left over from a level, since the menu may load with timeScale at 0.
        Time.timeScale = 1;

        // The panels' ButtonSelectors are fetched once the panels are assigned.
        if (mainMenu != null && confirmQuit != null)
        {
            mainMenuBS = mainMenu.GetComponent<ButtonSelector>();
            confirmQuitBS = confirmQuit.GetComponent<ButtonSelector>();
        }
    }

    /// <summary>
    /// <para>Change scene based on the available option.</para>
    /// </summary>
    /// <param name="sceneName">Parameter: name of the scene to load.</param>
    public virtual void ChangeScene(string sceneName)
    {
        if (LevelLoader.instance.fading) return;
        
        LevelLoader.instance.LoadLevel(sceneName);
    }

    /// <summary>
    /// <para>Change the panel to the quit confirmation screen.</para>
    /// </summary>
    public virtual void ConfirmQuit()
    {
        mainMenu.SetActive(false);
        confirmQuit.SetActive(true);
        mainMenuBS.enabled = false;
        confirmQuitBS.enabled = true;
    }

    /// <summary>
    /// <para>Close the quit confirmation screen box and show the main menu.</para>
    /// </summary>
    public void ReturnToMainMenu()
    {
        mainMenu.SetActive(true);
        confirmQuit.SetActive(false);
        mainMenuBS.enabled = true;
        confirmQuitBS.enabled = false;
    }

    /// <summary>
    /// <para>Close the quit confirmation screen box.</para>
    /// </summary>
    public void CloseConfirmQuit()
    {
        confirmQuit.SetActive(false);
    }

    /// <summary>
    /// <para>Quits the game.</para>
    /// </summary>
    public void QuitGame()
    {
        Application.Quit();
    }

    public void LoadGame()
    {
        if (LevelLoader.instance.fading) return;

        LevelLoader.instance.LoadLevel("LevelT1");
    }
}
