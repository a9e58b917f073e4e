/*
 * Serializable wrapper whose data list holds a chapter file's ChapterInfo entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChapterData
{
    public List<ChapterInfo> data;
}
