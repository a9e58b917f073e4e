/*
 * Serializable wrapper holding the character table's entries in its data list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterData
{
    public List<CharacterDataInfo> data;
}
