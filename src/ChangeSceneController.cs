/*
 * Reloads the active scene by name whenever the Jump axis reads negative.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneController : MonoBehaviour
{
    void Update()
    {
        if (Input.GetAxis("Jump") < 0)
        {
            RestartLevel();
        }
    }

    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
