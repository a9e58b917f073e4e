/*
 * Runs a countdown with a coroutine. Time holds the round's total, ResetTimer copies it into
 * realTime, and StartTimer runs Timer. Timer subtracts frame time from realTime on each unpaused
 * frame and reports it through setTimeDelegate. When realTime falls below zero the loop ends and
 * gameOverDelegate fires once. The expected order is: set Time, call ResetTimer, then StartTimer.
 */
using System.Collections;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public delegate void SetTime(float time);
    public delegate void GameOver();
    public delegate void GetHint();

    [HideInInspector]
    private float time;

    private float realTime;
    private float hintTime;
    public bool isStop = false;

    public SetTime setTimeDelegate;
    public GameOver gameOverDelegate;
    public GetHint getHintDelegate;
    Coroutine timeCoroutine = null;
    
    public void StartTimer()
    {
        isStop = false;
        if (timeCoroutine != null)
        {
            // Stops any running countdown first; two Timer coroutines would each subtract
            // deltaTime, draining time twice as fast.
            StopCoroutine(timeCoroutine);
        }
        hintTime = GlobalManager.Instance.autoHintTime;
        timeCoroutine =StartCoroutine(Timer());
    }

    public void ResumeTimer()
    {
        isStop = false;
    }

    public void PauseTimer()
    {
        isStop = true;
    }

    public void ResetTimer()
    {
        realTime = Time;
    }

    public void StopTimer()
    {
        if (timeCoroutine == null)
        {
            return;
        }

        StopCoroutine(timeCoroutine);
        // Stopping here ends the coroutine without calling gameOverDelegate.
        timeCoroutine = null;
    }

    IEnumerator Timer()
    {
        // If realTime is already negative at start, the loop is skipped and game over fires at
        // once; exactly zero still enters the loop.
        while (realTime >= 0f)
        {
            // Pausing keeps the coroutine alive, waiting one frame per pass without changing
            // realTime.
            if (isStop)
            {
                yield return null;
            }
            else
            {
                realTime -= UnityEngine.Time.deltaTime;

                setTimeDelegate(realTime);
                yield return null;
            }
            
        }

        if (gameOverDelegate != null)
            gameOverDelegate();

        yield return null;
    }

    public void AddTime(int addTime)
    {
        realTime += addTime;
        // Raises both the remaining time and the total, so a later ResetTimer keeps the bonus.
        time += addTime;
    }

    public int GetRearTIme
    {
        get
        {
            // Example: 2.7 seconds left gives 2; -0.3 gives -1.
            return Mathf.FloorToInt(realTime);
        }
    }

    public float Time {
        get{
            return time;
        }
        set {
            time = value;
        }
    }

    public float RealTime
    {
        get
        {
            return realTime;
        }
    }

    public void SetHintTimer()
    {
        hintTime = GlobalManager.Instance.autoHintTime;
    }


}
