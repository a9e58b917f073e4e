/*
 * Drives one tutorial speech bubble: the label shows localized text, a click on the bubble calls
 * the stored nextStep delegate, and the character sprite can sit on either side. SpeachManager
 * sets the delegate and text when it shows a bubble.
 */
using UnityEngine;

public class Speach : MonoBehaviour
{
  public UILabel speachLabel;
  public UIEventListener eventListener;
  public UIEventListener backEventListener;

  public UILabel touchLabel;
  //NextStep;
  public NextStepDeleage nextStep;

  public GameObject CharObj;
  public UISprite charSpr;

  //Speach step Confirm
  public void SetDelegate(NextStepDeleage nextStepDelegate)
  {
    nextStep = nextStepDelegate;
  }

  void Awake()
  {
    // Wired in Awake, so a click before SetDelegate reaches OnClickSpeach with a null delegate and
    // does nothing.
    eventListener.onClick = OnClickSpeach;
  }
  public void OnClickSpeach(GameObject go)
  {
    if(nextStep != null)
      nextStep();
  }
  public void OnEnableSpeach(bool isEnable)
  {
    gameObject.SetActive(isEnable);
  }
  public void SetLabel(string str)
  {
    speachLabel.text = Localization.Get(str, true);
  }
  public void SetTouchEnable(bool isEnable)
  {
    touchLabel.enabled = isEnable;
  }
  public void SetCharPosition(bool isRight)
  {
    if (isRight)
    {
      // The right side mirrors the left x position and flips the sprite so the character faces the
      // other way.
      CharObj.transform.localPosition = new Vector3(235f, 385f, 0f);
      charSpr.flip = UIBasicSprite.Flip.Horizontally;
    }
    else
    {
      CharObj.transform.localPosition = new Vector3(-235f, 385f, 0f);
      charSpr.flip = UIBasicSprite.Flip.Nothing;
    }
  }
}
