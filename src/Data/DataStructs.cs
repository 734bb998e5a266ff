/*
 * Plain data holders for stored user preferences: UserSettings keeps display options, window
 * position and size, and a list of per-category entries that each pair a category name with a
 * boolean state.
 */
using System.Collections.Generic;

namespace MediumT.Data
{
    public class UserSettings
    {
        public bool HideCompletedTasks;
        public TaskGroupingOption TaskGroupingOption;
        public int WindowX;
        public int WindowY;
        public int WindowWidth;
        public int WindowHeight;
        public List<CategoryStateProxy> CategoryStates;

        public UserSettings()
        {
            CategoryStates = new List<CategoryStateProxy>();
        }
    }

    public class CategoryStateProxy
    {
        public string CategoryName;
        public bool CategoryState;
    }

    public enum TaskGroupingOption
    {
        Ungrouped,
        GroupedByCategory
    }
}
