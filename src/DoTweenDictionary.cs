/*
 * Restarts DOTweenAnimation components by name, matching names against the serialized Items list
 * regardless of case. DORestart discards the current tween, then builds and plays a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class DoTweenDictionaryItem
{
    public string Name;
    public DOTweenAnimation Animation;
}

public class DOTweenDictionary : MonoBehaviour
{
    public List<DoTweenDictionaryItem> Items;

    public void DORestart(string itemName)
    {
        DoTweenDictionaryItem item;
        // IsItemMissing returns true when no usable item is found, so true means skip.
        if (IsItemMissing(itemName, out item))
        {
            return;
        }

        // Rewinding before Kill returns the target to its start values, so the new tween begins
        // from there.
        item.Animation.tween.Rewind();
        item.Animation.tween.Kill();

        if (item.Animation.isValid)
        {
            item.Animation.CreateTween();
            item.Animation.tween.Play();
        }
    }

    private bool IsItemMissing(string itemName, out DoTweenDictionaryItem item)
    {
        if (Items == null)
        {
            item = null;
            return true;
        }

        // If names repeat, the first match wins; an entry with no Animation counts as missing.
        item = Items.FirstOrDefault(x => string.Equals(x.Name, itemName, StringComparison.OrdinalIgnoreCase));
        if (item == null || item.Animation == null)
        {
            return true;
        }

        return false;
    }

}
