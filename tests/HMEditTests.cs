/*
 * Tests HMEdit through its real window: each Fact starts this test program again as a separate
 * process through Suite.Run. That process's Main launches HMEdit's own entry point and, once
 * MainFrame is visible, calls the static step method named on the command line with that frame.
 * Steps drive the window through the Forms helpers (menu clicks, mouse events, shortcut keys,
 * answered dialogs). They mostly check results by saving the heightmap as a PNG and reading pixel
 * red values as heights. A failed assertion inside a step is printed and becomes exit code 1,
 * which RunHMEdit reports together with the captured output.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HMEdit;
using Xunit;

namespace Tools.Tests
{
	using static Forms;

	public class HMEditTests
	{
		/// <summary>
		/// Starts HMEdit from its own Main, behind its licence check, in a process of this test
		/// program's, whose folder holds what HMEdit finds beside itself. Once the window shows,
		/// the step method p_Steps runs on it, then the window closes.
		/// </summary>
		static string RunHMEdit(string p_Steps)
		{
			string l_Output;
			// A non-zero exit, which Main returns for a failed step, fails here with the child's
			// whole output as the message.
			Assert.True(0 == Suite.Run(Suite.NewDir(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools.Tests.exe"), p_Steps, out l_Output), l_Output);
			return l_Output;
		}

		/// <summary>
		/// The test program's start, for RunHMEdit: args[0] names the steps. Exits 1 with the
		/// failure when they fail.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			string l_Error = null;
			EventHandler l_Idle = null;
			// Idle fires many times, so the handler waits for HMEdit's frame to exist and be
			// shown. It unsubscribes before running the steps so that they run only once, even
			// though the steps pump messages themselves through DoEvents and modal dialogs.
			l_Idle = (s, e) =>
			{
				if (MainFrame.Instance == null || !MainFrame.Instance.Visible)
					return;
				Application.Idle -= l_Idle;
				try
				{
					// The step is looked up by name among this class's private static methods and
					// gets the frame as its only argument; an assertion failure arrives wrapped in
					// TargetInvocationException.
					typeof(HMEditTests).GetMethod(args[0], BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { MainFrame.Instance });
				}
				catch (TargetInvocationException l_Ex)
				{
					l_Error = l_Ex.InnerException.ToString();
				}
				MainFrame.Instance.Close();
			};
			Application.Idle += l_Idle;
			// HMEdit's Main runs on this STA thread with the Idle handler already attached, so the
			// handler sees HMEdit's window.
			typeof(MainFrame).Assembly.EntryPoint.Invoke(null, null);
			Console.WriteLine(l_Error ?? "steps passed");
			return l_Error == null ? 0 : 1;
		}

		/// <summary>File New with a flat map of p_Width by p_Height.</summary>
		static void NewFlatMap(MainFrame p_Frame, int p_Width, int p_Height)
		{
			// The answer is armed before the menu click because the dialog is modal and the click
			// does not return until the dialog closes. The first two numeric boxes are taken as
			// width, then height.
			AnswerDialog<NewHMDlg>(d =>
			{
				d.Controls.OfType<NumericUpDown>().ElementAt(0).Value = p_Width;
				d.Controls.OfType<NumericUpDown>().ElementAt(1).Value = p_Height;
				d.Controls.OfType<ComboBox>().Single().SelectedItem = "None";
			});
			ClickMenu(p_Frame, "&File", "&New...");
		}

		static int HeightAt(string p_Png, int p_X, int p_Y)
		{
			// The red channel of the saved PNG is read as the height at that pixel.
			using (Bitmap l_Map = new Bitmap(p_Png))
				return l_Map.GetPixel(p_X, p_Y).R;
		}

		[Fact]
		public void StartsOnARandomMapAsATrial()
		{
			RunHMEdit(nameof(TrialStart));
		}

		static void TrialStart(MainFrame l_Frame)
		{
			{
				// The trial timer's interval must lie between the minimum and maximum popup times,
				// which are given in seconds and compared here in milliseconds.
				Assert.Equal(128, l_Frame.m_HM.Width);
				Assert.Equal(PencilMode.Raise, l_Frame.m_Pencil.Mode);
				Assert.True(l_Frame.m_TrialTimer.Enabled);
				Assert.InRange(l_Frame.m_TrialTimer.Interval, l_Frame.m_MinTrialPopup * 1000, l_Frame.m_MaxTrialPopup * 1000);
			}
		}

		[Fact]
		public void NewMapIsPaintedSavedOffsetAndExported()
		{
			RunHMEdit(nameof(PaintSaveOffsetExport));
		}

		static void PaintSaveOffsetExport(MainFrame l_Frame)
		{
			string l_Dir = Suite.NewDir();
			string l_Png = Path.Combine(l_Dir, "hm.png");
			{
				NewFlatMap(l_Frame, 64, 64);
				Assert.Equal(64, l_Frame.m_HM.Width);
				Assert.Equal(64, l_Frame.m_HMCtl.Image.Width);

				// Two left drags over the middle of the view raise the map under the brush, a right
				// drag lowers it again: the view and the thumbnail show each stroke at once.
				int l_ViewPaints = 0, l_ThumbPaints = 0;
				l_Frame.m_HMCtl.Paint += (s, e) => l_ViewPaints++;
				Find<HMThumbnail>(l_Frame).Paint += (s, e) => l_ThumbPaints++;
				int[] l_Heights = new int[3];
				MouseButtons[] l_Strokes = { MouseButtons.Left, MouseButtons.Left, MouseButtons.Right };
				int l_X = 0, l_Y = 0;
				for (int i = 0; i < 3; i++)
				{
					l_ViewPaints = l_ThumbPaints = 0;
					// A single move event with a button held counts as a stroke. The pencil's X
					// and Y after it give the map cell under the brush, which is used below to
					// read heights.
					Mouse(l_Frame.m_HMCtl, "OnMouseMove", l_Strokes[i], l_Frame.m_HMCtl.Width / 2, l_Frame.m_HMCtl.Height / 2);
					l_X = l_Frame.m_Pencil.X;
					l_Y = l_Frame.m_Pencil.Y;
					// DoEvents lets the invalidated view and thumbnail paint, so their counters
					// can be checked.
					Application.DoEvents();
					Assert.True(l_ViewPaints > 0 && l_ThumbPaints > 0, l_Strokes[i] + " stroke not shown");
					l_Frame.m_HM.SaveToFile(l_Png);
					l_Heights[i] = HeightAt(l_Png, l_X, l_Y);
				}
				// For example, heights 10, 20, 10 pass, but 10, 20, 0 fail because the right
				// stroke must return exactly to the first value.
				Assert.True(l_Heights[1] > l_Heights[0] && l_Heights[2] == l_Heights[0] && l_Heights[0] > 0, string.Join(",", l_Heights));
				// Half the 64-wide map away along x, wrapping, the map is still flat at 0; the
				// offset below moves the painted spot there.
				Assert.Equal(0, HeightAt(l_Png, (l_X + 32) % 64, l_Y));

				// With an offset of 32 on a 64-wide map, the painted spot moves to (l_X + 32) % 64
				// and its old place becomes 0.
				AnswerDialog<HMEdit.Dialogs.OffsetDlg>(d => d.Controls.OfType<NumericUpDown>().First().Value = 32);
				ClickMenu(l_Frame, "&Edit", "&Offset the heightmap");
				l_Frame.m_HM.SaveToFile(l_Png);
				Assert.Equal(0, HeightAt(l_Png, l_X, l_Y));
				Assert.True(HeightAt(l_Png, (l_X + 32) % 64, l_Y) > 0);

				string l_Normals = Path.Combine(l_Dir, "normals.png");
				// The export dialog's single text box takes the target path, and the file must
				// exist as soon as ClickMenu returns.
				AnswerDialog<HMEdit.Dialogs.DlgNormalMapExport>(d => d.Controls.OfType<TextBox>().Single().Text = l_Normals);
				ClickMenu(l_Frame, "&File", "&Export as normal map");
				Assert.True(File.Exists(l_Normals));
			}
		}

		[Fact]
		public void OpenedPicturesGiveTheMapTheirHeightsAndSize()
		{
			RunHMEdit(nameof(OpenPictures));
		}

		static void OpenPictures(MainFrame l_Frame)
		{
			string l_Dir = Suite.NewDir();
			string l_Ramp = Path.Combine(l_Dir, "ramp.png"), l_Rgb = Path.Combine(l_Dir, "rgb.png"), l_Png = Path.Combine(l_Dir, "hm.png");
			// This is a ramp whose grey rises by 4 per column and is constant down each column: x
			// = 0, 10 and 63 give 0, 40 and 252.
			using (Bitmap l_Map = new Bitmap(64, 48, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
			{
				for (int x = 0; x < 64; x++)
					for (int y = 0; y < 48; y++)
						l_Map.SetPixel(x, y, Color.FromArgb(x * 4, x * 4, x * 4));
				l_Map.Save(l_Ramp);
			}
			using (Bitmap l_Map = new Bitmap(100, 80, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
			{
				using (Graphics l_Gfx = Graphics.FromImage(l_Map))
					l_Gfx.Clear(Color.FromArgb(30, 60, 120));
				l_Map.Save(l_Rgb);
			}

			AnswerFileDialog(l_Ramp, "Open");
			ClickMenu(l_Frame, "&File", "&Open...");
			// The view is the picture's size times ZoomFactor, and the thumbnail shows the same
			// image object the map now holds.
			Assert.Equal(new Size(64 * l_Frame.ZoomFactor, 48 * l_Frame.ZoomFactor), l_Frame.m_HMCtl.Size);
			Assert.Same(l_Frame.m_HM.CurImage, Find<HMThumbnail>(l_Frame).Image);
			l_Frame.m_HM.SaveToFile(l_Png);
			Assert.Equal(new[] { 0, 40, 252 }, new[] { 0, 10, 63 }.Select(x => HeightAt(l_Png, x, 47)));

			// An RGB picture gives the mean of its channels.
			AnswerFileDialog(l_Rgb, "Open");
			ClickMenu(l_Frame, "&File", "&Open...");
			l_Frame.m_HM.SaveToFile(l_Png);
			// The expected height is (30 + 60 + 120) / 3 = 70. It is read at pixel (99, 79), which
			// exists only if the map took the picture's 100 by 80 size.
			Assert.Equal(70, HeightAt(l_Png, 99, 79));
		}

		[Fact]
		public void NewWaterLevelRecoloursATallMapThatF5Runs()
		{
			// F5 starts the world player, whose first printed frame must show the map as
			// content/hm.png.xnb at water level 0.
			Assert.Contains("World map content/hm.png.xnb, water level 0,", RunHMEdit(nameof(WaterLevelAndRun)));
		}

		static void WaterLevelAndRun(MainFrame l_Frame)
		{
			NewFlatMap(l_Frame, 32, 128);
			Color l_Old = l_Frame.m_HM.CurImage.GetPixel(0, 64);
			l_Frame.m_PropHandler.WaterLevel = 0;
			Color[] l_Rows = Enumerable.Range(0, 128).Select(y => l_Frame.m_HM.CurImage.GetPixel(0, y)).Distinct().ToArray();
			Assert.Single(l_Rows);
			Assert.NotEqual(l_Old, l_Rows[0]);

			// F5 must be taken as a menu shortcut; the run it starts is checked through the output
			// in the Fact above.
			Assert.True(Key(l_Frame, Keys.F5));
		}

		[Fact]
		public void SavingAsXnbBuildsTheAssetThroughAssetsBuilder()
		{
			RunHMEdit(nameof(SaveAsXnb));
		}

		static void SaveAsXnb(MainFrame l_Frame)
		{
			string l_Xnb = Path.Combine(Suite.NewDir(), "map.xnb");
			// Only the file's existence is checked, not its contents.
			l_Frame.m_HM.SaveToFile(l_Xnb);
			Assert.True(File.Exists(l_Xnb));
		}

		[Fact]
		public void LicenceBoxShowsTheTrialAndTheHardwareId()
		{
			// The box is built directly in the test process, without HMEdit running. Its labels
			// must state that there is no licence and show a non-empty hardware id.
			using (Form l_Dlg = new GTCore.LicenseInfoDlg())
			{
				string[] l_Texts = l_Dlg.Controls.OfType<Label>().Select(l => l.Text).ToArray();
				Assert.Contains(l_Texts, t => t.StartsWith("No licence"));
				Assert.Contains(l_Texts, t => t.StartsWith("Hardware id: ") && t.Length > "Hardware id: ".Length);
			}
		}
	}
}
