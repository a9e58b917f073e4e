// What the Lobby's prefabs hold beside the inspector fields: a chapter's 20 stage slots, their stars and sprites.
using UnityEngine;

public static partial class SceneKit
{
    static partial void CompleteLobby(Component c)
    {
        switch (c)
        {
            case ChapterGenerate g: Many<StageGenerate>(g, "generate", 20, i => "Stage_" + (i + 1)); break;
            case StageGenerate s:
                Many<StarControll>(s, "stars", 3);
                s.lockSprite.spriteName = "stage_lock";
                break;
            case StarControll s: s.checkMark.spriteName = "star"; break;
        }
    }
}
