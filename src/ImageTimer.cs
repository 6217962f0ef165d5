/*
 * Counts down MaxTimeRound seconds, sets Tick for one frame on each expiry and restarts, and shows
 * the remaining fraction as the image fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageTimer : MonoBehaviour
{
    public float MaxTimeRound;
    public bool Tick;

    private Image _img;
    private float _currentTime;

    void Start()
    {
        _img = GetComponent<Image>();
        _currentTime = MaxTimeRound;
    }


    void Update()
    {
        Tick = false;
        _currentTime -= Time.deltaTime;
        if (_currentTime < 0)
        {
            _currentTime = MaxTimeRound;
            Tick = true;
        }
        _img.fillAmount = _currentTime / MaxTimeRound;
    }

    public void TimerReset()
    {
        // Restarts a full interval.
        _currentTime = MaxTimeRound;
    }
}
