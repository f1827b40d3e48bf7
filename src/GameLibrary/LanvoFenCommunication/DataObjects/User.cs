namespace GameLibrary.LanvoFenCommunication.DataObjects
{
    /// <summary>
    /// A user account as the server and the local saves keep it.
    /// </summary>
    public class User
    {
        /// <summary>
        /// The unique login name.
        /// </summary>
        public string Name { get; set; }

        public string PasswordHash { get; set; }

        /// <summary>
        /// The name shown to other players.
        /// </summary>
        public string DisplayNameYouTuber { get; set; }

        /// <summary>
        /// Web link shown with the user's name.
        /// </summary>
        public string Link { get; set; }

        public bool IsYoutuber { get; set; }

        public string Email { get; set; }
    }
}
