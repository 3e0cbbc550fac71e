using System;
using System.Collections.Generic;

namespace MFPAdminInterface
{
    /// <summary>
    /// One folder of the controller's folder tree, with its sub folders. Serializable, so the tree
    /// travels as BinaryFormatter bytes in SaveSettings.folderTree.
    /// </summary>
    [Serializable]
    public class MyTreeNode<T>
    {
        public T Name;
        public List<MyTreeNode<T>> Children = new List<MyTreeNode<T>>();

        public MyTreeNode()
        {
        }

        public MyTreeNode(T name)
        {
            Name = name;
        }
    }
}
