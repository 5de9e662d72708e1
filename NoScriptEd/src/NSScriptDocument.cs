/*
 * Pairs a script with the file it lives in. A successful Save or Load updates Fullpath and
 * Shortname, while a failure leaves them unchanged. Save() with no path returns false when the
 * document has never been saved or loaded.
 */
using System.IO;


namespace NoScriptEd
{
    public class NSScriptDocument
    {
        public NoScriptAPI.NSScript Script = new NoScriptAPI.NSScript();
        public string Fullpath = "";
        public string Shortname = "";


        public bool Save()
        {
            if (Fullpath != "")
            {
                return Save(Fullpath);
            }

            return false;
        }

        public bool Save(string p_Path)
        {

            bool lRet = Script.SaveToFile(p_Path);
            if (lRet == true)
            {
                Fullpath = p_Path;
                // The folder and extension are dropped, e.g. scripts\main.txt becomes main.
                Shortname = Path.GetFileNameWithoutExtension(p_Path);
            }

            return lRet;
        }

        public bool Load(string p_Path)
        {
            bool lRet = Script.LoadFromFile(p_Path);
            if (lRet == true)
            {
                Fullpath = p_Path;
                Shortname = Path.GetFileNameWithoutExtension(p_Path);
            }
            return lRet;
        }

        /// <summary>
        /// Fullpath is left as it is, so Save() still writes to the previous path if one was set.
        /// </summary>
        internal void SetScript(NoScriptAPI.NSScript p_Script)
        {
            Script = p_Script;
            Shortname = Script.Name;
        }

    }
}
