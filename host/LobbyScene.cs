// The Lobby scene: StageManager with the chapters, stages and the start-stage popup.
using UnityEngine;

public static class LobbyScene
{
    public static void Build()
    {
    }

    public static void Prefabs()
    {
    }
}
