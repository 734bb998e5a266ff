/*
 * Shows the donation link read from the DefaultURL setting. A single left click on the link passes
 * its text to Process.Start, and OK hides the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using MediumT.Properties;

namespace MediumT.Windows
{
    public partial class DonationInfo : Window
    {
        public DonationInfo()
        {
            this.InitializeComponent();

            donationLink.Text = Settings.Default.DefaultURL;
            donationLink.MouseUp += new MouseButtonEventHandler(donationLink_MouseUp);
        }

        private void donationLink_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a single left click opens the link.
            if (e.ClickCount == 1 && e.ChangedButton == MouseButton.Left)
            {
                Process.Start(((TextBlock)sender).Text);
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the window able to take another Show call, which a closed WPF window
            // cannot.
            this.Hide();
        }
    }
}
