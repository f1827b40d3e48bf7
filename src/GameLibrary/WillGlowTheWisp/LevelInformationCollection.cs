using GameLibrary.Binding;

namespace GameLibrary.WillGlowTheWisp
{
    /// <summary>
    /// The level informations of one level, as saved locally and sent by the server.
    /// </summary>
    public class LevelInformationCollection
    {
        public LevelInformationCollection()
        {
            this.LevelInformations = new ObservableList<LevelInformation>();
        }

        public ObservableList<LevelInformation> LevelInformations { get; set; }
    }
}
