namespace PRIVATO.Connoisseur
{
    /// <summary>
    /// Names of the files that the program keeps in its isolated storage.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// The settings file that Settings.Read and Settings.Save use.
        /// </summary>
        public const string AppConfigFile = "AppConfig.xml";

        /// <summary>
        /// One file per collection; {0} is the collection's name, e.g. "Whisky.xml".
        /// </summary>
        public const string CollectionFile = "{0}.xml";
    }
}
