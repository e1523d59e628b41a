/*
 * Menu button handlers that load the game or main menu scene, show the how-to-play or credits
 * panel, quit, or reload the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{
    public GameObject howToPlay;
    public GameObject credits;

    public void PlayButton()
    {
        SceneManager.LoadScene("GameScene");
    }
    public void HowToPlay()
    {
        howToPlay.SetActive(true);
    }

    public void Credits()
    {
        credits.SetActive(true);
    }

    public void Back()
    {
        // Reloading by build index restores every object in the scene to its saved state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void QuitinGameScene()
    {
        Application.Quit();
    }

    public void Home()
    {
        SceneManager.LoadScene("MainMenuScene");
    }
}
