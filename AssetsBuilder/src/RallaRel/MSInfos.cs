using System;
using System.IO;
using System.Runtime.InteropServices;

namespace RallaRel
{
	/// <summary> Where the framework's tools are installed </summary>
	public static class MSInfos
	{
		/// <summary> The MSBuild program of a framework version ("4.0"), in the runtime's folder </summary>
		public static string GetMSBuildPath(string p_Version)
		{
			string lDir = RuntimeEnvironment.GetRuntimeDirectory().TrimEnd('\\', '/');
			// Windows keeps a folder per framework version (v4.0.30319, v3.5...) beside the running one
			foreach (string lVersionDir in Directory.GetDirectories(Path.GetDirectoryName(lDir), "v" + p_Version + "*"))
			{
				lDir = lVersionDir;
			}
			string lPath = Path.Combine(lDir, "MSBuild.exe");
			// Mono ships it as xbuild
			return File.Exists(lPath) ? lPath : Path.Combine(lDir, "xbuild.exe");
		}
	}
}
