using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;

using MediumT.Data;
using MediumT.IO;
using MediumT.Windows;

using Microsoft.Win32;

using Forms = System.Windows.Forms;

namespace MediumT
{
	public partial class Window1 : Window
	{

		#region Native API Declarations
		/// <summary>
		/// Registers a global hot key
		/// </summary>
		/// <param name="hwnd">Hotkey helper window</param>
		/// <param name="id">ID of the hot key we are registering</param>
		/// <param name="fsModifiers">Modifiers for the hot key</param>
		/// <param name="vk">The key for the hot key</param>
		/// <returns>0 when unsuccessful.</returns>
		[DllImport("user32", SetLastError = true)]
		static extern Int32 RegisterHotKey(IntPtr hwnd, Int32 id, Int32 fsModifiers, Int32 vk);

		/// <summary>
		/// Unregisters a global hot key
		/// </summary>
		/// <param name="hwnd">Hotkey helper window</param>
		/// <param name="id">ID of hot key to be unregistered</param>
		/// <returns>0 when unsuccessful.</returns>
		[DllImport("user32", SetLastError = true)]
		static extern Int32 UnregisterHotKey(IntPtr hwnd, int id);

		/// <summary>
		/// Registers a unique identifier that can be used for global hotkeys
		/// </summary>
		/// <param name="lpString">The string to register as an atom</param>
		/// <returns>0 when unsuccessful.</returns>
		[DllImport("kernel32", SetLastError = true)]
		static extern short GlobalAddAtom(string lpString);

		/// <summary>
		/// Cleans up the global atom registered with GlobalAddAtom
		/// </summary>
		/// <param name="nAtom">The atom to remove.</param>
		/// <returns>0 when unsuccessful.</returns>
		[DllImport("kernel32", SetLastError = true)]
		static extern short GlobalDeleteAtom(short nAtom);
		#endregion

		#region Hotkey declarations
		private const int MOD_ALT = 0x0001;
		private const int MOD_CONTROL = 0x0002;
		private const int MOD_SHIFT = 0x0004;
		private const int MOD_WIN = 0x0008;
		#endregion

		#region Private Member fields

		/// <summary>
		/// Stores the tasks we've loaded or added during this session
		/// </summary>
		private List<TaskLineItem> rawTaskList;

		/// <summary>
		/// Stores the available images we can use as icons.
		/// This is a key value pair where the string is the filename and the value is the image
		/// </summary>
		private Dictionary<string, ImageSource> imageList;

		/// <summary>
		/// Stores the Expander categories in the task list.
		/// These are stored by category name
		/// </summary>
		private Dictionary<string, CategoryPanel> categoryPanels;

		/// <summary>
		/// Stores whether certain categories are expanded.
		/// </summary>
		private Dictionary<string, bool> categoryPanelState;

		/// <summary>
		/// List of all categories
		/// </summary>
		private List<string> categoryList;

		private string hotKeyString = "MediumT";

		private string applicationDataFolder;
		private string applicationIconFolder;
		private string userDataFolder;
		private string userIconFolder;
		private string defaultIconFolder;

		private string userSettingFileName;
		private UserSettings userSettings;

		private BitmapImage missingImageIcon;

		private SaveFileDialog saveDialog = new SaveFileDialog();
		private OpenFileDialog openDialog = new OpenFileDialog();

		private Forms.NotifyIcon trayIcon;
		private short hotKeyId;

		private HotkeyHelperWindow hotkeyHelper;
		private System.Timers.Timer autosaveTimer;

		private Boolean listIsDirty;

		private About aboutWindow;
		private DonationInfo donationInfoWindow;

		private String lastLoadedFile;

		#endregion Private Member fields

		#region Properties
		/// <summary>
		/// Indicates the state of the list.
		/// True - means the list has been changed by user but not yet saved
		/// False - means the list has been saved since the last change
		/// </summary>
		public Boolean ListIsDirty
		{
			get
			{
				return listIsDirty;
			}
			set
			{
				// Setting this property also refreshes the status bar star and the task count. Any
				// change to the task list should set it so the count stays current.
				listIsDirty = value;

				if (listIsDirty)
				{
					dirtyIcon.Visibility = System.Windows.Visibility.Visible;
				}
				else
				{
					dirtyIcon.Visibility = System.Windows.Visibility.Hidden;
				}

				RecountTasks();
			}
		}

		#endregion Properties

		public Window1()
		{
			InitializeComponent();

			rawTaskList = new List<TaskLineItem>();
			categoryPanels = new Dictionary<string, CategoryPanel>();
			categoryPanelState = new Dictionary<string, bool>();
			categoryList = new List<string>();

			// Program initialization 
			trayIcon = new Forms.NotifyIcon();
			trayIcon.Icon = System.Drawing.Icon.FromHandle(Properties.Resources.page_white_edit.GetHicon());
			trayIcon.Visible = true;
			trayIcon.Text = "MediumT";

			// Load directory names
			applicationDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Settings.Default.ApplicationFolder);
			applicationIconFolder = Path.Combine(applicationDataFolder, Properties.Settings.Default.IconFolder);
			userDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Properties.Settings.Default.ApplicationFolder);
			userIconFolder = Path.Combine(userDataFolder, Properties.Settings.Default.IconFolder);

			defaultIconFolder = Properties.Settings.Default.DefaultIconFolder;

			// Initialize data directories
			if (Directory.Exists(applicationDataFolder) == false)
			{
				Directory.CreateDirectory(applicationDataFolder);
			}

			if (Directory.Exists(applicationIconFolder) == false)
			{
				// Default icons are copied only when the application icon folder is first created,
				// so a later change to the default folder does not reach an existing install.
				Directory.CreateDirectory(applicationIconFolder);

				// Copy default resources
				String[] files = Directory.GetFiles(defaultIconFolder);

				foreach (String s in files)
				{
					String filename = Path.GetFileName(s);
					String destination = Path.Combine(applicationIconFolder, filename);

					// A failed copy, such as an existing destination or a locked file, is
					// swallowed so the remaining files still copy.
					try
					{
						File.Copy(s, destination);
					}
					catch (Exception)
					{
					}
				}
			}

			if (Directory.Exists(userDataFolder) == false)
			{
				Directory.CreateDirectory(userDataFolder);
			}

			if (Directory.Exists(userIconFolder) == false)
			{
				Directory.CreateDirectory(userIconFolder);
			}

			// Load user settings
			XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(UserSettings));

			userSettingFileName = Path.Combine(userDataFolder, Properties.Settings.Default.UserSettingsFileName);

			if (File.Exists(userSettingFileName))
			{
				using (Stream settingsStream = File.Open(userSettingFileName, FileMode.Open))
				{
					// If the file deserializes to something other than UserSettings, the cast
					// yields null.
					userSettings = ser.Deserialize(settingsStream) as UserSettings;
				}
			}
			else
			{
				userSettings = new UserSettings();
				userSettings.HideCompletedTasks = Properties.UserDefaults.Default.HideCompletedTasks;
				userSettings.TaskGroupingOption = (TaskGroupingOption)Properties.UserDefaults.Default.TaskGroupingOption;

				// On first run the defaults are written out, so later starts take the deserialize
				// branch.
				using (Stream settingsStream = File.Open(userSettingFileName, FileMode.Create))
				{
					ser.Serialize(settingsStream, userSettings);
				}
			}

			// Must run before LoadTasks. InsertTaskForView reads the View menu check states, and
			// GetOrCreateCategory reads categoryPanelState to restore each expander.
			SetDefaultStateFromSettings();

			imageList = new Dictionary<string, ImageSource>();
			LoadImages();
			LoadTasks();
			// Set after loading so the star is hidden and the count is shown even when no task
			// file exists.
			ListIsDirty = false;

			// Index 0 needs at least one entry. LoadImages adds a fallback entry when both icon
			// folders are empty.
			imageComboBox.SelectedIndex = 0;

			// Register events
			addButton.Click += new RoutedEventHandler(addButton_Click);
			taskEntry.Loaded += new RoutedEventHandler(taskEntry_Loaded);
			Closed += new EventHandler(Window1_Closed);

			StateChanged += new EventHandler(Window1_StateChanged);
			trayIcon.MouseDoubleClick += new Forms.MouseEventHandler(trayIcon_MouseDoubleClick);

			autosaveTimer = new System.Timers.Timer();
			// 120000 ms is two minutes. With AutoReset the timer keeps firing every two minutes,
			// but a save only happens when the list is dirty.
			autosaveTimer.Interval = 120000;
			autosaveTimer.Elapsed += new System.Timers.ElapsedEventHandler(autosaveTimer_Elapsed);
			autosaveTimer.AutoReset = true;
			autosaveTimer.Start();

			hotkeyHelper = new HotkeyHelperWindow();

			// The atom for the fixed string serves as the hot key id. The same id must reach
			// UnregisterHotKey when the window closes, so it is kept in a field.
			hotKeyId = GlobalAddAtom(hotKeyString);

			// Registers Win+Z against the helper window's handle. The press arrives as
			// HotkeyPressed on that helper, not as a key event on this window. The return value is
			// not checked.
			RegisterHotKey(hotkeyHelper.Handle, hotKeyId, MOD_WIN, (int)Forms.Keys.Z);
			hotkeyHelper.HotkeyPressed += new EventHandler(hotkeyHelper_HotkeyPressed);
		}

		void autosaveTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (ListIsDirty)
			{
				// Elapsed runs on a thread-pool thread. SaveTasks reaches WPF controls through the
				// ListIsDirty setter, so it must run on the dispatcher. Invoke blocks the timer
				// thread until the save finishes.
				Dispatcher.Invoke(new Action(
					() => SaveTasks()
				));
			}
		}

		void hotkeyHelper_HotkeyPressed(object sender, EventArgs e)
		{
			if (WindowState == System.Windows.WindowState.Minimized)
			{
				this.WindowState = System.Windows.WindowState.Normal;
				this.ShowInTaskbar = true;
			}

			this.Activate();
			taskEntry.Focus();
		}

		void trayIcon_MouseDoubleClick(object sender, Forms.MouseEventArgs e)
		{
			if (WindowState == System.Windows.WindowState.Minimized)
			{
				this.WindowState = System.Windows.WindowState.Normal;
			}

			this.Activate();
		}

		void Window1_StateChanged(object sender, EventArgs e)
		{
			if (WindowState == System.Windows.WindowState.Minimized)
			{
				this.ShowInTaskbar = false;
			}
			else
			{
				this.ShowInTaskbar = true;
			}
		}

		void Window1_Closed(object sender, EventArgs e)
		{
			XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(UserSettings));
			
			// Save user settings
			userSettings.WindowX = (int)this.Left;
			userSettings.WindowY = (int)this.Top;
			userSettings.WindowWidth = (int)this.Width;
			userSettings.WindowHeight = (int)this.Height;
			userSettings.HideCompletedTasks = this.hideCompletedItem.IsChecked;

			if (this.viewByCategoryItem.IsChecked)
			{
				userSettings.TaskGroupingOption = TaskGroupingOption.GroupedByCategory;
			}
			else
			{
				userSettings.TaskGroupingOption = TaskGroupingOption.Ungrouped;
			}

			// The saved list is rebuilt from the dictionary, so it includes every category seen
			// this session, even ones no longer shown.
			userSettings.CategoryStates.Clear();
			foreach (string s in this.categoryPanelState.Keys)
			{
				CategoryStateProxy csp = new CategoryStateProxy();
				csp.CategoryName = s;
				csp.CategoryState = this.categoryPanelState[s];
				userSettings.CategoryStates.Add(csp);
			}

			using (Stream settingsStream = File.Open(userSettingFileName, FileMode.Create))
			{
				ser.Serialize(settingsStream, userSettings);
			}

			trayIcon.Visible = false;

			// Uses the same atom id that was registered in the constructor, then releases the atom.
			UnregisterHotKey(hotkeyHelper.Handle, hotKeyId);
			GlobalDeleteAtom(hotKeyId);
		}

		private void taskEntry_Loaded(object sender, RoutedEventArgs e)
		{
			// The editable ComboBox's inner TextBox exists only once its template is applied,
			// which is why this is looked up in Loaded rather than in the constructor.
			TextBox target = (TextBox)taskEntry.Template.FindName("PART_EditableTextBox", taskEntry);
			target.PreviewTextInput += new TextCompositionEventHandler(taskEntryTextBox_PreviewTextInput);
			target.PreviewKeyDown += new KeyEventHandler(taskEntryTextBox_PreviewKeyDown);
		}

		private void taskEntryTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				CreateTask(taskEntry.Text, ((System.Windows.Controls.Image)(imageComboBox.SelectedItem)).Source);
				taskEntry.Text = "";
			}
		}

		private void taskEntryTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			TextBox tb = sender as TextBox;

			// A typed ':' is swallowed and ": " is appended to the end of the text, wherever the
			// caret was. The caret is then moved to the end. For example, "Work" becomes "Work: ".
			if (e.Text == ":")
			{
				tb.Select(0, 0);
				tb.Text += ": ";
				tb.CaretIndex = tb.Text.Length;
				e.Handled = true;
			}
		}

		private void expander_MouseEnter(object sender, MouseEventArgs e)
		{
			Expander target = sender as Expander;

			GradientStopCollection myGradientStops = new GradientStopCollection();
			myGradientStops.Add(new GradientStop(System.Windows.SystemColors.ActiveCaptionColor, 0.0));
			myGradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(255, 235, 235, 235), 1.0));

			LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush(myGradientStops, 90.0);

			target.Background = myLinearGradientBrush;
		}

		/// <summary>
		/// Loads all of the available images from disk
		/// into a comboBox that can be used to assign an
		/// image to a task.
		/// </summary>
		private void LoadImages()
		{
			String[] images = Directory.GetFiles(applicationIconFolder);

			foreach (String s in images)
			{
				BitmapImage bi = new BitmapImage(new Uri(s));
				Image img = new Image();
				img.Source = bi;

				// Store our list of images
				imageList.Add(img.Source.ToString(), img.Source);
				// Add image to combo box
				imageComboBox.Items.Add(img);
			}

			images = Directory.GetFiles(userIconFolder);

			foreach (String s in images)
			{
				BitmapImage bi = new BitmapImage(new Uri(s));
				Image img = new Image();
				img.Source = bi;

				// Store our list of images
				imageList.Add(img.Source.ToString(), img.Source);
				// Add image to combo box
				imageComboBox.Items.Add(img);
			}

			// Fallback for when both folders hold no images. It shows the first default file, or
			// an empty BitmapImage if there are none. The fallback is put into imageList too, so
			// the task editor has an icon to select.
			if (imageList.Count == 0)
			{
				images = Directory.GetFiles(defaultIconFolder);

				if (images.Length == 0)
				{
					BitmapImage bi = new BitmapImage();
					Image img = new Image();
					img.Source = bi;
					imageList.Add(img.Source.ToString(), img.Source);
					imageComboBox.Items.Add(img);
				}
				else
				{
					BitmapImage bi = new BitmapImage(new Uri(images[0]));
					Image img = new Image();
					img.Source = bi;
					imageList.Add(img.Source.ToString(), img.Source);
					imageComboBox.Items.Add(img);
				}
			}

			// Built from an embedded resource stream, so it does not depend on any icon folder on
			// disk.
			missingImageIcon = new BitmapImage();
			missingImageIcon.BeginInit();
			missingImageIcon.StreamSource = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("MediumT.Resources.MissingImage.png");
			missingImageIcon.EndInit();
		}

		/// <summary>
		/// Populates a combo box with the instantiated images in the Window
		/// </summary>
		/// <param name="target">ComboBox to populate</param>
		/// <param name="matchDefault">The URL defaut value to search for and select</param>
		/// <returns>0 if no default, or array position of default</returns>
		private int PopulateComboBoxWithImages(ComboBox target, String matchDefault)
		{
			// Stays 0 when no image matches, so the editor then selects the first icon.
			int retVal = 0;
			int currentCount = 0;

			foreach (String s in imageList.Keys)
			{
				Image img = new Image();
				img.Source = imageList[s];

				target.Items.Add(img);

				if (img.Source.ToString() == matchDefault)
					retVal = currentCount;

				currentCount++;
			}

			return retVal;
		}

		private void LoadTasks()
		{
			String userTaskFileName = Path.Combine(userDataFolder, Properties.Settings.Default.TaskFileName);

			// From here on, saves go back to the default task file.
			lastLoadedFile = userTaskFileName;

			if (File.Exists(userTaskFileName))
			{
				// imageList is passed in so loaded tasks can be given icons by their stored keys.
				List<TaskLineItem> loadedList = TaskSerializer.LoadTasks(userTaskFileName, imageList);

				foreach (TaskLineItem tli in loadedList)
				{
					this.rawTaskList.Add(tli);
					InsertTaskForView(tli);
				}

				ListIsDirty = false;
			}
		}

		private void exportTaskList_Click(object sender, RoutedEventArgs e)
		{
			Nullable<bool> result = saveDialog.ShowDialog(this);

			if (result.HasValue && result.Value)
			{
				TaskSerializer.SaveTasks(rawTaskList, saveDialog.FileName);
			}
		}

		private void openExternalTaskList_Click(object sender, RoutedEventArgs e)
		{
			Nullable<bool> result = openDialog.ShowDialog(this);

			if (result.HasValue && result.Value)
			{
				// Clear out our current list
				ClearTaskList();
				rawTaskList.Clear();
				List<TaskLineItem> loadedList = TaskSerializer.LoadTasks(openDialog.FileName, imageList);

				foreach (TaskLineItem tli in loadedList)
				{
					InsertTaskForView(tli);
					rawTaskList.Add(tli);
				}

				ListIsDirty = false;

				MessageBoxResult saveAsDefault = System.Windows.MessageBox.Show(this, "Do you want to replace your default task list with the tasks you've just imported? (If you say 'Yes', your current default list of tasks will be overwritten)", "Replace tasks?", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);

				// Answering No makes the imported file the save target, so later saves and
				// autosaves write to it. Answering Yes points saving at the default file and
				// overwrites it at once.
				if (saveAsDefault == System.Windows.MessageBoxResult.No)
				{
					lastLoadedFile = openDialog.FileName;
				}
				else
				{
					lastLoadedFile = Path.Combine(userDataFolder, Properties.Settings.Default.TaskFileName);
					SaveTasks();
				}
			}

		}

		private void SaveTasks()
		{
			// Writes to whichever file was last loaded or imported. No dialog is shown here.
			TaskSerializer.SaveTasks(rawTaskList, lastLoadedFile);
			ListIsDirty = false;
		}

		/// <summary>
		/// This method will return a CategoryPanel for a particular expander.
		/// If one doesn't exist, it will create it and return it.
		/// </summary>
		/// <param name="categoryName">The name of the category to create.</param>
		/// <returns> CategoryPanel </returns>
		private CategoryPanel GetOrCreateCategory(string categoryName)
		{
			// The trimmed name is the key, so "Work" and "Work " share one panel, one saved state
			// and one suggestion entry.
			categoryName = categoryName.Trim();

			CategoryPanel retVal = null;

			if (categoryPanels.ContainsKey(categoryName))
			{
				// If it exists already
				retVal = categoryPanels[categoryName];
			}
			else
			{
				// Create a new category
				retVal = new CategoryPanel(categoryName);
				// The Tag carries the category name back to the Expanded and Collapsed handlers,
				// which use it as the state key.
				retVal.Expander.Tag = categoryName;
				retVal.Expander.Expanded += new RoutedEventHandler(Expander_Expanded);
				retVal.Expander.Collapsed += new RoutedEventHandler(Expander_Collapsed);

				categoryPanels.Add(categoryName, retVal);
				this.stackPanel1.Children.Add(categoryPanels[categoryName]);
			}

			// Now we have to set the value of the expander, if it's expanded at Startup
			if (categoryPanelState.ContainsKey(categoryName))
			{
				retVal.Expander.IsExpanded = categoryPanelState[categoryName];
			}
			else
			{
				categoryPanelState.Add(categoryName, false);
			}

			// Create our list of categories
			if (!categoryList.Contains(categoryName))
			{
				categoryList.Add(categoryName);
			}

			// And update the item editor
			if (!taskEntry.Items.Contains(categoryName))
			{
				this.taskEntry.Items.Add(categoryName);
			}

			return categoryPanels[categoryName];
		}

		private void Expander_Collapsed(object sender, RoutedEventArgs e)
		{
			Expander itemExpander = (Expander)sender;
			// Tag is the trimmed category name set in GetOrCreateCategory.
			this.categoryPanelState[itemExpander.Tag.ToString()] = false;
		}

		private void Expander_Expanded(object sender, RoutedEventArgs e)
		{
			Expander itemExpander = (Expander)sender;
			this.categoryPanelState[itemExpander.Tag.ToString()] = true;
		}

		/// <summary>
		/// Creates a new TaskLineItem and stores it in the list.
		/// </summary>
		private void CreateTask(String task, ImageSource imageSource)
		{
			CreateTask(task, imageSource, false);
		}

		/// <summary>
		/// Creates a new TaskLineItem and stores it in the list.
		/// </summary>
		private void CreateTask(String task, ImageSource imageSource, Boolean checkState)
		{
			TaskLineItem tli = new TaskLineItem(task);
			tli.itemIcon.Source = imageSource;
			tli.checkbox.IsChecked = checkState;
			InsertTaskForView(tli);
			rawTaskList.Add(tli);

			ListIsDirty = true;
		}

		private void InsertTaskForView(TaskLineItem item)
		{
			String category = item.Category;

			// Completed tasks hidden by this check stay in rawTaskList. They are still saved and
			// counted, just not displayed.
			if (hideCompletedItem.IsChecked == true && item.checkbox.IsChecked == true)
			{
				return;
			}

			// A task with no category, or any task while the ungrouped view is on, goes into the
			// flat stack.
			if (category == "" || viewUngroupedItem.IsChecked == true)
			{
				// If view uncategorized, or if an item doesn't have a category
				uncategorizedStack.Children.Add(item);
			}
			else
			{
				GetOrCreateCategory(category).AddTask(item);
			}

			// Register events
			item.MouseUp -= new MouseButtonEventHandler(item_MouseUp);
			item.MouseDown -= new MouseButtonEventHandler(item_MouseDown);
			item.MouseDown += new MouseButtonEventHandler(item_MouseDown);
			item.MouseUp += new MouseButtonEventHandler(item_MouseUp);
			item.checkbox.Checked -= new RoutedEventHandler(item_checkbox_Checked);
			item.checkbox.Unchecked -= new RoutedEventHandler(item_checkbox_Unchecked);
			item.checkbox.Checked += new RoutedEventHandler(item_checkbox_Checked);
			item.checkbox.Unchecked += new RoutedEventHandler(item_checkbox_Unchecked);
		}

		private void item_checkbox_Unchecked(object sender, RoutedEventArgs e)
		{
			ListIsDirty = true;
		}

		void item_checkbox_Checked(object sender, RoutedEventArgs e)
		{
			// The checkbox's Tag is expected to hold its TaskLineItem. Without it, nothing is
			// removed and only the dirty flag is set.
			TaskLineItem tli = (sender as System.Windows.Controls.CheckBox).Tag as TaskLineItem;
			if (tli != null && hideCompletedItem.IsChecked == true && tli.Parent != null)
			{
				StackPanel s = tli.Parent as StackPanel;
				s.Children.Remove(tli);

				// If removing the item has made our StackPanel empty,
				// then we can get rid of it.
				if (s.Children.Count == 0 && s != this.uncategorizedStack && s != this.stackPanel1)
				{
					this.stackPanel1.Children.Remove(s.Tag as CategoryPanel);
					this.categoryPanels.Remove((s.Tag as CategoryPanel).CategoryName);
				}
			}

			ListIsDirty = true;
		}

		private void item_MouseUp(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount == 1)
			{
				if (e.ChangedButton == MouseButton.Right)
				{
					// Grab the original item
					TaskLineItem originalItem = sender as TaskLineItem;

					// Create new task editor
					TaskItemEditor itemEditor = new TaskItemEditor();
					itemEditor.TargetItem = originalItem;
					itemEditor.editItemText.Text = originalItem.TaskText;
					itemEditor.editItemText.KeyDown += new KeyEventHandler(editItemText_KeyDown);
					int defaultIcon = PopulateComboBoxWithImages(itemEditor.editIcon, originalItem.itemIcon.Source.ToString());
					itemEditor.editIcon.SelectedIndex = defaultIcon;
					itemEditor.deleteButton.Click += new RoutedEventHandler(deleteButton_Click);
					itemEditor.saveTaskEditsButton.Click += new RoutedEventHandler(saveTaskEditsButton_Click);
					itemEditor.cancelTaskEditsButton.Click += new RoutedEventHandler(cancelTaskEditsButton_Click);

					// Hide the original TaskItem
					originalItem.Visibility = System.Windows.Visibility.Hidden;

					// Inject the new element in
					StackPanel parent = originalItem.Parent as StackPanel;
					parent.Children.Insert(parent.Children.IndexOf(originalItem), itemEditor);
				}
			}
		}

		void cancelTaskEditsButton_Click(object sender, RoutedEventArgs e)
		{
			Button cancelButton = sender as Button;
			// The editor is reached by walking Parent from the button: Button, then Grid, then
			// TaskItemEditor. The editor's layout must keep that nesting or this cast yields null.
			Grid editButtonGrid = cancelButton.Parent as Grid;
			TaskItemEditor itemEditor = editButtonGrid.Parent as TaskItemEditor;
			StackPanel itemContainer = itemEditor.TargetItem.Parent as StackPanel;

			// Show the original item panel
			itemEditor.TargetItem.Visibility = Visibility.Visible;
			itemContainer.Children.Remove(itemEditor);
		}

		void deleteButton_Click(object sender, RoutedEventArgs e)
		{
			Button deleteButton = sender as Button;
			Grid editButtonGrid = deleteButton.Parent as Grid;
			TaskItemEditor itemEditor = editButtonGrid.Parent as TaskItemEditor;
			StackPanel itemContainer = itemEditor.TargetItem.Parent as StackPanel;

			// Delete original item panel
			itemContainer.Children.Remove(itemEditor);
			DeleteTask(itemEditor.TargetItem);
		}

		void DeleteTask(TaskLineItem item)
		{
			StackPanel parent = item.Parent as StackPanel;
			parent.Children.Remove(item);
			rawTaskList.Remove(item);
			ListIsDirty = true;
		}

		void editItemText_KeyDown(object sender, KeyEventArgs e)
		{
			bool closeEditor = false;
			// Grab the needed objects
			TextBox input = sender as TextBox;
			Grid buttonGrid = input.Parent as Grid;
			TaskItemEditor itemEditor = buttonGrid.Parent as TaskItemEditor;

			if (e.Key == Key.Return)
			{
				// Enter applies the text and icon just as the save button does. Escape closes the
				// editor without changes.
				itemEditor.TargetItem.TaskText = itemEditor.editItemText.Text;
				itemEditor.TargetItem.itemIcon.Source = ((Image)(itemEditor.editIcon.SelectedItem)).Source;
				closeEditor = true;
				ListIsDirty = true;
			}
			else if (e.Key == Key.Escape)
			{
				closeEditor = true;
			}

			if (closeEditor)
			{
				StackPanel parent = itemEditor.TargetItem.Parent as StackPanel;
				// Make the original visible again
				itemEditor.TargetItem.Visibility = Visibility.Visible;
				parent.Children.Remove(itemEditor);
			}
		}

		private void item_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount == 1)
			{
				TaskLineItem tli = (TaskLineItem)sender;

				// done toggle
				if (e.ChangedButton == MouseButton.Left)
				{
					// Toggle the actual checkbox
					tli.checkbox.IsChecked = !tli.checkbox.IsChecked;

					// Delete the item if we're clearing completed tasks and the user
					// marks one complete
					if (tli.checkbox.IsChecked == true && hideCompletedItem.IsChecked == true && tli.Parent != null)
					{
						((StackPanel)(tli.Parent)).Children.Remove(tli);
					}

					ListIsDirty = true;
				}
			}
		}

		private void saveList_Click(object sender, RoutedEventArgs e)
		{
			SaveTasks();
		}

		private void addButton_Click(object sender, RoutedEventArgs e)
		{
			AddTask();
		}

		private void AddTask()
		{
			CreateTask(taskEntry.Text, ((System.Windows.Controls.Image)(imageComboBox.SelectedItem)).Source);
			taskEntry.Text = "";
		}

		private void item_MouseLeave(object sender, MouseEventArgs e)
		{
			TaskLineItem tli = (TaskLineItem)sender;
			tli.Background = null;
		}

		private void item_MouseEnter(object sender, MouseEventArgs e)
		{
			TaskLineItem tli = (TaskLineItem)sender;
			tli.Background = System.Windows.Media.Brushes.SkyBlue;
		}

		private void modifyApplicationIcons_Click(object sender, RoutedEventArgs e)
		{
			// Open the explorer window to the icon directory
			System.Diagnostics.Process.Start("explorer.exe", applicationIconFolder);
		}

		private void modifyUserIcons_Click(object sender, RoutedEventArgs e)
		{
			// Open the explorer window to the icon directory
			System.Diagnostics.Process.Start("explorer.exe", userIconFolder);
		}

		/// <summary>
		/// Removes all items from the current list displayed to user
		/// </summary>
		private void ClearTaskList()
		{
			this.uncategorizedStack.Children.Clear();
			this.stackPanel1.Children.Clear();
			// The category panels are dropped so they are recreated on rebuild. categoryPanelState
			// is kept so expand states survive the rebuild.
			this.categoryPanels.Clear();
		}

		private void RebuildTaskList()
		{
			ClearTaskList();

			foreach (TaskLineItem tli in rawTaskList)
			{
				// Tasks inside category panels stay children of those panels after ClearTaskList.
				// Each task must be detached first, since a WPF element can have only one parent.
				if (tli.Parent != null)
				{
					(tli.Parent as StackPanel).Children.Remove(tli);
				}
				InsertTaskForView(tli);
			}
		}

		private void viewUngroupedItem_Click(object sender, RoutedEventArgs e)
		{
			// The two checkable items are kept mutually exclusive by hand, like a radio pair.
			viewByCategoryItem.IsChecked = false;

			RebuildTaskList();
		}

		private void viewByCategoryItem_Click(object sender, RoutedEventArgs e)
		{
			viewUngroupedItem.IsChecked = false;

			RebuildTaskList();
		}

		private void exit_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void RecountTasks()
		{
			int itemsDone = 0;
			foreach (TaskLineItem tli in rawTaskList)
			{
				// IsChecked is a nullable bool, so null counts as not completed.
				if (tli.checkbox.IsChecked == true)
				{
					itemsDone++;
				}
			}

			taskCount.Text = String.Format("{0} Tasks / {1} Completed",
				rawTaskList.Count,
				itemsDone);
		}

		private void hideCompletedItem_Click(object sender, RoutedEventArgs e)
		{
			RebuildTaskList();
		}

		private void aboutItem_Click(object sender, RoutedEventArgs e)
		{
			// Each window is created once and reused. Show is called only when it is not visible;
			// otherwise the existing window is brought forward.
			if (aboutWindow == null)
			{
				aboutWindow = new About();
				aboutWindow.Owner = this;
				aboutWindow.Closed += new EventHandler(aboutWindow_Closed);
			}

			if (aboutWindow.Visibility == System.Windows.Visibility.Visible)
			{
				aboutWindow.Activate();
			}
			else
			{
				aboutWindow.Show();
			}
		}

		void aboutWindow_Closed(object sender, EventArgs e)
		{
			// A closed window can't be shown again, so the next click creates a new one.
			aboutWindow = null;
		}

		private void SetDefaultStateFromSettings()
		{
			this.hideCompletedItem.IsChecked = userSettings.HideCompletedTasks;
			if (userSettings.TaskGroupingOption == TaskGroupingOption.GroupedByCategory)
			{
				this.viewByCategoryItem.IsChecked = true;
			}
			else
			{
				this.viewUngroupedItem.IsChecked = true;
			}

			if (userSettings.WindowWidth > 0 && userSettings.WindowHeight > 0)
			{
				this.Left = userSettings.WindowX;
				this.Top = userSettings.WindowY;
				this.Width = userSettings.WindowWidth;
				this.Height = userSettings.WindowHeight;
			}

			// Saved states are merged into the dictionary before any category panel exists.
			// GetOrCreateCategory later applies them.
			foreach (CategoryStateProxy csp in userSettings.CategoryStates)
			{
				if (categoryPanelState.ContainsKey(csp.CategoryName))
				{
					categoryPanelState[csp.CategoryName] = csp.CategoryState;
				}
				else
				{
					categoryPanelState.Add(csp.CategoryName, csp.CategoryState);
				}
			}
		}

		private void saveTaskEditsButton_Click(object sender, RoutedEventArgs e)
		{
			Button saveEditsButton = sender as Button;
			Grid editButtonGrid = saveEditsButton.Parent as Grid;
			TaskItemEditor itemEditor = editButtonGrid.Parent as TaskItemEditor;

			itemEditor.TargetItem.TaskText = itemEditor.editItemText.Text;
			itemEditor.TargetItem.itemIcon.Source = ((Image)(itemEditor.editIcon.SelectedItem)).Source;
			ListIsDirty = true;

			// Remove the editor
			StackPanel itemContainer = itemEditor.TargetItem.Parent as StackPanel;
			itemEditor.TargetItem.Visibility = Visibility.Visible;
			itemContainer.Children.Remove(itemEditor);
		}

		private void donateNowItem_Click(object sender, RoutedEventArgs e)
		{
			System.Diagnostics.Process.Start(Properties.Settings.Default.DefaultURL);
		}

		private void moreInfoItem_Click(object sender, RoutedEventArgs e)
		{
			if (donationInfoWindow == null)
			{
				donationInfoWindow = new DonationInfo();
				donationInfoWindow.Owner = this;
				donationInfoWindow.Closed += new EventHandler(donationInfoWindow_Closed);
			}

			if (donationInfoWindow.Visibility == System.Windows.Visibility.Visible)
			{
				donationInfoWindow.Activate();
			}
			else
			{
				donationInfoWindow.Show();
			}
		}

		void donationInfoWindow_Closed(object sender, EventArgs e)
		{
			// A closed window can't be shown again, so the next click creates a new one.
			donationInfoWindow = null;
		}

		private void foundBugItem_Click(object sender, RoutedEventArgs e)
		{
			System.Diagnostics.Process.Start(Properties.Settings.Default.BugSubmissionURL);
		}

		private void checkForUpdatesItem_Click(object sender, RoutedEventArgs e)
		{
			XmlTextReader reader = null;

			bool isFirstNode = true;
			bool isValidXml = true;

			int majorVersion = 0;
			int minorVersion = 0;

			try
			{
				// Load and parse the url
				reader = new XmlTextReader(Properties.Settings.Default.UpdatesURL);
				// DTDs are ignored, so a DOCTYPE in the fetched document neither stops parsing nor
				// is processed.
				reader.DtdProcessing = DtdProcessing.Ignore;

				// Read opens the URL, so an unreachable or broken document throws here and marks
				// the data invalid. CurrentVersion counts only after a MediumTVersionInfo element
				// has been seen.
				while (isValidXml && reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (isFirstNode == false)
						{
							if (reader.Name == "CurrentVersion")
							{
								try
								{
									// A missing or non-numeric attribute throws here. That marks the
									// data invalid, and no result is shown.
									majorVersion = int.Parse(reader.GetAttribute("Major"));
									minorVersion = int.Parse(reader.GetAttribute("Minor"));
								}
								catch (Exception)
								{
									isValidXml = false;
								}
							}
						}
						else
						{
							if (reader.Name == "MediumTVersionInfo")
							{
								isFirstNode = false;
							}
						}
					}
				}
			}
			catch (Exception)
			{
				isValidXml = false;
			}

			// Close is wrapped because the reader may be null when construction failed.
			try
			{
				reader.Close();
			}
			catch (Exception)
			{
			}

			if (isValidXml)
			{
				if (majorVersion > Properties.Settings.Default.MajorVersion ||
					(majorVersion == Properties.Settings.Default.MajorVersion && minorVersion > Properties.Settings.Default.MinorVersion))
				{
					MessageBoxResult result =
					System.Windows.MessageBox.Show(this, String.Format("The most recent version of MediumT is {0}.{1}\nYour version is {2}.{3}\n\nWould you like to visit the MediumT site to download the newest version?", majorVersion, minorVersion, Properties.Settings.Default.MajorVersion, Properties.Settings.Default.MinorVersion), "Check for updates", MessageBoxButton.YesNo, MessageBoxImage.Warning);

					if (result == System.Windows.MessageBoxResult.Yes)
					{
						System.Diagnostics.Process.Start(Properties.Settings.Default.DownloadURL);
					}
				}
				else
				{
					System.Windows.MessageBox.Show(this, "There are no updates available for MediumT at this time.", "Check for updates", MessageBoxButton.OK, MessageBoxImage.Information);
				}
			}
		}
	}
}
