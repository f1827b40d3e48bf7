using System.Collections.Generic;
using GameLibrary.LanvoFenCommunication.DataObjects;

namespace GameLibrary.LanvoFenCommunication
{
    /// <summary>
    /// The users a server search found.
    /// </summary>
    public class UserCollection
    {
        public UserCollection()
        {
            this.UserNames = new List<User>();
        }

        public List<User> UserNames { get; set; }
    }
}
