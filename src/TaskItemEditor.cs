/*
 * Editor control that keeps the TaskLineItem it works on in TargetItem and has click handlers for
 * its delete, save and cancel buttons.
 */
using System.Windows;
using System.Windows.Controls;

namespace MediumT
{
    public partial class TaskItemEditor : UserControl
    {
        public TaskLineItem TargetItem { get; set; }
        public TaskItemEditor()
        {
            InitializeComponent();
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void saveTaskEditsButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void cancelTaskEditsButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
