using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace MediumT.IO
{
    /// <summary>
    /// Reads and writes task files: one XML file of Task elements in list order.
    /// </summary>
    public static class TaskSerializer
    {
        /// <summary>
        /// Loads the tasks of a file written by SaveTasks.
        /// </summary>
        /// <param name="fileName">The task file to read</param>
        /// <param name="imageList">The icons by key; a task whose key is not there gets the missing image</param>
        /// <returns>The tasks in the order they were saved</returns>
        public static List<TaskLineItem> LoadTasks(string fileName, Dictionary<string, ImageSource> imageList)
        {
            List<TaskLineItem> tasks = new List<TaskLineItem>();
            XmlDocument document = new XmlDocument();
            document.Load(fileName);

            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Task"))
            {
                TaskLineItem task = new TaskLineItem(element.GetAttribute("Text"));
                // The constructor stamps now, and checking stamps the time of the click, so the
                // stored dates are set after each of them.
                task.CreationDate = XmlConvert.ToDateTime(element.GetAttribute("CreationDate"), XmlDateTimeSerializationMode.RoundtripKind);
                task.checkbox.IsChecked = XmlConvert.ToBoolean(element.GetAttribute("Done"));
                if (element.HasAttribute("CompletionDate"))
                {
                    task.CompletionDate = XmlConvert.ToDateTime(element.GetAttribute("CompletionDate"), XmlDateTimeSerializationMode.RoundtripKind);
                }

                string iconKey = element.GetAttribute("Icon");
                if (imageList.ContainsKey(iconKey))
                {
                    task.itemIcon.Source = imageList[iconKey];
                }
                else
                {
                    BitmapImage missingImage = new BitmapImage();
                    missingImage.BeginInit();
                    missingImage.StreamSource = Assembly.GetExecutingAssembly().GetManifestResourceStream("MediumT.Resources.MissingImage.png");
                    missingImage.EndInit();
                    task.itemIcon.Source = missingImage;
                }

                tasks.Add(task);
            }

            return tasks;
        }

        /// <summary>
        /// Writes the tasks to a file, replacing what it held.
        /// </summary>
        /// <param name="tasks">The tasks to write, in list order</param>
        /// <param name="fileName">The task file to write</param>
        public static void SaveTasks(List<TaskLineItem> tasks, string fileName)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("Tasks");
            document.AppendChild(root);

            foreach (TaskLineItem task in tasks)
            {
                XmlElement element = document.CreateElement("Task");
                element.SetAttribute("Text", task.TaskText);
                element.SetAttribute("Done", XmlConvert.ToString(task.checkbox.IsChecked == true));
                element.SetAttribute("CreationDate", XmlConvert.ToString(task.CreationDate, XmlDateTimeSerializationMode.RoundtripKind));
                if (task.CompletionDate != null)
                {
                    element.SetAttribute("CompletionDate", XmlConvert.ToString((DateTime)task.CompletionDate, XmlDateTimeSerializationMode.RoundtripKind));
                }
                // The key is the icon's source string, the key the images are stored under.
                element.SetAttribute("Icon", task.itemIcon.Source.ToString());
                root.AppendChild(element);
            }

            document.Save(fileName);
        }
    }
}
