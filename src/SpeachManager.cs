/*
 * Shows one tutorial speech bubble at a time for a given TUTORIAL_STEP. speachs is indexed by the
 * integer value of SPEACH_POSITION, so its order must match that enum. Each step picks top or
 * bottom and a localization key built from the step name, e.g. STEP_3 gives "TUTORIAL_STEP_3".
 */
using UnityEngine;

public class SpeachManager : MonoBehaviour
{
  public Speach[] speachs;

  public void AllSpeachClose()
  {
    for (int i = 0; i < speachs.Length; i++)
    {
      speachs[i].OnEnableSpeach(false);
    }
  }
  /// <summary>
  /// Steps the speach. tutoral 에서만 사용하고 있음//튜토리얼 stap 별 엄청 다른 만큼 스탭별로 계속 세팅해 줘야함
  /// </summary>
  /// <param name="step">Step.</param>
  public void StepSpeach(TUTORIAL_STEP step, NextStepDeleage nextStep = null)
  {
    // Steps 3, 8, 13 and 18 hide the touch label; any step without a case leaves the bubbles as
    // they are.
    switch(step)
    {
      case TUTORIAL_STEP.STEP_1:
      case TUTORIAL_STEP.STEP_2:
      SetSpeach(SPEACH_POSITION.BOTTOM, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
      break;
      
      case TUTORIAL_STEP.STEP_3:
      SetSpeach(SPEACH_POSITION.TOP, string.Format("TUTORIAL_{0}", step.ToString()), nextStep, false);
      break;

      case TUTORIAL_STEP.STEP_4:
      case TUTORIAL_STEP.STEP_5:
      case TUTORIAL_STEP.STEP_6:
      case TUTORIAL_STEP.STEP_7:
        SetSpeach(SPEACH_POSITION.BOTTOM, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
        break;

      case TUTORIAL_STEP.STEP_8:
        SetSpeach(SPEACH_POSITION.TOP, string.Format("TUTORIAL_{0}", step.ToString()), nextStep, false);
        break;


      case TUTORIAL_STEP.STEP_9:
      case TUTORIAL_STEP.STEP_10:
      case TUTORIAL_STEP.STEP_11:
      case TUTORIAL_STEP.STEP_12:
        SetSpeach(SPEACH_POSITION.BOTTOM, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
        break;

      case TUTORIAL_STEP.STEP_13:
        SetSpeach(SPEACH_POSITION.TOP, string.Format("TUTORIAL_{0}", step.ToString()), nextStep, false);
        break;


      case TUTORIAL_STEP.STEP_14:
      case TUTORIAL_STEP.STEP_15:
      case TUTORIAL_STEP.STEP_16:
        SetSpeach(SPEACH_POSITION.BOTTOM, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
        break;

      case TUTORIAL_STEP.STEP_17:
        SetSpeach(SPEACH_POSITION.TOP, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
        break;

      case TUTORIAL_STEP.STEP_18:
        SetSpeach(SPEACH_POSITION.TOP, string.Format("TUTORIAL_{0}", step.ToString()), nextStep, false);
        break;

      case TUTORIAL_STEP.STEP_19:
      case TUTORIAL_STEP.STEP_20:
        SetSpeach(SPEACH_POSITION.TOP, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
        break;

      case TUTORIAL_STEP.STEP_21:
        // Only steps 21 onward move the bottom bubble's character, and the side stays until
        // another call changes it: right for STEP_21, left for STEP_22 through END.
        SetCharPosition(SPEACH_POSITION.BOTTOM, true);
        SetSpeach(SPEACH_POSITION.BOTTOM, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
        break;

      case TUTORIAL_STEP.STEP_22:
      case TUTORIAL_STEP.STEP_23:
      case TUTORIAL_STEP.STEP_24:
      case TUTORIAL_STEP.END:
        SetCharPosition(SPEACH_POSITION.BOTTOM, false);
        SetSpeach(SPEACH_POSITION.BOTTOM, string.Format("TUTORIAL_{0}", step.ToString()), nextStep);
        break;
    }
  }

  void SetSpeach(SPEACH_POSITION position, string str, NextStepDeleage nextStep, bool isTouchEnable = true)
  {
    // Closing all bubbles first leaves only the chosen one active.
    AllSpeachClose();

    speachs[(int)position].SetDelegate(nextStep);
    speachs[(int)position].OnEnableSpeach(true);

    speachs[(int)position].SetLabel(str);
    speachs[(int)position].SetTouchEnable(isTouchEnable);
  }
  void SetCharPosition(SPEACH_POSITION position, bool isRight = false)
  {
    speachs[(int)position].SetCharPosition(isRight);
  }
}
