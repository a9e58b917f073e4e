// The Lobby scene: StageManager with the chapters, stages and the start-stage popup.
using UnityEngine;

/// <summary>
/// Builds the Lobby's object tree under a UI Root: the shared popups from LoginScene, the start
/// popup, then StageManager with its grids, labels and popup references.
/// </summary>
public static class LobbyScene
{
    public static void Build()
    {
        Transform root = SceneKit.Add<UIRoot>("UI Root").transform;
        LoginScene.Popups(root);
        // The start popup is built before StageManager so the callback can hand it to
        // s.startPopup.
        BuyStartPopup start = StartPopup(root);
        SceneKit.Add<StageManager>("StageManager", root, s =>
        {
            // Stage cells are 720 wide and chapter cells 40; the stage grid sits inside a scroll
            // view whose panel becomes stageParent.
            s.grid = SceneKit.Add<UIGrid>("grid", s.transform, g => g.cellWidth = 720f);
            s.grid.gameObject.AddComponent<UICenterOnChild>();
            s.stageParent = SceneKit.Wrap<UIScrollView>(s.grid, "stageParent").panel;
            s.chapterGrid = SceneKit.Add<UIGrid>("chapterGrid", s.transform, g => g.cellWidth = 40f);
            Transform top = SceneKit.Node("topPanel", s.transform).transform;
            s.goldLabel = SceneKit.Add<UILabel>("goldLabel", top);
            s.totalPelliconLabel = SceneKit.Add<UILabel>("totalPelliconLabel", top);
            s.startPopup = start;
            s.storePopup = SceneKit.One<StorePopup>(root);
            s.optionPopup = SceneKit.One<OptionPopup>(root);
        });
    }

    /// <summary>The start-stage popup, whose character button is one object with its listener (its collider stops the clicks).</summary>
    static BuyStartPopup StartPopup(Transform root) => SceneKit.Add<BuyStartPopup>("startPopup", root, b =>
    {
        b.characterBuyEventListener = SceneKit.Add<UIEventListener>("characterBuyButton", b.transform);
        // The UIButton goes on the listener's own object, so button and listener are one object.
        b.characterBuyButton = b.characterBuyEventListener.gameObject.AddComponent<UIButton>();
    });

    public static void Prefabs()
    {
        // Registered under the same path strings the scripts pass to Resources.Load.
        global::Prefabs.Prefab("Stage/Chapter", () => SceneKit.Add<ChapterGenerate>("Chapter").gameObject);
        global::Prefabs.Prefab("Stage/ChapterMark", () => SceneKit.Add<StarControll>("ChapterMark").gameObject);
    }
}
