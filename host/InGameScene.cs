// The InGame scene: GameMng with the board, items, results and challenge mode.
using UnityEngine;

public static class InGameScene
{
    public static void Build()
    {
    }

    public static void Prefabs()
    {
    }

    /// <summary>Drags the board's character onto tile board_ROW_COL and lets go, as NGUI delivers it.</summary>
    public static void Drop(int row, int col) => throw new System.InvalidOperationException("no board in this scene");

    /// <summary>The board as a grid of tile states, or null when no board is shown.</summary>
    public static string Board() => null;
}
