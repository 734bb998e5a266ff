/*
 * Fixed WPF colours for category expanders and task rows, each in a default and a hover shade;
 * expanded categories are lighter than collapsed ones, and hover shades lean blue.
 */
using System.Windows.Media;

namespace MediumT
{
    /// <summary>
    /// Background colours of the category expanders and the task rows.
    /// </summary>
    public static class AppearanceConstants
    {
        /// <summary>
        /// Color.FromRgb sets alpha to 255, so each colour is fully opaque.
        /// </summary>
        public static readonly Color CategoryCollapsedDefault = Color.FromRgb(235, 235, 235);
        public static readonly Color CategoryCollapsedHover = Color.FromRgb(210, 225, 245);
        public static readonly Color CategoryExpandedDefault = Color.FromRgb(245, 245, 245);
        public static readonly Color CategoryExpandedHover = Color.FromRgb(220, 235, 250);
        public static readonly Color TaskBackgroundDefault = Colors.White;
        public static readonly Color TaskBackgroundHover = Color.FromRgb(225, 240, 255);
    }
}
