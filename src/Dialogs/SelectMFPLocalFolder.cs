/*
 * Shows a folder tree built from the caller's node list under a fixed root item and returns the
 * chosen folder as a path. Top-level nodes named like the root are merged into it, the others
 * become its children, and every node's children are added recursively. OK rebuilds the path from
 * the selected item's tree ancestors, and cancel leaves the path empty.
 */
using MFPAdminInterface;
using System.Collections.Generic;
using MelmeNex.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectMFPLocalFolder.xaml
    /// </summary>
    public partial class SelectMFPLocalFolder : System.Windows.Window
    {

        /// <summary>
        /// Result read through GetSelectedPath(); empty after cancel or when OK is pressed with
        /// nothing selected.
        /// </summary>
        string selectedPath = string.Empty;

        public SelectMFPLocalFolder(List<MyTreeNode<string>> myfolderList)
        {
            InitializeComponent();
            this.okButton.title.Text = Properties.Resources.OkString;
            this.cancelButton.title.Text = Properties.Resources.CancelString;
            this.okButton.hitButton.Click += OnOkButton;
            this.cancelButton.hitButton.Click += OnCancelClick;
            this.title.Text = Properties.Resources.FolderString;
            InitFolderList(myfolderList);
        }

        private void InitFolderList(List<MyTreeNode<string>> myfolderList)
        {
            TreeViewItem initview = new TreeViewItem();
            initview.Header = "D:\\MFP\\";
            foreach (MyTreeNode<string> parentNode in myfolderList)
            {
                TreeViewItem parenttvi = new TreeViewItem();
                // A node whose name matches the root header adds its children straight under the
                // root item rather than creating a duplicate entry.
                if (parentNode.Name != "D:\\MFP\\")
                {
                    parenttvi.Header = parentNode.Name;
                    initview.Items.Add(parenttvi);
                }
                else
                {
                    parenttvi = initview;
                }

                AddSubFolders(parentNode, parenttvi);
            }

            this.folderList.Items.Add(initview);
        }

        private void AddSubFolders(MyTreeNode<string> currentTreeNode, TreeViewItem currentTvi)
        {
            // Recursion is depth-first, so a child's whole subtree is built before its next
            // sibling.
            foreach (var childNode in currentTreeNode.Children)
            {
                TreeViewItem tvi = new TreeViewItem();
                tvi.Header = childNode.Name;
                currentTvi.Items.Add(tvi);

                AddSubFolders(childNode, tvi);
            }
        }


        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            selectedPath = string.Empty;
            this.Close();
        }

        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            var selectedTvi = this.folderList.SelectedItem as TreeViewItem;
            if (selectedTvi != null)
            {
                selectedPath = GetSelectedPath(selectedTvi);
            }
            else
            {
                selectedPath = string.Empty;
            }
            // OK with no selection still sets DialogResult true, leaving the caller with an empty
            // path.
            this.DialogResult = true;
            this.Close();
        }


        internal string GetSelectedPath()
        {
            return selectedPath;
        }

        private string GetSelectedPath(UIElement element)
        {
            Stack<TreeViewItem> stackItem = new Stack<TreeViewItem>();

            TreeViewItem parent = element as TreeViewItem;
            TreeViewItem current = element as TreeViewItem;
            // Walks up the visual tree until there is no parent or the parent is not a UIElement,
            // pushing each TreeViewItem ancestor; the stack then enumerates from the outermost
            // item inward.
            while (element != null)
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                parent = element as TreeViewItem;
                if (parent != null)
                {
                    stackItem.Push(parent);
                }
            }

            string pathStr = "";
            int i = 0;
            // The first item, the root, is skipped, so the result is relative to it: selecting b
            // under a gives a\b, selecting a child of the root gives just its name, and selecting
            // the root itself gives its own header.
            foreach (TreeViewItem item in stackItem)
            {
                if (i > 0)
                {
                    pathStr = System.IO.Path.Combine(pathStr, item.Header.ToString());
                }
                i++;
            }

            pathStr = System.IO.Path.Combine(pathStr, current.Header.ToString());
            return pathStr;
        }
    }
}
