/*
 * Acts as the level exit. It records progress in PlayerPrefs, plays the end sound and loads the
 * scene at the next build index, either when GoToNextLevel is called or when the Skip button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndBoxScript : MonoBehaviour
{
    private int sceneBuffer = 6;

    public void GoToNextLevel()
    {
        int currScene = SceneManager.GetActiveScene().buildIndex;
        if (PlayerPrefs.HasKey("LevelCompleted"))
        {
            // Progress only rises, and it is written only if the key already exists: at build
            // index 10 the stored value becomes 4 when it was below 4.
            if(currScene - sceneBuffer > PlayerPrefs.GetInt("LevelCompleted"))
            {
                PlayerPrefs.SetInt("LevelCompleted", currScene - sceneBuffer);
            }
        }
        
        AudioManager.instance.PlayEndLevel();
        LevelLoader.instance.LoadLevel(currScene + 1);
    }

    void Start()
    {
        this.gameObject.tag = "End";
        PfxManager.instance.PlayPfx(1, transform.position, true);
    }

    void Update()
    {
        // Ignored while LevelLoader reports a fade in progress.
        if (Input.GetButtonDown("Skip") && !LevelLoader.instance.fading)
        {
            GoToNextLevel();
        }
    }
}
