/*
 * Serializable wrapper that holds a list of MapData entries in its data field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoundData
{
    public List<MapData> data;
}
