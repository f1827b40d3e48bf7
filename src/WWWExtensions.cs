using System.Text;
using UnityEngine;

/// <summary>
/// Reads a request's answer as the server meant it: a reply sent as a quoted, escaped string
/// (e.g. "abc\/de==") becomes its content (abc/de==); a plain reply is only trimmed.
/// </summary>
public static class WWWExtensions
{
    public static string TextEscaped(this WWW www)
    {
        return Unescape(www.text);
    }

    public static string ErrorEscaped(this WWW www)
    {
        return Unescape(www.error);
    }

    private static string Unescape(string value)
    {
        if (value == null)
        {
            return null;
        }

        value = value.Trim();
        if (value.Length < 2 || value[0] != '"' || value[value.Length - 1] != '"')
        {
            return value;
        }

        var result = new StringBuilder();
        for (var i = 1; i < value.Length - 1; i++)
        {
            // A backslash stands for the character after it (\" \\ \/).
            if (value[i] == '\\' && i + 1 < value.Length - 1)
            {
                i++;
            }

            result.Append(value[i]);
        }

        return result.ToString();
    }
}
