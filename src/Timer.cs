using System;
using UnityEngine;
using UnityEngine.UI;

public enum State
{
    DEFAULT,
    PLAYING,
    WAITING
}

public class TimerElapsedEventArgs : EventArgs
{
    public State GameState;
}

/// <summary>
/// Counts down the time left, shows it as m:ss and raises TimerElapsed once when it reaches zero.
/// </summary>
public class Timer : MonoBehaviour
{
    [SerializeField] private Text _text;
    private float _timeLeft;
    private bool _isRunning;

    public TimerElapsedEventArgs TimerEventArgs = new TimerElapsedEventArgs();
    public event EventHandler<TimerElapsedEventArgs> TimerElapsed;

    /// <summary>
    /// Sets the time left without starting the count: 0.25 is 15 seconds.
    /// </summary>
    public void SetTimerMinutes(float minutes)
    {
        _timeLeft = minutes * 60;
        Display();
    }

    /// <summary>
    /// Pauses a running count, or starts it while time is left.
    /// </summary>
    public void StartStop()
    {
        _isRunning = !_isRunning && _timeLeft > 0;
    }

    void Update()
    {
        if (!_isRunning)
            return;

        _timeLeft = Mathf.Max(_timeLeft - Time.deltaTime, 0);
        Display();
        if (_timeLeft <= 0)
        {
            // Stopped before the event, so a handler may start the timer again.
            _isRunning = false;
            TimerElapsed?.Invoke(this, TimerEventArgs);
        }
    }

    private void Display()
    {
        int seconds = Mathf.CeilToInt(_timeLeft);
        _text.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
    }
}
