/*
 * Recolors a list of UI Graphics on Execute and restores their original colors on Stop. Awake
 * stores each element's starting color in a dictionary keyed by the element, and Stop reads from
 * that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetUIColor : ActionBase
{
    public List<Graphic> UIElements;
    public Color Color;
    private Dictionary<Graphic, Color> startingColors = new Dictionary<Graphic, Color>();

    public void Awake()
    {
        foreach (var uIElement in this.UIElements)
        {
            // Add throws on a duplicate key, so each Graphic may appear in UIElements only once.
            this.startingColors.Add(uIElement, uIElement.color);
        }
    }

    protected override bool Execute()
    {
        foreach (var uIElement in this.UIElements)
        {
            uIElement.color = this.Color;
        }

        return true;
    }

    protected override bool Stop()
    {
        foreach (var uIElement in this.UIElements)
        {
            // Restores the colors recorded in Awake, not the colors present just before Execute.
            uIElement.color = this.startingColors[uIElement];
        }

        return base.Stop();
    }
}
