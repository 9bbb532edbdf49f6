namespace QuameTix.Properties
{
    /// <summary>
    /// The per-user settings file of the application. ProjectUtils.CheckConfigFile reads it once
    /// at start-up to find out whether the file is corrupted.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Position and size of the main window, "x,y,width,height".
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0,0,1280,1024")]
        public string InitialLocation
        {
            get { return ((string)(this["InitialLocation"])); }
            set { this["InitialLocation"] = value; }
        }
    }
}
