/*
 * Start-menu actions. StartGame, for the "PERSIST" mode only, fades out, loads the RandomPuzzle
 * scene, fades back in and calls GameManager.StartGame. QuitGame exits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartMenuUI : MonoBehaviour
{
    private Animator _fadeAnim;
    public GameObject DefaultSelected;
    public void StartGame(string mode)
    {
        // Any other mode string, including "ROLLING", does nothing.
        if(mode == "PERSIST")
        {
            _fadeAnim = GameManager.Instance.FadeCanvas.GetComponent<Animator>();
            GameManager.Instance.StartCoroutine(StartGameRoutine("RandomPuzzle"));
        }

    }

    private IEnumerator StartGameRoutine(string scene)
    {
        GameManager.Instance.CurrentState = GameState.Transitioning;
        _fadeAnim.Play("FadeOut");
        yield return new WaitForSeconds(1f);
        var op = SceneManager.LoadSceneAsync(scene);
        while (!op.isDone)
                yield return null;
        _fadeAnim.Play("FadeIn");
        yield return new WaitForSeconds(1f);
        // Called only after the scene load completes and the one-second wait after the fade-in,
        // while the state is still Transitioning.
        GameManager.Instance.StartGame();
        yield return null;
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
