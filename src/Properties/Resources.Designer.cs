using System.Drawing;
using System.Reflection;

namespace MediumT.Properties
{
    /// <summary>
    /// Images embedded in the assembly under Resources/.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The tray icon's image.
        /// </summary>
        internal static Bitmap page_white_edit
        {
            get { return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("MediumT.Resources.page_white_edit.png")); }
        }
    }
}
