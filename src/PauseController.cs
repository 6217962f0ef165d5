/*
 * Freezes or resumes game time together with the background sound. The game starts frozen, because
 * Start toggles once.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
    public AudioSource Sound;
    private bool _paused;

    void Start()
    {
        PausedGame();
    }
    public void PausedGame()
    {
        if (_paused)
        {
            Time.timeScale = 1;
            Sound.Play();
        }
        else
        {
            Time.timeScale = 0;
            Sound.Pause();
        }
        // Flipping the flag after acting makes each call reverse the previous one.
        _paused = !_paused;
    }
}
