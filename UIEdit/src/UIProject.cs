using System;
using System.Collections.Generic;
using UIEdit.Base;
using System.IO;
using System.Windows.Forms;

using TeapotWare.io;

namespace UIEdit
{
    /// <summary>
    /// Holds the layout, where it was last saved, and the folder its assets live in.
    /// </summary>
    public class UIProject
    {
        public BuildTarget TargetPlatform;

        internal string m_AssetsPath = "";
        string m_BuildPath = "";

        public string LastError = "";

        public SceneLayout MainDescr = new SceneLayout();

        public string LastPath = "";
        public string LastName = "tmp.uix";

        string TmpPath = "";

        public UIProject()
        {
            Clear();
        }

        /// <summary>
        /// Deletes the temp working folder and all its contents each time it runs, including on
        /// construction, then points the assets at a fresh folder inside it.
        /// </summary>
        public void Clear()
        {
            TmpPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tmp", "uiedit");

            DirectoryInfo di = new DirectoryInfo(TmpPath);

            if (di.Exists == true)
                di.Delete(true);

            di.Create();

            m_AssetsPath = System.IO.Path.Combine(di.FullName, "Assets");

            LastPath = "";
            MainDescr = new SceneLayout();
        }

        public bool Save(string p_Path)
        {
            bool res = true;

            string fullPath = p_Path;

            // handle relative noname project
            if (fullPath == "")
            {
                fullPath = LastPath;
            }
            else
            {           
                FileInfo fi = new FileInfo(p_Path);
                LastName = fi.Name;

                fullPath = Path.GetDirectoryName(fullPath);
            }

            // no previous saves
            if (fullPath == "")
                fullPath = TmpPath;

            // save as xml
            //
            res = MainDescr.SaveToFile(fullPath + "\\" + LastName);

            // no problem so far
            if (res == true && p_Path != "" && (fullPath != LastPath))
            {
                // Assets
                //
                DirectoryInfo sourceAssets = new DirectoryInfo(m_AssetsPath);

                // A layout that never had a picture has no assets to copy; a copy that fails
                // fails the save and keeps the assets where they were.
                try
                {
                    if (sourceAssets.Exists)
                        sourceAssets.CopyTo(fullPath + "\\Assets", true);
                }
                catch (Exception)
                {
                    return res = false;
                }

                m_AssetsPath = fullPath + "\\Assets";

                LastPath = fullPath;
            }

            return res;
        }

        public bool Load(string p_Path)
        {
            bool res = MainDescr.LoadFromFile(p_Path);

            if (res == true)
            {
                // Assets are expected in an Assets folder next to the loaded file.
                LastPath = Path.GetDirectoryName(p_Path);

                FileInfo fi = new FileInfo(p_Path);
                LastName = fi.Name;

                m_AssetsPath = LastPath + "\\Assets";
            }

            return res;
        }

        /// <summary>
        /// Copies a picture into the assets folder, where the layout finds it again by its file
        /// name. A picture taken from that folder stays as it is.
        /// </summary>
        public void AddImageToProject(string p_Path)
        {
            DirectoryInfo assets = Directory.CreateDirectory(m_AssetsPath);
            FileInfo dest = new FileInfo(Path.Combine(assets.FullName, Path.GetFileName(p_Path)));

            if (dest.FullName != new FileInfo(p_Path).FullName)
            {
                File.Copy(p_Path, dest.FullName, true);
            }
        }

        public int GetTotalItemsCount()
        {
            return 0;
        }
    }
}
