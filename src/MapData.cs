using System;
using System.Collections.Generic;

/// <summary>
/// One round's board. mapTile is row-major, width * height codes of MAP_DATA.
/// </summary>
[Serializable]
public class MapData
{
    public int round;
    public int width;
    public int height;
    public int time;
    public int boardCount;
    public int minBoardcount;
    public List<int> mapTile;
}
