/*
 * Serializable record of one item: its id and its price.
 */
using System;

[Serializable]
public class ItemInfo
{
    public int item_id;
    public int item_price;
}
