/*
 * Tests NSRun.exe by writing small .nscript XML documents into a new folder, running NSRun on
 * s.nscript through Suite.Run, and reading the HTML journal it writes beside the script. Script
 * wraps a body in the nscript root. c_Begin declares a BEGIN_PROGRAM call with id b, and c_ToEnd
 * connects b's out flow to the in flow of a call e that each test declares. The journal is
 * log.html unless END_PROGRAM's journal parameter names another file.
 */
using System.IO;
using Xunit;

namespace Tools.Tests
{
	public class NSRunTests
	{
		const string c_Begin = "<func id='b' name='BEGIN_PROGRAM'/>";
		/// <summary>
		/// This refers to id 'e', so every script that uses it must declare a function with that
		/// id.
		/// </summary>
		const string c_ToEnd = "<connection call_id='b' codeflow_name='out' connected_call_id='e' connected_codeflow_name='in'/>";

		static string Script(string p_Body)
		{
			return "<nscript version='1.0'>" + p_Body + "</nscript>";
		}

		static string RunScript(string p_Script, string p_Journal)
		{
			string l_Dir = Suite.NewDir();
			File.WriteAllText(Path.Combine(l_Dir, "s.nscript"), p_Script);
			string l_Output;
			Assert.Equal(0, Suite.Run(l_Dir, "NSRun.exe", "s.nscript", out l_Output));
			// The journal is read from the script's folder; if the run writes none,
			// File.ReadAllText throws and the test fails.
			return File.ReadAllText(Path.Combine(l_Dir, p_Journal));
		}

		[Fact]
		public void NoArgumentPrintsUsage()
		{
			string l_Output;
			// Only the usage text is checked here, not the exit code.
			Suite.Run(Suite.NewDir(), "NSRun.exe", "", out l_Output);
			Assert.Contains("NSRun Usage:", l_Output);
		}

		[Fact]
		public void ScriptThatCannotBeLoadedExitsWithOne()
		{
			string l_Dir = Suite.NewDir();
			File.WriteAllText(Path.Combine(l_Dir, "s.nscript"), "not a script");
			string l_Output;
			// Content that is not an nscript document fails to load, with exit code 1.
			Assert.Equal(1, Suite.Run(l_Dir, "NSRun.exe", "s.nscript", out l_Output));

			// A missing library fails the load, though a later reference loads.
			File.WriteAllText(Path.Combine(l_Dir, "s.nscript"), Script("<references><ref name='nolib'/><ref name='default'/></references>"
				+ "<functions>" + c_Begin + "<func id='e' name='END_PROGRAM'/></functions><sequence entry_point='b'>" + c_ToEnd + "</sequence>"));
			// Apart from the references, this is the script BeginToEndWritesLogHtml runs with exit
			// code 0, so the failure comes from 'nolib'.
			Assert.Equal(1, Suite.Run(l_Dir, "NSRun.exe", "s.nscript", out l_Output));
		}

		[Fact]
		public void BeginToEndWritesLogHtml()
		{
			string l_Html = RunScript(Script("<functions>" + c_Begin + "<func id='e' name='END_PROGRAM'/></functions>"
				+ "<sequence entry_point='b'>" + c_ToEnd + "</sequence>"), "log.html");
			// The title is the script's file name without its extension, s.
			Assert.Contains("<title>s</title>", l_Html);
			Assert.Contains("Last run:", l_Html);
			Assert.Contains("Duration:", l_Html);
		}

		[Fact]
		public void JournalParameterIsEvaluated()
		{
			// '$out' refers to the variable out, whose Const value result.html becomes the
			// journal's file name.
			string l_Html = RunScript(Script("<variables><var name='out' init_value='result.html' init_type='Const'/></variables>"
				+ "<functions>" + c_Begin + "<func id='e' name='END_PROGRAM'><params><param name='journal' init_value='$out'/></params></func></functions>"
				+ "<sequence entry_point='b'>" + c_ToEnd + "</sequence>"), "result.html");
			Assert.Contains("<h1>s</h1>", l_Html);
		}

		[Fact]
		public void SubscriptRunsAndDisconnectedOutputEndsAtEnd()
		{
			// The subscript's BEGIN_PROGRAM leads nowhere: it logs, raises its error flag, and
			// the call's unconnected "err" output sends the main script to END_PROGRAM.
			string l_Html = RunScript(Script("<subscripts><script name='child'><functions><func id='cb' name='BEGIN_PROGRAM'/></functions>"
				+ "<sequence entry_point='cb'/></script></subscripts>"
				+ "<functions>" + c_Begin + "<func id='c' name='child'/><func id='e' name='END_PROGRAM'/></functions>"
				+ "<sequence entry_point='b'><connection call_id='b' codeflow_name='out' connected_call_id='c' connected_codeflow_name='in'/>"
				+ "<connection call_id='c' codeflow_name='out' connected_call_id='e' connected_codeflow_name='in'/></sequence>"), "log.html");
			Assert.Contains("No END_PROGRAM detected", l_Html);
			// Splitting on the phrase yields one piece more than its occurrences, so 3 pieces mean
			// exactly two 'Disconnected output' entries in the journal.
			Assert.Equal(2, l_Html.Split(new[] { "Disconnected output" }, System.StringSplitOptions.None).Length - 1);
		}
	}
}
