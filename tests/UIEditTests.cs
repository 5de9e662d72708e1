using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UIEdit;
using Xunit;

namespace Tools.Tests
{
	using static Forms;

	public class UIEditTests
	{
		static MainPane PaneOf(MainFrame p_Frame)
		{
			return p_Frame.Controls.OfType<MainPane>().Single();
		}

		static void AddItemAt(MainFrame p_Frame, int p_X, int p_Y)
		{
			// Add item arms the pane, and the press that follows places the item at (p_X, p_Y).
			ClickMenu(p_Frame, "&Item", "&Add item");
			Mouse(PaneOf(p_Frame), "OnMouseDown", MouseButtons.Left, p_X, p_Y);
		}

		[Fact]
		public void AddItemsSelectAndMoveThemTogether()
		{
			using (MainFrame l_Frame = new MainFrame())
			{
				AddItemAt(l_Frame, 10, 20);
				AddItemAt(l_Frame, 200, 20);
				UIItem[] l_Items = PaneOf(l_Frame).Controls.OfType<UIItem>().ToArray();
				Assert.Equal(2, l_Items.Length);
				// After two adds, exactly one item is selected, and the property grid shows that
				// item's m_Info.
				Assert.Single(l_Items, i => i.Selected);
				Assert.Equal(l_Items.Single(i => i.Selected).m_Info, l_Frame.m_PropertiesCtl.SelectedObject);

				foreach (UIItem l_Item in l_Items)
					l_Item.Selected = true;
				// A shift of (5, 7) moves (10, 20) to (15, 27) and (200, 20) to (205, 27).
				l_Frame.TranslateSelected(new Point(5, 7));
				Assert.Contains(l_Items, i => i.m_Info.X == 15 && i.m_Info.Y == 27);
				Assert.Contains(l_Items, i => i.m_Info.X == 205 && i.m_Info.Y == 27);

				// A press on the empty pane clears the selection and shows the pane itself.
				Mouse(PaneOf(l_Frame), "OnMouseDown", MouseButtons.Left, 400, 400);
				Assert.DoesNotContain(l_Items, i => i.Selected);
				ScreenInfo l_Screen = Assert.IsType<ScreenInfo>(l_Frame.m_PropertiesCtl.SelectedObject);
				// Changing the width in ScreenInfo resizes the pane itself.
				l_Screen.Width = 320;
				Assert.Equal(320, PaneOf(l_Frame).Width);
			}
		}

		static void Texture(UIItem p_Item, string p_Menu, string p_Picture)
		{
			// The file dialog's answer is queued before the menu click that opens it.
			AnswerFileDialog(p_Picture, "Open");
			p_Item.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == p_Menu).PerformClick();
		}

		static Color ShownAt(Control p_Control, int p_X, int p_Y)
		{
			// Renders the control into a bitmap of its own size and reads one pixel; p_X and p_Y
			// must lie inside that size, or GetPixel throws.
			using (Bitmap l_Shot = new Bitmap(p_Control.Width, p_Control.Height))
			{
				p_Control.DrawToBitmap(l_Shot, new Rectangle(Point.Empty, p_Control.Size));
				return l_Shot.GetPixel(p_X, p_Y);
			}
		}

		[Fact]
		public void SavedLayoutKeepsItsPicturesAndPaneAndOpensAgain()
		{
			string l_Dir = Suite.NewDir();
			string l_Path = Path.Combine(l_Dir, "saved", "menu.uix");
			Color[] l_Colors = { Color.Red, Color.Yellow, Color.Green };
			string[] l_Pictures = new[] { "red.png", "yellow.png", "bg.png" }.Select(n => Path.Combine(l_Dir, n)).ToArray();
			// Writes three 60 by 30 pictures, each one solid colour: red, yellow and the green
			// background.
			for (int i = 0; i < 3; i++)
			{
				using (Bitmap l_Picture = new Bitmap(60, 30))
				{
					using (Graphics l_Gfx = Graphics.FromImage(l_Picture))
						l_Gfx.Clear(l_Colors[i]);
					l_Picture.Save(l_Pictures[i]);
				}
			}

			using (MainFrame l_Frame = new MainFrame())
			{
				MainPane l_Pane = PaneOf(l_Frame);
				Assert.True(Key(l_Frame, Keys.Control | Keys.I));
				Mouse(l_Pane, "OnMouseDown", MouseButtons.Left, 10, 20);
				AddItemAt(l_Frame, 200, 20);
				UIItem[] l_Items = l_Pane.Controls.OfType<UIItem>().OrderBy(i => i.Left).ToArray();
				Assert.Equal(2, l_Items.Length);
				Texture(l_Items[0], "Set Texture...", l_Pictures[0]);
				Texture(l_Items[1], "Set Texture...", l_Pictures[1]);
				Texture(l_Items[1], "Set Alt Texture...", l_Pictures[0]);
				l_Items[1].m_Info.Text = "Tom's <menu> & \"more\"";
				l_Items[1].m_Info.AltText = "alt";
				l_Items[1].m_Info.StretchMode = StretchMode.Stretch;
				AnswerFileDialog(l_Pictures[2], "Open");
				// A press on empty space selects the pane, and the double click opens a file
				// dialog, answered with bg.png.
				Mouse(l_Pane, "OnMouseDown", MouseButtons.Left, 400, 400);
				Mouse(l_Pane, "OnDoubleClick", MouseButtons.Left, 400, 400);
				ScreenInfo l_Screen = (ScreenInfo)l_Frame.m_PropertiesCtl.SelectedObject;
				Assert.Equal("bg.png", l_Screen.Texture);
				l_Screen.Width = 500;
				l_Screen.Height = 400;
				l_Screen.BGColor = Color.Blue;

				// Ctrl+S on a new layout saves it as: the pictures go into its Assets folder.
				AnswerFileDialog(l_Path, "Save");
				Assert.True(Key(l_Frame, Keys.Control | Keys.S));
				// Only the file names in Assets are compared, sorted; red.png is used twice but
				// must appear once.
				Assert.Equal(new[] { "bg.png", "red.png", "yellow.png" }, Directory.GetFiles(Path.Combine(l_Dir, "saved", "Assets")).Select(Path.GetFileName).OrderBy(n => n));
				// Loading the file as XML proves that the quotes, angle brackets and ampersand in
				// the text were written as well-formed XML.
				new System.Xml.XmlDocument().Load(l_Path);

				// Ctrl+N resets the layout: no items, a 640 by 480 pane, no picture and an empty
				// texture.
				Assert.True(Key(l_Frame, Keys.Control | Keys.N));
				Assert.Empty(l_Pane.Controls.OfType<UIItem>());
				Assert.Equal(new Size(640, 480), l_Pane.Size);
				Assert.Null(l_Pane.Image);
				Assert.Equal("", l_Screen.Texture);

				AnswerFileDialog(l_Path, "Open");
				Assert.True(Key(l_Frame, Keys.Control | Keys.O));
				l_Items = l_Pane.Controls.OfType<UIItem>().OrderBy(i => i.Left).ToArray();
				// The pixel at (40, 20), inside each item, must show that item's picture after the
				// reopen.
				Assert.Equal(new[] { Color.Red.ToArgb(), Color.Yellow.ToArgb() }, l_Items.Select(i => ShownAt(i, 40, 20).ToArgb()));
				Assert.Equal(new object[] { "Tom's <menu> & \"more\"", "alt", StretchMode.Stretch }, new object[] { l_Items[1].m_Info.Text, l_Items[1].m_Info.AltText, l_Items[1].m_Info.StretchMode });
				Assert.Equal(new Size(500, 400), l_Pane.Size);
				Assert.Equal(Color.Blue.ToArgb(), l_Pane.BackColor.ToArgb());
				// The pixel at (250, 300) must come from bg.png's green rather than the blue
				// BackColor.
				Assert.Equal(Color.Green.ToArgb(), ShownAt(l_Pane, 250, 300).ToArgb());
				Assert.Equal("bg.png", l_Screen.Texture);
			}
			string l_Output;
			Assert.Equal(0, Suite.Run(l_Dir, "WorldPlayer.exe", "\"" + l_Path + "\"", out l_Output));
			// The player names the first item item1 and reports its (10, 20) position, along with
			// a 100 by 30 size.
			Assert.Contains("item item1 at 10, 20, 100, 30", l_Output);
		}
	}
}
