using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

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

    /// <summary>
    /// Lets BinaryFormatter make only the folder tree's own types from a folderTree blob, which
    /// comes from a file or a shared folder; any other type is refused.
    /// </summary>
    public class MyTreeNodeBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type != typeof(List<MyTreeNode<string>>) && type != typeof(MyTreeNode<string>) && type != typeof(MyTreeNode<string>[]))
            {
                throw new SerializationException(typeName);
            }
            return type;
        }
    }
}
