// The prefabs that the scripts load through Resources.Load, each built as its prefab file holds it.
using System;
using UnityEngine;

/// <summary>
/// Registers each prefab path with a builder; the scene classes add their own paths after the
/// common ones.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Prefab("Level/LevelGen", () => SceneKit.Add<DifficultGenerate>("LevelGen").gameObject);
        Prefab("Store/StoreItem", () => SceneKit.Add<GenerateStore>("StoreItem").gameObject);
        Prefab("Character/StoreCharacter", () => SceneKit.Add<CharacterGenerate>("StoreCharacter").gameObject);
        Prefab("LoadingPanel", () => SceneKit.Add<UISprite>("LoadingPanel").gameObject);
        LobbyScene.Prefabs();
        InGameScene.Prefabs();
    }

    public static void Prefab(string path, Func<GameObject> build)
    {
        // Whenever the registered factory runs, build runs anew inside SceneKit.Scope and the
        // object it made is returned through the captured variable.
        EngineLoop.RegisterPrefab(path, () =>
        {
            GameObject made = null;
            SceneKit.Scope(() => made = build());
            return made;
        });
    }
}
