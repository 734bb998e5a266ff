/*
 * A collapsible group of task rows: the constructor sets the expander header through CategoryName
 * and starts with the collapsed-default brush. It also wires four handlers that choose one of four
 * AppearanceConstants brushes, based on whether the pointer is over the expander and whether it is
 * expanded. Callers fill and empty the group with AddTask, RemoveTask and ClearAllTasks, which act
 * directly on the inner Stack's children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MediumT
{
    public partial class CategoryPanel : UserControl
    {
        private string categoryName;

        /// <summary>
        /// Setting the name also rewrites the expander header, so the stored name and the visible
        /// header stay in step.
        /// </summary>
        public string CategoryName
        {
            get { return this.categoryName; }
            set
            {
                this.categoryName = value;
                this.Expander.Header = this.categoryName;
            }
        }

        #region Methods

        public CategoryPanel(string categoryName)
        {
            this.InitializeComponent();

            this.CategoryName = categoryName;

            this.Expander.Background = new SolidColorBrush(AppearanceConstants.CategoryCollapsedDefault);
            this.Expander.MouseEnter += new MouseEventHandler(Expander_MouseEnter);
            this.Expander.MouseLeave += new MouseEventHandler(Expander_MouseLeave);
            this.Expander.Expanded += new RoutedEventHandler(Expander_Expanded);
            this.Expander.Collapsed += new RoutedEventHandler(Expander_Collapsed);

            // The stack's Tag points back to this panel, so code holding only the stack can reach
            // its owning CategoryPanel.
            this.Stack.Tag = this;
        }


        /// <summary>
        /// Uses the collapsed hover brush, treating the pointer as still over the control;
        /// MouseLeave later swaps in the matching default brush.
        /// </summary>
        private void Expander_Collapsed(object sender, RoutedEventArgs e)
        {
            this.Expander.Background = new SolidColorBrush(AppearanceConstants.CategoryCollapsedHover);
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            this.Expander.Background = new SolidColorBrush(AppearanceConstants.CategoryExpandedHover);
        }

        private void Expander_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.Expander.IsExpanded)
                this.Expander.Background = new SolidColorBrush(AppearanceConstants.CategoryExpandedDefault);
            else
                this.Expander.Background = new SolidColorBrush(AppearanceConstants.CategoryCollapsedDefault);
        }

        private void Expander_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.Expander.IsExpanded)
                this.Expander.Background = new SolidColorBrush(AppearanceConstants.CategoryExpandedHover);
            else
                this.Expander.Background = new SolidColorBrush(AppearanceConstants.CategoryCollapsedHover);
        }

        public void AddTask(TaskLineItem task)
        {
            // Rows appear in the order they are added; WPF refuses to add an element that already
            // has a parent, so a row must be removed from another panel before it is added here.
            this.Stack.Children.Add(task);
        }

        public void RemoveTask(TaskLineItem task)
        {
            this.Stack.Children.Remove(task);
        }

        public void ClearAllTasks()
        {
            this.Stack.Children.Clear();
        }

        #endregion

    }

}
