/*
 * Level-select screen. It reads the highest completed level index from PlayerPrefs and unlocks
 * buttons up to and including it. It shows one world panel at a time and hides the previous and
 * next buttons at the ends.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class StageSelect : MonoBehaviour
{
    [Tooltip("The text indicating which world the player is at")]
    public Text worldText;
    [Tooltip("Buttons leading to the different levels")]
    public List<Button> allButtons = new List<Button>();

    [Tooltip("The button leading to the previous world panel")]
    public GameObject prevButton;
    [Tooltip("The button leading to the next world panel")]
    public GameObject nextButton;

    /// <summary>
    /// Added to the zero-based worldNo for display, so worldNo 0 shows "World 1".
    /// </summary>
    private int worldBuffer = 1;
    private int lvlNo;
    private int completedLvlNo;
    private int worldNo;

    [Tooltip("List of levels")]
    public List<GameObject> worldPanels = new List<GameObject>();
	
	void Awake () {
		if (PlayerPrefs.HasKey("LevelCompleted"))
        {
            completedLvlNo = PlayerPrefs.GetInt("LevelCompleted");
        }
        else
        {
            // On first run 0 is stored so the key exists, which leaves only the first button
            // unlocked.
            completedLvlNo = 0;
            PlayerPrefs.SetInt("LevelCompleted", completedLvlNo);
        }
	}

    void Start()
    {
        for (int i = 0; i < allButtons.Count; i++)
        {         
            // The check is inclusive, so with completedLvlNo 2, buttons 0, 1 and 2 are enabled and
            // button 3 onward is disabled.
            if (i <= completedLvlNo)
            {
                allButtons[i].interactable = true;
            }

            else
            {
                allButtons[i].interactable = false;
            }            
        }

        SetWorld();
    }

    /// <summary>
    /// The button's level number is passed unchanged to LevelLoader.
    /// </summary>
    public void EnterStage(int lvl)
    {
        LevelLoader.instance.LoadLevel(lvl);
    }

    public void NextWorld()
    {
        // There is no bounds check here; SetWorld keeps worldNo in range by hiding nextButton on
        // the last panel and prevButton on the first.
        worldNo++;
        SetWorld();
    }

    public void PreviousWorld()
    {
        worldNo--;
        SetWorld();
    }

    private void SetWorld()
    {
        worldText.text = "World " + (worldNo + worldBuffer);

        for (int i = 0; i < worldPanels.Count; i++)
        {
            // Only the panel at index worldNo is active, and every other panel is hidden.
            if(i == worldNo)
            {
                worldPanels[i].SetActive(true);
            }

            else
            {
                worldPanels[i].SetActive(false);
            }
        }

        if (worldNo == 0)
        {
            prevButton.SetActive(false);
        }

        else
        {
            prevButton.SetActive(true);
        }

        if (worldNo == worldPanels.Count - 1)
        {
            nextButton.SetActive(false);
        }

        else
        {
            nextButton.SetActive(true);
        }
    }
}
