/*
 * Serializable record for one difficulty entry, read from JSON by JsonDataManager and stored in
 * its difficultDic keyed by difficult_id.
 */
using System;

[Serializable]
public class DifficultDataInfo
{
    public int difficult_id;
    public string difficult_name;
    public string difficult_fileName;
    public string difficult_spriteName;
    public int difficult_get_star;
    public int difficult_level;
    public int difficult_clear_normal;
    public int difficult_clear_perfact;   
    public int difficult_next_unlock;
}
