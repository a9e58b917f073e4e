// The TestTutorial scene: TutorialManager with its board, speech bubbles and spotlight.
using UnityEngine;

public static class TutorialScene
{
    public static void Build()
    {
        Transform root = SceneKit.Add<UIRoot>("UI Root").transform;
        InGameScene.Targets(root);
        SceneKit.Add<TutorialManager>("TutorialManager", root, t => (t.backBoardManager, t.dragBoard) = InGameScene.Board(t.transform));
    }
}
