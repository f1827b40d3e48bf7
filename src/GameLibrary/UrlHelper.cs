using System;

namespace GameLibrary
{
    /// <summary>
    /// Helpers for building the server's URLs.
    /// </summary>
    public static class UrlHelper
    {
        /// <summary>
        /// The server's "host:port" that replaces each URL's own address; null or empty (the default,
        /// from the environment variable GAME_SERVER) keeps the address written in the code.
        /// </summary>
        public static string Server = Environment.GetEnvironmentVariable("GAME_SERVER");

        /// <summary>
        /// Escapes a scene path (slashes and spaces included) so it is one URL path segment; the
        /// server splits the path at '/' and unescapes each segment.
        /// </summary>
        public static string EscapeLevelForUrl(string levelPath)
        {
            return Uri.EscapeDataString(levelPath ?? string.Empty);
        }

        /// <summary>
        /// The URL sent to Server when one is set, otherwise unchanged.
        /// </summary>
        public static string ToServer(string url)
        {
            if (string.IsNullOrEmpty(Server))
            {
                return url;
            }

            return "http://" + Server + url.Substring(url.IndexOf('/', url.IndexOf("://", StringComparison.Ordinal) + 3));
        }
    }
}
