/*
 * Each test runs AssetsBuilder.exe through Suite.Run in a new folder with a command line of
 * options and picture names, then checks the exit code, the captured output and the .xnb files
 * under the output folder. DirWithImages supplies a.png and b.png as inputs. Failures are provoked
 * by putting a folder or a plain file where the builder has to write.
 */
using System.IO;
using Xunit;

namespace Tools.Tests
{
	public class AssetsBuilderTests
	{
		/// <summary>
		/// Both pictures hold the same four bytes; the tests then look for a.png.xnb and b.png.xnb
		/// under the output folder.
		/// </summary>
		static string DirWithImages()
		{
			string l_Dir = Suite.NewDir();
			File.WriteAllBytes(Path.Combine(l_Dir, "a.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47 });
			File.WriteAllBytes(Path.Combine(l_Dir, "b.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47 });
			return l_Dir;
		}

		[Fact]
		public void NoArgumentPrintsUsage()
		{
			string l_Output;
			// With no arguments the usage text is printed and the exit code is still 0.
			Assert.Equal(0, Suite.Run(Suite.NewDir(), "AssetsBuilder.exe", "", out l_Output));
			Assert.Contains("Usage: AssetsBuilder.exe", l_Output);
		}

		[Fact]
		public void Xna40BuildsEveryAssetThroughTheTemplateProject()
		{
			string l_Dir = DirWithImages();
			string l_Output;
			// Each input name gives a file of that name plus .xnb inside the folder named by
			// -output_dir, taken relative to the working folder l_Dir.
			Assert.Equal(0, Suite.Run(l_Dir, "AssetsBuilder.exe", "-output_dir out a.png b.png", out l_Output));
			Assert.True(File.Exists(Path.Combine(l_Dir, "out", "a.png.xnb")), l_Output);
			Assert.True(File.Exists(Path.Combine(l_Dir, "out", "b.png.xnb")), l_Output);

			// Built again into the same folder, for the XBox: the asset is replaced and the target reaches the pipeline.
			File.WriteAllBytes(Path.Combine(l_Dir, "a.png"), new byte[] { 1, 2 });
			Assert.Equal(0, Suite.Run(l_Dir, "AssetsBuilder.exe", "-build_target xbox -output_dir out a.png", out l_Output));
			Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(l_Dir, "out", "a.png.xnb")));
			Assert.Contains("Content for Xbox 360", l_Output);

			// A build that fails gives a non-zero exit code.
			Directory.CreateDirectory(Path.Combine(l_Dir, "out2", "a.png.xnb"));
			// The failure comes from the folder made just above at the asset's path, and the code
			// checked is exactly 1.
			Assert.Equal(1, Suite.Run(l_Dir, "AssetsBuilder.exe", "-output_dir out2 a.png", out l_Output));
		}

		[Fact]
		public void ContentBuilderSkipsMissingFilesAndReportsBuildErrors()
		{
			string l_Dir = DirWithImages();
			string l_Output;
			// A listed file that does not exist is reported and skipped, but the run still exits 0
			// and builds a.png.
			Assert.Equal(0, Suite.Run(l_Dir, "AssetsBuilder.exe", "-xna_version 3.1 -build_target xbox -output_dir out a.png missing.png", out l_Output));
			Assert.Contains("missing.png", l_Output);
			Assert.Contains("will not be compiled", l_Output);
			Assert.True(File.Exists(Path.Combine(l_Dir, "out", "a.png.xnb")), l_Output);

			// The asset cannot be written where a folder stands: the pipeline's error is the result.
			Directory.CreateDirectory(Path.Combine(l_Dir, "out", "b.png.xnb"));
			// b.png has not been built into out before, so the folder at out/b.png.xnb is the only
			// obstacle, and the failing output names that path.
			Assert.Equal(1, Suite.Run(l_Dir, "AssetsBuilder.exe", "-xna_version 2.0 -output_dir out b.png", out l_Output));
			Assert.Contains("b.png.xnb", l_Output);
		}

		[Fact]
		public void OutputFolderThatCannotBeCreatedFails()
		{
			string l_Dir = DirWithImages();
			File.WriteAllText(Path.Combine(l_Dir, "file"), "");
			string l_Output;
			// -output_dir names an existing plain file, so no folder can be made there.
			Assert.Equal(1, Suite.Run(l_Dir, "AssetsBuilder.exe", "-output_dir file a.png", out l_Output));
			Assert.Contains("Could not create or use the output path (file)", l_Output);
		}
	}
}
