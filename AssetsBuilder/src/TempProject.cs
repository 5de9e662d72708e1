using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RallaRel;

namespace AssetsBuilder
{
    /// <summary> Hold the information for a Visual Studio project used to build assets (XNA 4.0 only) </summary>
    class TempProject
    {
        public DirectoryInfo m_Path;
        // must keep the tpl in memory since the directory will be deleted
        string m_ItemTpl = "";
        string m_ContentTpl = "";
        string m_ItemsToAdd = "";

        /// <summary> Initializes a temporary directory to build project files </summary>
        public bool Init()
        {
            bool lRet = true;

            // create a temporary directory
            m_Path = new DirectoryInfo(Path.GetTempPath() + "\\" + Guid.NewGuid());
            try
            {
                m_Path.Create();

                // copy solution file
                string lPath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                lPath += "\\tpl\\xna40\\";
                File.Copy(lPath + "xna40.sln", m_Path.FullName + "\\xna40.sln", true);
                File.Copy(lPath + "xna40.csproj", m_Path.FullName + "\\xna40.csproj", true);
                File.Copy(lPath + "program.cs", m_Path.FullName + "\\program.cs", true);

                // Both templates are read into memory because Release deletes the directory they
                // are copied into.
                m_ItemTpl = File.ReadAllText(lPath + "item.tpl");
                m_ContentTpl = File.ReadAllText(lPath + "XNA40Content.contentproj");
            }
            catch (Exception lE)
            {
                // Any failure while creating the folder or copying templates is reported and returns
                // false without removing a partly created folder.
                Console.Error.WriteLine("Could not prepare the project in " + m_Path.FullName + "\nException: " + lE.Message);
                return lRet = false;
            }

            return lRet;
        }

        /// <summary> Add a file to the project </summary>
        public bool AddFile(string p_Path)
        {
            bool lRet = true;

            FileInfo lFI = new FileInfo(p_Path);
            // check existence of source path
            if (!lFI.Exists)
            {
                return lRet = false;
            }

            // copy file to project directory; an asset of the same name already there is reported and left out
            try
            {
                File.Copy(p_Path, m_Path.FullName + "\\" + lFI.Name);
            }
            catch (IOException lE)
            {
                Console.Error.WriteLine(p_Path + " will not be compiled: " + lE.Message);
                return lRet = false;
            }

            // Every item is imported and processed as a texture, whatever its extension.
            string lItem = m_ItemTpl.Replace("$ITEM_PATH", lFI.Name);
            lItem = lItem.Replace("$ITEM_NAME", lFI.Name);
            lItem = lItem.Replace("$ITEM_PROCESSOR", "TextureProcessor");
            lItem = lItem.Replace("$ITEM_IMPORTER", "TextureImporter");

            m_ItemsToAdd += lItem;

            return lRet;
        }

        /// <summary> Adds all files from a list </summary>
        public void AddFiles(List<string> p_Files)
        {
            foreach (string lString in p_Files)
            {
                // Return values are ignored, so missing files are dropped silently.
                AddFile(lString);
            }
        }

        /// <summary> Builds and deploy files in the output directory </summary>
        public bool Build(string p_OutputPath, BuildTarget p_BuildTarget)
        {
            bool lRet = true;

            // build project contents file
            string lContent = m_ContentTpl.Replace("$ITEMS", m_ItemsToAdd);
            // The output path is placed verbatim into the content project.
            lContent = lContent.Replace("$OUTPUT_PATH", p_OutputPath);

            try
            {
                // write project file
                File.WriteAllText(m_Path.FullName + "\\XNA40Content.contentproj", lContent);

                Process lMSBuildProc = new Process();
                lMSBuildProc.StartInfo.UseShellExecute = false;
                lMSBuildProc.StartInfo.CreateNoWindow = true;

                lMSBuildProc.StartInfo.Arguments =
                    "\"" + m_Path.FullName + "\\xna40.sln\" /p:Configuration=Release \"/p:XnaPlatform="
                    + ContentBuilder.XnaPlatform(p_BuildTarget) + "\"";
                lMSBuildProc.StartInfo.FileName = MSInfos.GetMSBuildPath("4.0");

                lMSBuildProc.Start();
                // Success needs both a zero MSBuild exit code and bin\XNA40Content.
                lMSBuildProc.WaitForExit();

                // copy build results
                DirectoryInfo lDI = new DirectoryInfo(m_Path.FullName + "\\bin\\XNA40Content");
                if (lMSBuildProc.ExitCode == 0 && lDI.Exists)
                {
                    FileInfo[] lFI = lDI.GetFiles();
                    foreach (var lFile in lFI)
                    {
                        // Files already in the output folder are replaced by the new build.
                        File.Copy(lFile.FullName, p_OutputPath + "\\" + lFile.Name, true);
                    }
                }
                else
                {
                    return lRet = false;
                }
            }
            catch (Exception lE)
            {
                Console.Error.WriteLine("Build failed\nException: " + lE.Message);
                return lRet = false;
            }

            return lRet;
        }

        public void Release()
        {
            // delete temp directory
            try
            {
                // Deletion failures are ignored so cleanup never stops the tool.
                m_Path.Delete(true);
            }
            catch (Exception) { }
        }
    }
}
