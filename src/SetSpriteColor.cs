/*
 * Applies one color to every SpriteRenderer in the list; there is no Stop, and the previous colors
 * are not kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetSpriteColor : ActionBase
{
    public List<SpriteRenderer> SpriteRenderers;
    public Color Color;

    protected override bool Execute()
    {
        foreach (var spriteRenderer in this.SpriteRenderers)
        {
            spriteRenderer.color = this.Color;
        }

        return true;
    }
}
