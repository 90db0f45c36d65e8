/*
 * Stores a per-user username and password through ApplicationSettingsBase, both empty by default;
 * Default is one synchronized instance, and changed values persist only once Save is called.
 */
using System.Configuration;

namespace Cheetah_VPN_Windows.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("")]
        public string username
        {
            get { return (string)this["username"]; }
            set { this["username"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string password
        {
            get { return (string)this["password"]; }
            set { this["password"] = value; }
        }
    }
}
