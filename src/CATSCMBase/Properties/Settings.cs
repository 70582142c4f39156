using System.Configuration;

namespace QuavaNex.VisualStudio.CATSCMBase.Properties
{
    /// <summary>
    /// The user settings of the CAA tools.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_default; }
        }

        /// <summary>The company written in the COPYRIGHT line of the generated files.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string companyName
        {
            get { return (string)this["companyName"]; }
            set { this["companyName"] = value; }
        }
    }
}
