/*
 * Reads the command-line options and asset paths, makes sure an output folder exists, then
 * compiles the assets and returns 0 on success or 1 on failure. A token starting with '-' becomes
 * a pending option that the next token fills. XNA 4.0 goes through TempProject, which is
 * initialised, given the files, built and then released. Earlier versions feed the existing files
 * to ContentBuilder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AssetsBuilder
{
	//////////////////////////////////////////////////////////////////////

	public enum BuildTarget
	{
		Windows,
		XBox,
		Zune,
		Phone7
	};

	//////////////////////////////////////////////////////////////////////

	public enum XnaVersion
	{
		XNA_20 = 20,
		XNA_30 = 30,
        XNA_31 = 31,
		XNA_40 = 40
	};

	//////////////////////////////////////////////////////////////////////

	class Program
	{
		static int Main(string[] args)
		{
			int lRet = 0;

			Console.WriteLine("SybeVan Assets Builder v" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\n-----------------------------------");
			
			if (args.Length < 1)
			{
				Console.WriteLine("Usage: AssetsBuilder.exe -xna_version <2.0|3.0|3.1|4.0> -build_target <Windows|XBox> -output_dir <dir> file1 file2 file3...");
				return lRet;	
			}

			BuildTarget lBuildTarget = BuildTarget.Windows;
			XnaVersion lXNAVersion = XnaVersion.XNA_40;

			// retrieve build target
			List<string> lSourceAssets = new List<string>();
			string lCommandMode = "";
			string lOutputPath = "";
			foreach (string lCurrentToken in args)
			{
				// Any other version string leaves the XNA_40 default in place and still clears the
				// pending option.
				if (lCommandMode == "-xna_version")
				{
					if (lCurrentToken == "2.0")
					{
						lXNAVersion = XnaVersion.XNA_20;
					}
					else if (lCurrentToken == "3.0")
					{
						lXNAVersion = XnaVersion.XNA_30;
					}
                    else if (lCurrentToken == "3.1")
                    {
                        lXNAVersion = XnaVersion.XNA_31;
                    }
					// keep default if not otherwise specified

					lCommandMode = "";
				}
				else if (lCommandMode == "-build_target")
				{
					// Case is ignored, so "XBOX" selects XBox; any other value, Zune and Phone7
					// included, stays Windows.
					string lToken = lCurrentToken.ToLower();
					if (lToken == "xbox")
					{
						lBuildTarget = BuildTarget.XBox;
					}
					// else keep default

					lCommandMode = "";
				}									
				else if (lCommandMode == "-output_dir")
				{
					lOutputPath = lCurrentToken;

					lCommandMode = "";
				}
				else if (lCurrentToken.IndexOf('-') == 0)
				{
					lCommandMode = lCurrentToken;
				}
				else if (lCommandMode == "")
				{
					lSourceAssets.Add(lCurrentToken);
				}
			}

			// Without -output_dir, the folder of the first asset is used; for example,
			// C:\art\a.png gives C:\art. With no assets, the path stays empty.
			if (lOutputPath == "" && lSourceAssets.Count > 0)
			{
				lOutputPath = new FileInfo(lSourceAssets[0]).Directory.FullName;
			}

			// An empty or invalid path makes DirectoryInfo throw, so the run ends with exit code 1
			// and a hint to use output_dir.
			try
			{
				DirectoryInfo lDI = new DirectoryInfo(lOutputPath);

				if (!lDI.Exists)
				{
					lDI.Create();
				}
			}
			catch (Exception lE)
			{
				Console.Error.WriteLine("Could not create or use the output path (" + lOutputPath + "). Use output_dir to specify one\nException: " + lE.Message);
				return lRet = 1;
			}

			// XNA 4.0 builds through a temporary MSBuild project; a failed build turns the exit
			// code to 1.
			if (lXNAVersion == XnaVersion.XNA_40)
			{
				TempProject lTempProject = new TempProject();

				if (!lTempProject.Init())
				{
					lRet = 1;
				}
				else
				{
					lTempProject.AddFiles(lSourceAssets);
					if (!lTempProject.Build(lOutputPath, lBuildTarget))
					{
						lRet = 1;
					}
				}
				// Release runs whether Init or Build succeeded or not, deleting the temporary
				// folder.
				lTempProject.Release();
			}
			else
			{
				ContentBuilder lContentBuilder = new ContentBuilder(lBuildTarget, lXNAVersion, lOutputPath);

				foreach (string lCurrentToken in lSourceAssets)
				{
					FileInfo lFI = new FileInfo(lCurrentToken);

					// A missing file is reported and skipped rather than failing the whole run.
					if (!lFI.Exists)
					{
						Console.Error.WriteLine(lCurrentToken + "does not exists and will not be compiled");
						continue;
					}

					lContentBuilder.Add(lFI.FullName, lFI.Name, null, null);
				}
				string lResult = lContentBuilder.Build();
				// A non-null result counts as failure; it is printed and the exit code becomes 1.
				if (lResult != null)
				{
					lRet = 1;
					Console.Error.WriteLine(lResult);
				}
			}

			return lRet;
		}
	}
}
