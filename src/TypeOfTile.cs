/*
 * Derives a tile's DockPoint by adding together the DockSide values of its counted Dock
 * components.
 */
using System.Linq;
using UnityEngine;

public class TypeOfTile : MonoBehaviour {
    #region Setup

    public DockPoint Type
    {
        get
        {
            // A dock counts when it is free or docked to another object with a TypeOfTile.
            // GetComponentsInChildren includes this object and skips inactive children.
            var docks = gameObject.GetComponentsInChildren<Dock>()
                .Where(x => x.DockedBehaviour == null || x.DockedBehaviour.ParentTransform.gameObject.GetComponent<TypeOfTile>() != null).Select(x => x.DockSide).ToList();

            // Values are summed as integers, e.g. counted sides 1 and 4 give (DockPoint)5. A
            // repeated side adds twice.
            var current = 0;
            foreach (var dock in docks)
            {
                current += (int) dock;
            }
            return (DockPoint) current;
        }
    }

    #endregion
}
