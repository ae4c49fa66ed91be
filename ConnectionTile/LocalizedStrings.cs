using ConnectionTile;

namespace ConnectionTile
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// One static instance is shared by every LocalizedStrings object.
        /// </summary>
        private static AppResources localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return localizedResources; } }
    }
}
