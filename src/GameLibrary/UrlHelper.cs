using System;

namespace GameLibrary
{
    /// <summary>
    /// Helpers for building the server's URLs.
    /// </summary>
    public static class UrlHelper
    {
        /// <summary>
        /// Escapes a scene path (slashes and spaces included) so it is one URL path segment; the
        /// server splits the path at '/' and unescapes each segment.
        /// </summary>
        public static string EscapeLevelForUrl(string levelPath)
        {
            return Uri.EscapeDataString(levelPath ?? string.Empty);
        }
    }
}
