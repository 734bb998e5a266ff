/*
 * About window: the constructor fills the link and version texts from application settings. Both
 * links pass their displayed text to Process.Start on a single left click. OK only hides the
 * window, so the same instance can be shown again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using MediumT.Properties;

namespace MediumT.Windows
{
    public partial class About : Window
    {
        public About()
        {
            this.InitializeComponent();

            donationLink.Text = Settings.Default.DefaultURL;
            donationLink.MouseUp += new MouseButtonEventHandler(followLink_MouseUp);
            iconsLink.MouseUp += new MouseButtonEventHandler(followLink_MouseUp);
            VersionTextBlock.Text = String.Format("Version {0}.{1} ({2:yyyy-MM-dd})", Settings.Default.MajorVersion, Settings.Default.MinorVersion, Settings.Default.ReleaseDate);
        }

        private void followLink_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of 1 ignores the release that ends a double click, so the link opens
            // only once.
            if (e.ClickCount == 1 && e.ChangedButton == MouseButton.Left)
            {
                Process.Start(((TextBlock)sender).Text);
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

    }
}
