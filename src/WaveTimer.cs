/*
 * Drives enemy waves: the first wave comes after the inspector's starting time, later ones after
 * random intervals between _minTime and _maxTime. Tick holds for one frame per wave.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveTimer : MonoBehaviour
{
    [SerializeField]
    private float _currentTime = 60f;
    [SerializeField]
    private float _minTime;
    [SerializeField]
    private float _maxTime;

    private Image _img;
    private float _intervalTime;
    public bool Tick;

    void Start()
    {
        _img = GetComponent<Image>();
        _intervalTime = _currentTime;
    }


    void Update()
    {
        Tick = false;
        _currentTime -= Time.deltaTime;
        if (_currentTime < 0)
        {
            Tick = true;
            _intervalTime = Random.Range(_minTime, _maxTime);
            _currentTime = _intervalTime;
        }
        // The fill is the fraction left of the current interval, so it restarts full after each
        // wave.
        _img.fillAmount = _currentTime / _intervalTime;
    }

    public void TimerReset()
    {
        // Rescales the bar to the time left, so it reads full without moving the next wave.
        _intervalTime = _currentTime;
    }

}
