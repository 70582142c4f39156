using System.Configuration;
using Microsoft.Win32;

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

        /// <summary>
        /// The company written in the COPYRIGHT line of the generated files: the stored setting when one is set,
        /// else the organization registered on Windows.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string companyName
        {
            get
            {
                var name = (string)this["companyName"];
                if (!string.IsNullOrEmpty(name))
                    return name;
                using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                    return key == null ? "" : (key.GetValue("RegisteredOrganization") as string ?? "");
            }
            set { this["companyName"] = value; }
        }
    }
}
