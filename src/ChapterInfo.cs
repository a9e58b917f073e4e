using System;

/// <summary>
/// One chapter of a difficulty's chapter file, keyed by the 1-based chapterNum.
/// </summary>
[Serializable]
public class ChapterInfo
{
    public int chapterNum;
    public string chapterPic;
    public StageInfo[] chapter;
}
