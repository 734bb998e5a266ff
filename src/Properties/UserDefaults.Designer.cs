using System.Configuration;

namespace MediumT.Properties
{
    /// <summary>
    /// The user settings taken on the first start, before a user settings file exists.
    /// </summary>
    internal sealed partial class UserDefaults : ApplicationSettingsBase
    {
        private static UserDefaults defaultInstance = ((UserDefaults)(ApplicationSettingsBase.Synchronized(new UserDefaults())));

        public static UserDefaults Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("False")]
        public bool HideCompletedTasks
        {
            get { return ((bool)(this["HideCompletedTasks"])); }
        }

        /// <summary>
        /// A MediumT.Data.TaskGroupingOption value: 0 ungrouped, 1 grouped by category.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("1")]
        public int TaskGroupingOption
        {
            get { return ((int)(this["TaskGroupingOption"])); }
        }
    }
}
