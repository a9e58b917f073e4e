/*
 * Star-count result banner. Showing it activates the object and plays its tween with a word chosen
 * from the count. After the tween's duration plus addTime, it hides itself and either calls the
 * result delegate or opens the preview popup. A click on its child listener skips the wait and
 * makes the same choice using the stored count.
 */
using UnityEngine;
using System.Collections;

public class ResultEffect : MonoBehaviour
{
    public AfterResultEffect result;
    public UILabel label;

    private UIEventListener eventListener;

    private Coroutine currCoroutine;
    private UITweener tween;

    private int StarCount = 0;

    public float addTime = 2.5f;

    private void Awake()
    {
        InitResultEffect();
        StarCount = 0;
    }

    public void InitResultEffect()
    {
        // The listener and tween are the first found on this object or its children, and must
        // exist when Awake runs.
        eventListener = GetComponentInChildren<UIEventListener>();
        tween = GetComponentInChildren<UITweener>();
        eventListener.onClick = OnClickSkip;
    }

    public void EnableResultEffect(bool isEnable)
    {
        gameObject.SetActive(isEnable);
    }

    public void ShowResultEffect(int count)
    {
        EnableResultEffect(true);
        currCoroutine = StartCoroutine(StartEffect(count));
    }

    IEnumerator StartEffect(int count)
    {        
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CLEAR);
        Singleton<SoundManager>.Instance.PlayEffectSound(EFFECT_SOUND_TYPE.CLEAR2);
        // Only counts 1 to 3 set the text. Any other count leaves the label as it was.
        switch (count)
        {
            case 1:
                label.text = "NICE!";
                break;
            case 2:
                label.text = "GREAT!";
                break;
            case 3:
                label.text = "EXCELLENT!";
                break;
        }
        tween.ResetToBeginning();
        tween.PlayForward();        
        // The coroutine reaches this line before its first yield, so StarCount is already set when
        // a skip click can arrive.
        StarCount = count;
        // For example, a tween duration of 0.5 with the default addTime of 2.5 keeps the banner up
        // for 3 seconds.
        yield return new WaitForSeconds(tween.duration + addTime);
        EnableResultEffect(false);

        if (Singleton<GlobalManager>.Instance.CheckShare())
        {

            result();
        }
        else
        {
            // The preview popup opens only when CheckShare returns false, the count is at least 3
            // and the difficulty is nonzero. Otherwise result runs.
            if (count >= 3 && Singleton<GlobalManager>.Instance.SelectDifficult != 0)
            {
                //광고 받을 수 있는 팝업 출력
                PreviewGifPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON);
            }
            else
            {
                result();
            }
        }
    }
    public void OnClickSkip(GameObject go)
    {
        // Stops the pending wait, so the coroutine's own choice cannot run a second time after
        // this one.
        StopCoroutine(currCoroutine);
        EnableResultEffect(false);
        if (Singleton<GlobalManager>.Instance.CheckShare())
        {
            result();
        }
        else
        {
            if(StarCount >= 3 && Singleton<GlobalManager>.Instance.SelectDifficult != 0)
            {
                //광고 받을 수 있는 팝업 출력
                PreviewGifPopup.instance.ShowPopup(POPUP_BUTTON_TYPE.TWOBUTTON);
            }
            else
            {
                result();
            }
        }

    }
}
