using System;

/// <summary>
/// One stage of a chapter: the round ids it plays, in order.
/// </summary>
[Serializable]
public class StageInfo
{
    public int[] stage;
}
