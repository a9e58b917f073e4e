/*
 * Loads the game's data tables from JSON text assets under Resources/JsonData with LitJson and
 * keeps each one in a dictionary keyed by the record's id. OnLoadJsonData fills chapters, rounds
 * and difficulties, then calls LoadItemData for items, characters and cash shop entries. In every
 * table a record whose key is already present is skipped, so the first occurrence in the file
 * wins. GetShopDataInfo searches storeDic by product id, so it finds entries only after
 * LoadItemData has run.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Linq;

public class JsonDataManager : Singleton<JsonDataManager>
{
    public Dictionary<int, ChapterInfo> chapterDic = new Dictionary<int, ChapterInfo>();

    public Dictionary<int, MapData> roundDic = new Dictionary<int, MapData>();

    public Dictionary<int, ItemInfo> itemDic = new Dictionary<int, ItemInfo>();
    
    public Dictionary<int, CharacterDataInfo> characterDic = new Dictionary<int, CharacterDataInfo>();

    public Dictionary<int, DifficultDataInfo> difficultDic = new Dictionary<int, DifficultDataInfo>();

    public Dictionary<int, ShopDataInfo> storeDic = new Dictionary<int, ShopDataInfo>();

    public void OnLoadJsonData()
    {
        // Loading is skipped only when the chapter, round, item and character tables are all
        // non-empty.
        if (chapterDic.Count > 0 && roundDic.Count > 0 && itemDic.Count > 0 && characterDic.Count > 0)
            return;

        LoadChapterData("ChapterData");

        //스테이지
        TextAsset jsondata = Resources.Load("JsonData/RoundData") as TextAsset;
        // Resources.Load returns null for a missing asset, so the cast leaves jsondata null and
        // this call throws; each JSON file must exist under Resources/JsonData.
        RoundData roundData = JsonMapper.ToObject<RoundData>(jsondata.ToString());
        foreach (MapData item in roundData.data)
        {
            // roundDic is not cleared first, so on a repeated load existing round numbers keep
            // their earlier record and only new ones are added; difficultDic behaves the same way.
            if (!roundDic.ContainsKey(item.round))
            {
                roundDic.Add(item.round, item);
            }
        }
        jsondata = Resources.Load("JsonData/DifficultData") as TextAsset;
        DifficultData difficultData = JsonMapper.ToObject<DifficultData>(jsondata.ToString());
        foreach (DifficultDataInfo item in difficultData.data)
        {
            if (!difficultDic.ContainsKey(item.difficult_id))
            {
                difficultDic.Add(item.difficult_id, item);
            }
        }

        LoadItemData();
    }

    public void LoadChapterData(string fileName)
    {
        // Clearing first means a call with a different file name replaces the chapter set instead
        // of merging into it.
        chapterDic.Clear();

        TextAsset jsondata = Resources.Load(string.Format("JsonData/{0}", fileName)) as TextAsset;
        ChapterData chapterdata = JsonMapper.ToObject<ChapterData>(jsondata.ToString());
        foreach (ChapterInfo item in chapterdata.data)
        {
            if (!chapterDic.ContainsKey(item.chapterNum))
            {
                chapterDic.Add(item.chapterNum, item);
            }
        }
    }

    public ShopDataInfo GetShopDataInfo(string str)
    {
        // Linear search over all store entries; the query is deferred, so Count() and ToArray()
        // each run it again, and with duplicate product ids the first key in enumeration order
        // wins.
        var dicQuery = from entry in storeDic
                       where entry.Value.item_product_id == str
                       select entry.Key;
        if (dicQuery.Count() > 0)
        {
            int[] keys = dicQuery.ToArray();
            return storeDic[keys[0]];
        }

        // Null when nothing matches, which includes any call made before LoadItemData has filled
        // storeDic.
        return null;
    }

    public void LoadItemData()
    {
        // The three tables are cleared together so items, characters and cash entries are always
        // replaced as one set.
        itemDic.Clear();
        characterDic.Clear();
        storeDic.Clear();

        TextAsset jsondata = Resources.Load(string.Format("JsonData/{0}", "ItemData")) as TextAsset;
        ItemData itemdata = JsonMapper.ToObject<ItemData>(jsondata.ToString());
        foreach (ItemInfo item in itemdata.data)
        {
            if (!itemDic.ContainsKey(item.item_id))
            {
                itemDic.Add(item.item_id, item);
            }
        }

        jsondata = Resources.Load(string.Format("JsonData/{0}", "CharacterData")) as TextAsset;
        CharacterData characterdata = JsonMapper.ToObject<CharacterData>(jsondata.ToString());
        foreach (CharacterDataInfo item in characterdata.data)
        {
            if (!characterDic.ContainsKey(item.character_id))
            {
                characterDic.Add(item.character_id, item);
            }
        }

        jsondata = Resources.Load(string.Format("JsonData/{0}", "CashData")) as TextAsset;
        ShopData cashdata = JsonMapper.ToObject<ShopData>(jsondata.ToString());
        foreach (ShopDataInfo item in cashdata.data)
        {
            // Cash entries are keyed by item_id rather than product id, which is why
            // GetShopDataInfo has to search the values.
            if (!storeDic.ContainsKey(item.item_id))
            {
                storeDic.Add(item.item_id, item);
            }
        }
    }


    
}
