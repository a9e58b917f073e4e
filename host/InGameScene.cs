// The InGame scene: GameMng with the board, items, results and challenge mode.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static class InGameScene
{
    const string TargetEffectPath = "InGame/TargetEffect";

    public static void Build()
    {
        Transform root = SceneKit.Add<UIRoot>("UI Root").transform;
        LoginScene.Popups(root);
        SceneKit.One<OptionPopup>(root);
        SceneKit.One<StorePopup>(root);
        SceneKit.One<UnlockPopup>(root);
        SceneKit.One<PreviewGifPopup>(root);
        SceneKit.One<SpotMng>(root).gameObject.SetActive(false);
        Targets(root);
        // GameMng hides these at its Start; placed before it, they have had their own Start by then (the result popup's star count).
        SceneKit.Add<ResultPopupManager>("resultPopup", root);
        SceneKit.Add<InfModResultManager>("infModResultPopup", root);
        SceneKit.Add<GameOverPopupManager>("gameOverPopup", root);
        SceneKit.Add<PausePopup>("pausePopup", root);
        SceneKit.Add<RewardManager>("rewardManager", root);
        SceneKit.Add<GameMng>("GameMng", root, g =>
        {
            (g.backBoardManager, g.dragBoard) = Board(g.transform);
            g.finger = g.dragBoard.transform.Find("Finger").GetComponent<UISprite>();
            g.fingerTween = g.finger.GetComponent<TweenPosition>();
            // The opening fades its own panel out when started.
            g.openingMng = SceneKit.Add<Opening>("openingMng", g.transform, o =>
            {
                o.gameObject.AddComponent<UIPanel>();
                o.tweenAlpha = SceneKit.Tween<TweenAlpha>(o.gameObject, 0.5f);
                o.tweenAlpha.to = 0f;
            });
            g.characterSkill = SceneKit.Add<CharacterSkill>("characterSkill", g.transform, s => s.eventListener = s.gameObject.AddComponent<UIEventListener>());
            // The item buttons and their count labels follow ITEM_KIND, as GameMng indexes them.
            string[] items = { "hintButton", "addTimeButton", "boardCountButton" };
            var buttons = new UIButton[items.Length];
            g.itemCountLabel = new UILabel[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                buttons[i] = SceneKit.Add<UIButton>(items[i], g.transform);
                SceneKit.Tween<TweenScale>(buttons[i].gameObject).style = UITweener.Style.PingPong;
                g.itemCountLabel[i] = SceneKit.Add<UILabel>("count", buttons[i].transform);
            }
            g.hintButton = buttons[(int)ITEM_KIND.HINT_ITEM];
            g.addTimeButton = buttons[(int)ITEM_KIND.ADD_TIME];
            g.boardCountButton = buttons[(int)ITEM_KIND.ADD_BOARD_COUNT];
        });
    }

    /// <summary>The target marker and the effects that fly to it, as the scenes with a board hold them.</summary>
    public static void Targets(Transform root)
    {
        SceneKit.One<TargetInfo>(root);
        SceneKit.Add<TargetEffectManager>("TargetEffectManager", root, t => t.prefabObject = (GameObject)Resources.Load(TargetEffectPath));
    }

    /// <summary>The board on its grid above the character, which the player drags onto a tile.</summary>
    public static (BackBoardManager, DragBoard) Board(Transform parent)
    {
        BackBoardManager board = SceneKit.Add<BackBoardManager>("backBoardManager", parent, b => b.gameObject.AddComponent<UIGrid>());
        board.transform.localPosition = new Vector3(-200f, 250f, 0f);
        DragBoard drag = SceneKit.Add<DragBoard>("dragBoard", parent);
        drag.transform.localPosition = new Vector3(0f, -300f, 0f);
        return (board, drag);
    }

    public static void Prefabs()
    {
        global::Prefabs.Prefab("BackBoard/BackBoardPrefab", () => SceneKit.Add<GenerateBackBoard>("BackBoardPrefab").gameObject);
        foreach (string fx in new[] { "HORIZONATAL", "VERTICAL", "CROSS", "CROSS_R" })
            global::Prefabs.Prefab("Fx/MagicNovaBlue_" + fx, () => SceneKit.Add<ParticleSystem>("MagicNovaBlue_" + fx).gameObject);
        global::Prefabs.Prefab(TargetEffectPath, () => SceneKit.Add<TargetEffect>("TargetEffect").gameObject);
    }

    /// <summary>Drags the board's character onto tile board_ROW_COL and lets go, as NGUI delivers it:
    /// press and a first drag on the character (which makes the dragged copy), then the drag that brings
    /// the copy over the tile and the release, both to the copy.</summary>
    public static void Drop(int row, int col)
    {
        DragBoard dragBoard = UnityEngine.Object.FindObjectsOfType<DragBoard>().FirstOrDefault(d => d.cloneOnDrag);
        if (dragBoard == null) throw new InvalidOperationException("no board in this scene");
        Transform tile = Host.Find("board_" + row + "_" + col).transform;
        Input.mousePosition = Camera.main.WorldToScreenPoint(tile.position);
        dragBoard.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        dragBoard.SendMessage("OnDrag", new Vector2(0f, 0f), SendMessageOptions.DontRequireReceiver);
        GameObject dragged = UIDragDropItem.draggedObject != null ? UIDragDropItem.draggedObject : dragBoard.gameObject;
        EngineLoop.RunSeconds(0.3f);
        if (dragged == null) return;
        Transform parent = dragged.transform.parent, carried = dragged.GetComponent<DragBoard>().tweenPosition.transform;
        UIRoot ui = dragged.GetComponentInParent<UIRoot>();
        Vector3 delta = (parent.InverseTransformPoint(tile.position) - parent.InverseTransformPoint(carried.position)) / (ui != null ? ui.pixelSizeAdjustment : 1f);
        dragged.SendMessage("OnDrag", new Vector2(delta.x, delta.y), SendMessageOptions.DontRequireReceiver);
        dragged.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The board as a grid of tile states, or null when no board is shown.</summary>
    public static string Board()
    {
        BackBoardManager m = UnityEngine.Object.FindObjectOfType<BackBoardManager>();
        if (m == null || m.backBoard == null || m.width == 0) return null;
        var sb = new StringBuilder("board (. empty, P piece, E target, D dummy, R rock, S stone, T trash, t target under trash,")
            .AppendLine(" p piece under trash, C crow, M mouse, U stump, W tree, + dragged over; h hint, g guide):").Append("   ");
        for (int c = 0; c < m.width; c++) sb.Append(c.ToString().PadLeft(4));
        for (int r = 0; r < m.height; r++)
        {
            sb.AppendLine().Append(r.ToString().PadLeft(3));
            for (int c = 0; c < m.width; c++) sb.Append(Cell(m.backBoard[r, c]).PadLeft(4));
        }
        return sb.AppendLine().ToString();
    }

    static string Cell(GenerateBackBoard t)
    {
        string s = t.CurrType == PROPERTY_TYPE.GUIDE_LINE ? "+" : t.CurrData switch
        {
            MAP_DATA.NONE => ".", MAP_DATA.MINE => "P", MAP_DATA.ENEMY => "E", MAP_DATA.DUMMY => "D", MAP_DATA.ROCK => "R",
            MAP_DATA.STONE => "S", MAP_DATA.TRASH => "T", MAP_DATA.TARGET_TRASH => "t", MAP_DATA.MINE_TRASH => "p",
            MAP_DATA.CRAW => "C", MAP_DATA.MOUSE => "M", MAP_DATA.STUMP => "U", MAP_DATA.TREE => "W", _ => "?",
        };
        return s + (t.hintBackBoardSprite.enabled ? "h" : "") + (t.guideSprite.enabled ? "g" : "");
    }
}
