// The TestTutorial scene: TutorialManager with its board, speech bubbles and spotlight.
using UnityEngine;

public static class TutorialScene
{
    public static void Build()
    {
    }
}
