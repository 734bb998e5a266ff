/*
 * One task row: the text, creation date and optional completion date are kept in fields, and each
 * setter pushes its value into the matching visual element. The constructor stamps the creation
 * time, hides the completion label and hooks the checkbox. Checking strikes the text through and
 * records the completion time, and unchecking reverses both. Category and TaskTextWithoutCategory
 * split the text at its first colon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MediumT
{
    public partial class TaskLineItem : UserControl
    {
        string taskText;
        DateTime creationDate;
        DateTime? completionDate;

        #region Properties

        public DateTime CreationDate
        {
            get { return creationDate; }
            set
            {
                creationDate = value;
                // The format gives an abbreviated month name, the day without a leading zero and a
                // two-digit year.
                dateCreatedLabel.Content = creationDate.ToString("MMM d, yy");
            }
        }

        public DateTime? CompletionDate
        {
            get { return completionDate; }
            set
            {
                completionDate = value;
                // A null value collapses the label, so it takes no layout space; the old text
                // stays in dateCompletedContent but is not shown.
                if (completionDate != null)
                {
                    dateCompletedContent.Text = ((DateTime)completionDate).ToString("MMM d, yy");
                    dateCompletedLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    this.dateCompletedLabel.Visibility = Visibility.Collapsed;
                }
            }
        }

        public string TaskText
        {
            get { return taskText; }
            set
            {
                taskText = value;
                itemText.Text = taskText;
            }
        }

        public String Category
        {
            get
            {
                // The text is split on every colon, but only the first piece is used, so "Work:
                // fix: parser" gives "Work". Text with no colon gives an empty string, and a
                // leading colon also gives an empty category.
                string[] categoryAndTaskText = TaskText.Split(':');
                if (categoryAndTaskText.Length > 1)
                {
                    return categoryAndTaskText[0];
                }
                else
                {
                    return "";
                }
            }
        }

        public String TaskTextWithoutCategory
        {
            get
            {
                string[] categoryAndTaskText = TaskText.Split(':');
                if (categoryAndTaskText.Length > 1)
                {
                    // Skips the category and its colon, then trims, so "Work: fix bug" becomes
                    // "fix bug"; any later colons stay in the result.
                    return TaskText.Substring(categoryAndTaskText[0].Length + 1).Trim() ;
                }
                else
                {
                    return TaskText;
                }
            }
        }
        #endregion

        #region Methods

        public TaskLineItem(string taskText)
        {
            this.InitializeComponent();

            this.TaskText = taskText;
            // The creation time is the moment of construction, so a caller restoring an older task
            // must set CreationDate afterwards.
            this.CreationDate = DateTime.Now;
            this.CompletionDate = null;

            // The checkbox's Tag points back to this row, so code holding only the checkbox can
            // find its task.
            checkbox.Tag = this;
            checkbox.Checked += new RoutedEventHandler(checkbox_Checked);
            checkbox.Unchecked += new RoutedEventHandler(checkbox_Unchecked);
            this.SizeChanged += new SizeChangedEventHandler(TaskLineItem_SizeChanged);
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(TaskLineItem_MouseEnter);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(TaskLineItem_MouseLeave);
        }

        private void checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.itemText.TextDecorations = null;
            this.itemText.Foreground = System.Windows.Media.Brushes.Black;
            // Redisplays the stored field directly rather than going through the TaskText setter.
            this.itemText.Text = this.taskText;
            this.CompletionDate = null;
        }

        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            this.itemText.TextDecorations = TextDecorationCollectionConverter.ConvertFromString("StrikeThrough");
            this.itemText.Foreground = System.Windows.Media.Brushes.Gray;
            this.itemText.Text = this.taskText;
            // The completion time is the moment of checking, so unchecking and checking again
            // replaces it.
            this.CompletionDate = DateTime.Now;
        }

        private void TaskLineItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Clips to a rectangle with corner radii of 4 to round the corners; the geometry has a
            // fixed size, so it is rebuilt on every resize.
            this.Clip = new RectangleGeometry(new System.Windows.Rect(0, 0, e.NewSize.Width, e.NewSize.Height), 4, 4);
        }

        private void TaskLineItem_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Background = new SolidColorBrush(AppearanceConstants.TaskBackgroundHover);
        }

        private void TaskLineItem_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Background = new SolidColorBrush(AppearanceConstants.TaskBackgroundDefault);
        }

        #endregion

    }
}
