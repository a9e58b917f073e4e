/*
 * Serializable wrapper holding the difficulty table's entries in its data list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DifficultData
{
    public List<DifficultDataInfo> data;
}
