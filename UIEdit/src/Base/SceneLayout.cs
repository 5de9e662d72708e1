using System;
using System.Drawing;

namespace UIEdit.Base
{
    /// <summary>
    /// A layout as saved in a .uix file: its root item, whose children are the layout's items.
    /// </summary>
    public class SceneLayout
    {
        public ItemInfo Root = NewRoot();

        /// <summary>
        /// The root stands for the editor's pane. A new root, and what a file leaves unset in it,
        /// is the pane as the editor first shows it: 640 by 480, grey.
        /// </summary>
        static ItemInfo NewRoot()
        {
            ItemInfo root = new ItemInfo();
            root.Width = 640;
            root.Height = 480;
            root.BackColor = Color.Gray;
            return root;
        }

        /// <summary>
        /// The current root is replaced only when the whole file loads.
        /// </summary>
        public bool LoadFromFile(string p_Path)
        {
            ItemInfo root = NewRoot();
            bool res = root.LoadFromFile(p_Path);

            if (res == true)
            {
                Root = root;
            }

            return res;
        }

        public bool SaveToFile(string p_Path)
        {
            try
            {
                Root.SaveToFile(p_Path);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
