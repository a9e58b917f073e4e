/*
 * Serializable wrapper that holds a list of ShopDataInfo entries in its data field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ShopData
{
    public List<ShopDataInfo> data;
}
