using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Transits to another scene after completing the current scene's function
/// </summary>
public class SplashScreenTransition : MonoBehaviour
{
    /// <summary>
    /// Input the next scene to load
    /// </summary>
    [SerializeField, Tooltip("Input the next scene to load")]
    private string nextScene;

    /// <summary>
    /// A text telling the player that he can skip to the next scene
    /// </summary>
    [SerializeField, Tooltip("A text telling the player that he can skip to the next scene")]
    private GameObject skipText;

    /// <summary>
    /// Defines when a scene becomes skippable
    /// </summary>
    private bool canSkip;

    /// <summary>
    /// Local timer to count the waiting time 
    /// </summary>
    private float timer;

    /// <summary>
    /// How long the scene will take before it transits to a new scene
    /// </summary>
    [SerializeField, Tooltip("How long the scene will take before it transits to a new scene")]
    private float transitingTime = 3.0f;

    /// <summary>
    /// How long the scene will appear before it can be skipped
    /// </summary>
    [SerializeField, Tooltip("How long the scene will appear before it can be skipped")]
    private float skipTime = 1.0f;

    #region Methods

    /// <summary>
    /// Transits to another scene after a few seconds
    /// </summary>
    private void Start()
    {
        StartCoroutine(Countdown());
    }

    /// <summary>
    /// Skips to another scene if possible
    /// </summary>
    private void Update()
    {
        if (canSkip)
        {
            if (Input.GetKeyDown(KeyCode.Space))
                LoadScene();
        }
    }

    /// <summary>
    /// Waits for a few seconds to skip the scene
    /// </summary>
    private IEnumerator Countdown()
    {
        yield return new WaitForSeconds(skipTime);
        // Skipping is enabled only when a hint object is assigned, so without skipText the space
        // bar never skips and the scene always waits the full time.
        if (skipText)
        {
            skipText.SetActive(true);
            canSkip = true;
        }

        // Waits only the remainder so the load happens transitingTime after Start, e.g. 1 s + (3 -
        // 1) s = 3 s in total.
        yield return new WaitForSeconds(transitingTime - skipTime);
        LoadScene();
    }

    /// <summary>
    /// Loads the next scene
    /// </summary>
    public void LoadScene()
    {
        // nextScene must name a scene included in the build for the load to succeed.
        SceneManager.LoadScene(nextScene);
    }

    #endregion
}
