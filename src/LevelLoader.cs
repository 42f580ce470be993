using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Singleton that survives scene loads. A load fades the full-screen image to opaque, loads the
/// scene, then fades back to clear; fading stays set for the whole transition.
/// </summary>
public class LevelLoader : MonoBehaviour
{
    public static LevelLoader instance = null;

    [Tooltip("Full-screen image that covers the screen during a load")]
    public Image fadeImage;
    [Tooltip("Seconds each fade takes")]
    public float fadeTime = 0.5f;

    [HideInInspector] public bool fading;

    void Awake()
    {
        // A second loader, such as one from a reloaded scene, destroys itself.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadLevel(int buildIndex)
    {
        StartCoroutine(Fade(() => SceneManager.LoadScene(buildIndex)));
    }

    public void LoadLevel(string sceneName)
    {
        StartCoroutine(Fade(() => SceneManager.LoadScene(sceneName)));
    }

    IEnumerator Fade(System.Action load)
    {
        fading = true;
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            fadeImage.color = new Color(0f, 0f, 0f, t / fadeTime);
            yield return null;
        }
        fadeImage.color = new Color(0f, 0f, 0f, 1f);
        load();
        yield return null;
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            fadeImage.color = new Color(0f, 0f, 0f, 1f - t / fadeTime);
            yield return null;
        }
        fadeImage.color = new Color(0f, 0f, 0f, 0f);
        fading = false;
    }
}
