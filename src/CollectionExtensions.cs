using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stepping through lists and dictionaries in a circle.
/// </summary>
public static class CollectionExtensions
{
    /// <summary>
    /// The index after index, going from the last element back to 0 (and from -1 to 0).
    /// </summary>
    public static int NextIndex(this ICollection collection, int index)
    {
        return index >= collection.Count - 1 ? 0 : index + 1;
    }

    /// <summary>
    /// The index before index, going from 0 to the last element.
    /// </summary>
    public static int PreviousIndex(this ICollection collection, int index)
    {
        return index <= 0 ? collection.Count - 1 : index - 1;
    }

    /// <summary>
    /// The element after index, the first one after the last (and for an index of -1).
    /// </summary>
    public static T NextItem<T>(this IList<T> list, int index)
    {
        return list[index >= list.Count - 1 ? 0 : index + 1];
    }
}
