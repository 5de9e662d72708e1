using System;
using System.Diagnostics;
using System.IO;

namespace Tools.Tests
{
	/// <summary>
	/// Runs the suite's programs from the root bin/ folder, as a user starts them.
	/// </summary>
	static class Suite
	{
		public static readonly string Root = FindRoot();
		public static readonly string Bin = Path.Combine(Root, "bin");

		static string FindRoot()
		{
			string l_Dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(l_Dir, "Tools.sln")))
				l_Dir = Path.GetDirectoryName(l_Dir.TrimEnd(Path.DirectorySeparatorChar));
			return l_Dir;
		}

		/// <summary>A new empty working folder.</summary>
		public static string NewDir()
		{
			string l_Dir = Path.Combine(Path.GetTempPath(), "tools-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(l_Dir);
			return l_Dir;
		}

		/// <summary>Runs p_Exe (in bin/ unless its path is rooted) under Mono in p_Dir; returns the exit code, the output in p_Output.</summary>
		public static int Run(string p_Dir, string p_Exe, string p_Args, out string p_Output, string p_Input = null)
		{
			ProcessStartInfo l_Info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, p_Exe) + "\" " + p_Args);
			l_Info.WorkingDirectory = p_Dir;
			l_Info.UseShellExecute = false;
			l_Info.RedirectStandardOutput = true;
			l_Info.RedirectStandardError = true;
			l_Info.RedirectStandardInput = true;
			l_Info.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process l_Process = Process.Start(l_Info))
			{
				if (p_Input != null)
					l_Process.StandardInput.Write(p_Input);
				l_Process.StandardInput.Close();
				string l_Err = "";
				l_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) l_Err += e.Data + "\n"; };
				l_Process.BeginErrorReadLine();
				p_Output = l_Process.StandardOutput.ReadToEnd();
				l_Process.WaitForExit();
				p_Output += l_Err;
				return l_Process.ExitCode;
			}
		}
	}
}
