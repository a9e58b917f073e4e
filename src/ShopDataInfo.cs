using System;

/// <summary>
/// One store entry. item_type names a TOGGLE_KIND and price_type a PRICE_KIND.
/// </summary>
[Serializable]
public class ShopDataInfo
{
    public int item_id;
    public string item_type;
    public string price_type;
    public double item_price;
    public string item_product_id;
    public string item_texture_name;
    public int item_charater_id;
    public int item_reverce_count;
    public int item_add_time_count;
    public int item_hint_count;
}
