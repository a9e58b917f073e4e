using System;

/// <summary>
/// The appearance strings are enum member names in GameData.cs; character_price_type names a
/// PRICE_KIND.
/// </summary>
[Serializable]
public class CharacterDataInfo
{
    public int character_id;
    public int character_price;
    public string character_price_type;
    public string character_body;
    public string character_wing;
    public string character_bag1;
    public string character_bag2;
    public string character_glass;
    public string character_hat;
    public string character_mask;
    public string character_shoose;
}
