using System;

namespace UIEdit.Base
{
    /// <summary>
    /// A layout as saved in a .uix file: its root item, whose children are the layout's items.
    /// </summary>
    public class SceneLayout
    {
        public ItemInfo Root = new ItemInfo();

        /// <summary>
        /// The current root is replaced only when the whole file loads.
        /// </summary>
        public bool LoadFromFile(string p_Path)
        {
            ItemInfo root = new ItemInfo();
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
