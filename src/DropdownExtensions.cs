using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Selecting drop-down options by their text.
/// </summary>
public static class DropdownExtensions
{
    /// <summary>
    /// Selects the first option with the text; without such an option nothing changes.
    /// </summary>
    /// <returns>Whether an option was found.</returns>
    public static bool TrySetSelectedText(this Dropdown dropdown, string text)
    {
        var option = dropdown.options.FirstOrDefault(x => x.text == text);
        if (option == null)
        {
            return false;
        }

        dropdown.value = dropdown.options.IndexOf(option);
        return true;
    }

    /// <summary>
    /// The text of the selected option.
    /// </summary>
    public static string GetSelectedText(this Dropdown dropdown)
    {
        return dropdown.options[dropdown.value].text;
    }
}
