using System;
using System.Configuration;

namespace MediumT.Properties
{
    /// <summary>
    /// Application settings; a deployment can change each one in MediumT.exe.config.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("MediumT")]
        public string ApplicationFolder
        {
            get { return ((string)(this["ApplicationFolder"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("Icons")]
        public string IconFolder
        {
            get { return ((string)(this["IconFolder"])); }
        }

        /// <summary>
        /// The folder of default icons that ships with the program, relative to its start folder.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("DefaultIcons")]
        public string DefaultIconFolder
        {
            get { return ((string)(this["DefaultIconFolder"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("UserSettings.xml")]
        public string UserSettingsFileName
        {
            get { return ((string)(this["UserSettingsFileName"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("Tasks.xml")]
        public string TaskFileName
        {
            get { return ((string)(this["TaskFileName"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("http://mediumt.example/donate/")]
        public string DefaultURL
        {
            get { return ((string)(this["DefaultURL"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("http://mediumt.example/bugs/")]
        public string BugSubmissionURL
        {
            get { return ((string)(this["BugSubmissionURL"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("http://mediumt.example/version.xml")]
        public string UpdatesURL
        {
            get { return ((string)(this["UpdatesURL"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("http://mediumt.example/download/")]
        public string DownloadURL
        {
            get { return ((string)(this["DownloadURL"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("1")]
        public int MajorVersion
        {
            get { return ((int)(this["MajorVersion"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("0")]
        public int MinorVersion
        {
            get { return ((int)(this["MinorVersion"])); }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("2013-03-07")]
        public DateTime ReleaseDate
        {
            get { return ((DateTime)(this["ReleaseDate"])); }
        }
    }
}
