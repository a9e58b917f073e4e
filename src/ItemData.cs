/*
 * Serializable wrapper that holds a list of ItemInfo entries in its data field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ItemData
{
    public List<ItemInfo> data;
}
