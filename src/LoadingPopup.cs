/*
 * Shows a loading panel and hides it automatically after a five-second timeout, then runs an
 * optional callback once. StartLoadingTimer activates the object and starts the checkTimer
 * coroutine, which counts frame time until the limit. EndLoading hides the panel early and stops
 * the coroutine, so the callback does not run in that case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPopup : Singleton<LoadingPopup>
{
	/// <summary>
	/// Timeout in seconds, compared against time summed from Time.deltaTime in checkTimer.
	/// </summary>
	float timer = 5f;

	bool isEnd = true;

    ADCopletedDelegate action;

    protected override void Awake()
    {
        base.Awake();
        GameObject loadingPanel = (GameObject)Instantiate(Resources.Load("LoadingPanel"));
        loadingPanel.transform.parent = transform;
    }
    public void EnablePopup(bool isEnable)
    {
        this.gameObject.SetActive(isEnable);
    }

    public void StartLoadingTimer(ADCopletedDelegate del = null)
    {
        EnablePopup(true);

        isEnd = false;
        // Stops any earlier timer so a second call restarts the count from zero.
        StopAllCoroutines();
        StartCoroutine(checkTimer());

        action = del;
    }

    public void EndLoading()
    {
        EnablePopup(false);
        StopAllCoroutines();
    }

    public void StopLoading()
    {
        StopAllCoroutines();
    }

    IEnumerator checkTimer()
    {
        float nowTime = 0f;
        while (!isEnd)
        {
            nowTime += Time.deltaTime;

            if (nowTime > timer)
            {
                isEnd = true;
                EnablePopup(false);

                if(action != null)
                {
                    action.Invoke();
                    // Cleared after use so the callback runs at most once per start.
                    action = null;
                }
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
