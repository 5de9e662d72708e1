/*
 * Runs the script file named by the first argument through NoScriptAPI.NSInterpretor; the exit
 * code is 0 when the interpreter returns 0, otherwise 1.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace NSRun
{
    class Program
    {
        static int Main(string[] args)
        {
            // With no arguments, only the usage line prints and the exit code is still 0.
            if (args.Length < 1)
                { PrintHelp(); return 0; }

            return RunScript(args[0]) ? 0 : 1;
        }

        static bool RunScript(string p_Path)
        {
            if (File.Exists(p_Path))
            {
                NoScriptAPI.NSInterpretor l_Interpretor = new NoScriptAPI.NSInterpretor();
                return l_Interpretor.RunScript(p_Path) == 0;
            }
            else
            {
                // A missing file is reported in a dialog box, not on the console.
                MessageBox.Show("Cannot run " + p_Path, "NoScript Error");
                return false;
            }
        }

        static void PrintHelp()
        {
            Console.WriteLine("NSRun Usage:");
        }
    }
}
