/*
 * Keeps a back-key stack of open popups in a dictionary keyed by rising int slots, with index one
 * past the newest slot. AddEscape pushes a popup once, DelEscape removes it and recomputes index,
 * and EscapeFuncion pops the popup at index minus one and calls its Esc. CheckNull first drops
 * entries whose popup object has been destroyed and resets index from the largest remaining key.
 * Example: on an empty manager AddEscape stores the first popup at key 1 and leaves index at 2.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : Singleton<PopupManager>
{
    protected override void Awake()
    {
        base.Awake();
        popups = new Dictionary<int, PopupBase>();
    }

    Dictionary<int, PopupBase> popups = new Dictionary<int, PopupBase>();

    int index = 0;

    public void AddEscape(PopupBase popup)
    {
        CheckNull();

        // A popup already registered is ignored, so showing it twice keeps its original slot.
        if (!popups.ContainsValue(popup))
        {
            // Moves index past any occupied key so Add cannot throw on a duplicate key.
            CheckIndex();
            popups.Add(index++, popup);
        }
    }

    public void DelEscape(PopupBase popup)
    {
        if (popups.ContainsValue(popup))
        {
            foreach (KeyValuePair<int, PopupBase> keyValue in popups)
            {
                if (keyValue.Value == popup)
                {
                    popups.Remove(keyValue.Key);
                    // index follows the largest key that still holds a popup. With no entries left
                    // it becomes 1.
                    index = FindLastIndex() + 1;

                    if (index < 0)
                    {
                        popups.Clear();
                        index = 0;
                    }

                    // Leaving the loop right after Remove is required, because continuing to
                    // enumerate a modified dictionary throws.
                    break;
                }
            }
        }
    }

    void CheckNull()
    {
        // Keys are gathered first because entries cannot be removed while the dictionary is being
        // enumerated.
        int[] removeIdx = new int[popups.Count];
        int count = 0;
        foreach (KeyValuePair<int, PopupBase> keyValue in popups)
        {
            if (keyValue.Value == null)
            {
                removeIdx[count] = keyValue.Key;
                ++count;
            }
        }

        for (int i = 0; i < count; i++)
        {
            popups.Remove(removeIdx[i]);
        }

        index = FindLastIndex() + 1;
    }

    /// <summary>
    /// Example: with keys 0 and 2 and index 3, back calls Esc on key 2; the next back reaches key 0,
    /// as CheckNull sets index past the largest key left first.
    /// </summary>
    public bool EscapeFuncion()
    {
        bool result = false;
        CheckNull();
        if (popups.Count > 0)
        {
            // After CheckNull, index minus one is the largest live key, so this lookup finds an
            // entry.
            --index;

            if (popups[index] != null)
            {
                popups[index].Esc();
                popups.Remove(index);

                return true;
            }

            popups.Remove(index);
        }
        return result;
    }

    int FindLastIndex()
    {
        // Starting at 0 makes an empty dictionary return 0, which is why callers end up with index
        // 1.
        int lastIndex = 0;
        foreach (KeyValuePair<int, PopupBase> keyValue in popups)
        {
            if (keyValue.Value != null && keyValue.Key > lastIndex)
            {
                lastIndex = keyValue.Key;
            }
        }
        return lastIndex;
    }

    public int GetEnableCount()
    {
        int count = 0;
        // Destroyed popups are excluded from the count because CheckNull removes them first.
        CheckNull();
        count = popups.Count;

        return count;
    }

    public void ClearPopup()
    {
        popups.Clear();
        // The next AddEscape runs CheckNull, which sets index to 1 on the empty dictionary.
        index = 0;
    }

    public void CheckIndex()
    {
        // Example: with keys 1 and 2 and index 1, index advances to 3.
        if (popups.ContainsKey(index))
        {
            while (popups.ContainsKey(index))
            {
                ++index;
            }
        }
    }
}
