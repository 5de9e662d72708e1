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
				Assert.Single(l_Items, i => i.Selected);
				Assert.Equal(l_Items.Single(i => i.Selected).m_Info, l_Frame.m_PropertiesCtl.SelectedObject);

				foreach (UIItem l_Item in l_Items)
					l_Item.Selected = true;
				l_Frame.TranslateSelected(new Point(5, 7));
				Assert.Contains(l_Items, i => i.m_Info.X == 15 && i.m_Info.Y == 27);
				Assert.Contains(l_Items, i => i.m_Info.X == 205 && i.m_Info.Y == 27);

				// A press on the empty pane clears the selection and shows the pane itself.
				Mouse(PaneOf(l_Frame), "OnMouseDown", MouseButtons.Left, 400, 400);
				Assert.DoesNotContain(l_Items, i => i.Selected);
				ScreenInfo l_Screen = Assert.IsType<ScreenInfo>(l_Frame.m_PropertiesCtl.SelectedObject);
				l_Screen.Width = 320;
				Assert.Equal(320, PaneOf(l_Frame).Width);
			}
		}

		[Fact]
		public void SavedLayoutOpensWithTheSameItems()
		{
			string l_Path = Path.Combine(Suite.NewDir(), "menu.uix");
			UIProject l_Project = new UIProject();
			ItemInfo l_Info = new ItemInfo { Name = "play", X = 10, Y = 20, Width = 100, Height = 30, ParentNode = l_Project.MainDescr.Root };
			l_Project.MainDescr.Root.Children.Add(l_Info);
			Assert.True(l_Project.Save(l_Path));

			UIProject l_Opened = new UIProject();
			Assert.True(l_Opened.Load(l_Path));
			using (MainPane l_Pane = new MainPane())
			{
				l_Pane.FromDesr(l_Opened.MainDescr);
				UIItem l_Item = l_Pane.Controls.OfType<UIItem>().Single();
				Assert.Equal("play", l_Item.m_Info.Name);
				Assert.Equal(new Rectangle(10, 20, 100, 30), l_Item.Bounds);
			}
		}
	}
}
