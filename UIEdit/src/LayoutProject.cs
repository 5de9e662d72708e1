/*
 * Wraps a SceneLayout and remembers where it came from. A successful LoadFromFile records the path
 * and its directory, and Save writes back to that recorded path, which stays empty until a load
 * succeeds.
 */
using System.IO;
using UIEdit.Base;

namespace UIEdit
{
    public class LayoutProject
    {
        public void AddImageToProject( string p_Path )
        {
            
        }

        public void CompileProject()
        {
        }

        public void TestProject()
        { 
        }

        public bool LoadFromFile( string p_Path )
        {
            bool retVal = LayoutDescr.LoadFromFile( p_Path );
            if (retVal)
            {
                // A failed load leaves the previously recorded path and directory in place.
                m_ProjectPath = p_Path;
                m_ProjectDir = new FileInfo( m_ProjectPath ).Directory;
            }
            return retVal;
        }

        public bool Save()
        {
            return LayoutDescr.SaveToFile( m_ProjectPath );
        }

        string m_ProjectPath = "";
        DirectoryInfo m_ProjectDir;
        public SceneLayout LayoutDescr = new SceneLayout();
    }
}
