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
		static void RunHMEdit(string p_Steps)
		{
			string l_Output;
			Assert.True(0 == Suite.Run(Suite.NewDir(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools.Tests.exe"), p_Steps, out l_Output), l_Output);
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
			l_Idle = (s, e) =>
			{
				if (MainFrame.Instance == null || !MainFrame.Instance.Visible)
					return;
				Application.Idle -= l_Idle;
				try
				{
					typeof(HMEditTests).GetMethod(args[0], BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { MainFrame.Instance });
				}
				catch (TargetInvocationException l_Ex)
				{
					l_Error = l_Ex.InnerException.ToString();
				}
				MainFrame.Instance.Close();
			};
			Application.Idle += l_Idle;
			typeof(MainFrame).Assembly.EntryPoint.Invoke(null, null);
			Console.WriteLine(l_Error ?? "steps passed");
			return l_Error == null ? 0 : 1;
		}

		/// <summary>File New with a flat map of p_Size.</summary>
		static void NewFlatMap(MainFrame p_Frame, int p_Size)
		{
			AnswerDialog<NewHMDlg>(d =>
			{
				d.Controls.OfType<NumericUpDown>().ElementAt(0).Value = p_Size;
				d.Controls.OfType<NumericUpDown>().ElementAt(1).Value = p_Size;
				d.Controls.OfType<ComboBox>().Single().SelectedItem = "None";
			});
			ClickMenu(p_Frame, "&File", "&New...");
		}

		static int HeightAt(string p_Png, int p_X, int p_Y)
		{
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
				NewFlatMap(l_Frame, 64);
				Assert.Equal(64, l_Frame.m_HM.Width);
				Assert.Equal(64, l_Frame.m_HMCtl.Image.Width);

				// A left drag over the middle of the view raises the map under the brush.
				Mouse(l_Frame.m_HMCtl, "OnMouseMove", MouseButtons.Left, l_Frame.m_HMCtl.Width / 2, l_Frame.m_HMCtl.Height / 2);
				int l_X = l_Frame.m_Pencil.X, l_Y = l_Frame.m_Pencil.Y;
				l_Frame.m_HM.SaveToFile(l_Png);
				Assert.True(HeightAt(l_Png, l_X, l_Y) > 0);
				Assert.Equal(0, HeightAt(l_Png, (l_X + 32) % 64, l_Y));

				AnswerDialog<HMEdit.Dialogs.OffsetDlg>(d => d.Controls.OfType<NumericUpDown>().First().Value = 32);
				ClickMenu(l_Frame, "&Edit", "&Offset the heightmap");
				l_Frame.m_HM.SaveToFile(l_Png);
				Assert.Equal(0, HeightAt(l_Png, l_X, l_Y));
				Assert.True(HeightAt(l_Png, (l_X + 32) % 64, l_Y) > 0);

				string l_Normals = Path.Combine(l_Dir, "normals.png");
				AnswerDialog<HMEdit.Dialogs.DlgNormalMapExport>(d => d.Controls.OfType<TextBox>().Single().Text = l_Normals);
				ClickMenu(l_Frame, "&File", "&Export as normal map");
				Assert.True(File.Exists(l_Normals));
			}
		}

		[Fact]
		public void SavingAsXnbBuildsTheAssetThroughAssetsBuilder()
		{
			RunHMEdit(nameof(SaveAsXnb));
		}

		static void SaveAsXnb(MainFrame l_Frame)
		{
			string l_Xnb = Path.Combine(Suite.NewDir(), "map.xnb");
			l_Frame.m_HM.SaveToFile(l_Xnb);
			Assert.True(File.Exists(l_Xnb));
		}

		[Fact]
		public void LicenceBoxShowsTheTrialAndTheHardwareId()
		{
			using (Form l_Dlg = new GTCore.LicenseInfoDlg())
			{
				string[] l_Texts = l_Dlg.Controls.OfType<Label>().Select(l => l.Text).ToArray();
				Assert.Contains(l_Texts, t => t.StartsWith("No licence"));
				Assert.Contains(l_Texts, t => t.StartsWith("Hardware id: ") && t.Length > "Hardware id: ".Length);
			}
		}
	}
}
