/*
 * Checks that UserSettings survives an XmlSerializer round trip through a memory stream. Every
 * scalar field and the ordered list of category states come back with the values that were set.
 */
using System.IO;
using System.Xml.Serialization;
using MediumT.Data;
using Xunit;

namespace MediumT.Tests
{
    public class UserSettingsTests
    {
        /// <summary>
        /// Settings written on close, as Window1_Closed does, come back the same on the next start.
        /// </summary>
        [Fact]
        public void SettingsWrittenOnCloseAreReadBackOnStart()
        {
            UserSettings saved = new UserSettings();
            saved.HideCompletedTasks = true;
            saved.TaskGroupingOption = TaskGroupingOption.GroupedByCategory;
            saved.WindowX = 10;
            saved.WindowY = 20;
            saved.WindowWidth = 350;
            saved.WindowHeight = 500;
            // Two categories with opposite flags, one true and one false, check that the list
            // keeps both its order and each entry's state.
            CategoryStateProxy work = new CategoryStateProxy();
            work.CategoryName = "Work";
            work.CategoryState = true;
            saved.CategoryStates.Add(work);
            CategoryStateProxy home = new CategoryStateProxy();
            home.CategoryName = "Home";
            home.CategoryState = false;
            saved.CategoryStates.Add(home);

            XmlSerializer ser = new XmlSerializer(typeof(UserSettings));
            MemoryStream settingsStream = new MemoryStream();
            ser.Serialize(settingsStream, saved);
            // Serialize leaves the position at the end of the written data, so without this rewind
            // Deserialize would find nothing to read and throw.
            settingsStream.Position = 0;
            // The as cast gives null if the result is not a UserSettings, and the first assert
            // below would then throw instead of failing cleanly.
            UserSettings loaded = ser.Deserialize(settingsStream) as UserSettings;

            Assert.True(loaded.HideCompletedTasks);
            Assert.Equal(TaskGroupingOption.GroupedByCategory, loaded.TaskGroupingOption);
            Assert.Equal(10, loaded.WindowX);
            Assert.Equal(20, loaded.WindowY);
            Assert.Equal(350, loaded.WindowWidth);
            Assert.Equal(500, loaded.WindowHeight);
            // A count of exactly 2 shows that no entry was lost or duplicated before the per-index
            // checks.
            Assert.Equal(2, loaded.CategoryStates.Count);
            Assert.Equal("Work", loaded.CategoryStates[0].CategoryName);
            Assert.True(loaded.CategoryStates[0].CategoryState);
            Assert.Equal("Home", loaded.CategoryStates[1].CategoryName);
            Assert.False(loaded.CategoryStates[1].CategoryState);
        }
    }
}
