/*
 * Runs WorldPlayer.exe as a separate process on files written into a fresh folder, sends keys
 * through its standard input, and checks the text it prints.
 */
using System.IO;
using Xunit;

namespace Tools.Tests
{
	public class WorldPlayerTests
	{
		/// <summary>
		/// The terminal escape sequences for the right and left arrow keys, sent as standard input.
		/// </summary>
		const string c_Right = "\u001b[C", c_Left = "\u001b[D";

		static string Play(string p_File, string p_Content, string p_Keys)
		{
			string l_Dir = Suite.NewDir();
			// A null p_Content writes no file, so the player is started on a path that does not
			// exist.
			if (p_Content != null)
				File.WriteAllText(Path.Combine(l_Dir, p_File), p_Content);
			string l_Output;
			Assert.Equal(0, Suite.Run(l_Dir, "WorldPlayer.exe", p_File, out l_Output, p_Keys));
			return l_Output;
		}

		[Fact]
		public void LayoutStepsBetweenStatesAndStopsAtTheEnds()
		{
			string l_Output = Play("menu.uix", "<states><layout name='first'><item name='play' position='10, 10, 100, 30' /></layout>"
				+ "<layout name='second'><item name='play' position='200, 10, 100, 30' /></layout></states>",
				c_Right + c_Right + c_Left + c_Left);
			Assert.Contains("Page main shows state first\n  item play at 10, 10, 100, 30", l_Output);
			Assert.Contains("Fade to Transparent in 30 frames", l_Output);
			int l_Second = l_Output.IndexOf("morphs to state second");
			Assert.True(l_Second > 0, l_Output);
			// An equal first and last index means the morph to second is printed exactly once, and
			// the morph to first likewise, after it.
			Assert.Equal(l_Second, l_Output.LastIndexOf("morphs to state second"));
			Assert.True(l_Output.IndexOf("morphs to state first") > l_Second, l_Output);
			Assert.Equal(l_Output.IndexOf("morphs to state first"), l_Output.LastIndexOf("morphs to state first"));
		}

		[Fact]
		public void WorldFileIsShownOnBeigeAndABadOneLeavesTheEmptyScene()
		{
			Assert.Contains("World map content/hm.png.xnb, water level 12, camera Keyboard, background Beige",
				Play("world.xml", "<world map='content/hm.png.xnb' water_level='12' controller='Keyboard'/>", ""));
			// A water_level of high cannot be read, so the load fails and the empty world is
			// shown.
			string l_Output = Play("world.xml", "<world water_level='high'/>", "");
			Assert.Contains("Could not load world from world.xml", l_Output);
			Assert.Contains("World empty, background Beige", l_Output);
		}

		[Fact]
		public void MissingFileIsReportedAndNoArgumentShowsTheEmptyWorld()
		{
			Assert.Contains("File does not exists: nope.xml", Play("nope.xml", null, ""));
			// An empty argument starts the player with no file at all.
			Assert.Contains("World empty", Play("", null, ""));
		}
	}
}
