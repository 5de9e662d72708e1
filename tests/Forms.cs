using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tools.Tests
{
	/// <summary>
	/// Drives the windows of the suite's programs in this process, as a user would.
	/// </summary>
	static class Forms
	{
		public static T Find<T>(Control p_Parent) where T : Control
		{
			foreach (Control l_Child in p_Parent.Controls)
			{
				T l_Found = l_Child as T ?? Find<T>(l_Child);
				if (l_Found != null)
					return l_Found;
			}
			return null;
		}

		/// <summary>What the mouse does on the control (OnMouseDown, OnMouseMove, OnMouseUp).</summary>
		public static void Mouse(Control p_Control, string p_Event, MouseButtons p_Button, int p_X, int p_Y)
		{
			typeof(Control).GetMethod(p_Event, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(p_Control, new object[] { new MouseEventArgs(p_Button, 1, p_X, p_Y, 0) });
		}

		/// <summary>A key the form's menus take as a shortcut; true when one took it.</summary>
		public static bool Key(Form p_Form, Keys p_Keys)
		{
			return (bool)typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(p_Form, new object[] { Message.Create(p_Form.Handle, 0x100, (IntPtr)p_Keys, IntPtr.Zero), p_Keys });
		}

		/// <summary>Holds down (or lets go of) Ctrl, as Control.ModifierKeys reads it under Mono.</summary>
		public static void HoldCtrl(bool p_Down)
		{
			Assembly l_Forms = typeof(Form).Assembly;
			object l_Keyboard = l_Forms.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			byte[] l_State = (byte[])l_Keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(l_Keyboard);
			l_State[(int)Keys.ControlKey] = (byte)(p_Down ? 0x80 : 0);
		}

		public static void ClickMenu(Form p_Form, string p_Menu, string p_Item)
		{
			ToolStripMenuItem l_Menu = (ToolStripMenuItem)p_Form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == p_Menu);
			l_Menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == p_Item).PerformClick();
		}

		/// <summary>Answers the next modal dialog of type T with its OK (or p_Button) button, after p_Fill, p_Wait ticks after it shows.</summary>
		public static Timer AnswerDialog<T>(Action<T> p_Fill, string p_Button = "OK", int p_Wait = 0) where T : Form
		{
			Timer l_Timer = new Timer { Interval = 50 };
			int l_Ticks = 0;
			l_Timer.Tick += (s, e) =>
			{
				T l_Dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
				if (l_Dlg != null && l_Ticks++ >= p_Wait)
				{
					l_Timer.Stop();
					p_Fill(l_Dlg);
					l_Dlg.Controls.OfType<Button>().Single(b => b.Text == p_Button).PerformClick();
				}
			};
			l_Timer.Start();
			return l_Timer;
		}

		/// <summary>Answers the next file dialog with p_Path and its p_Button (Open or Save).</summary>
		public static void AnswerFileDialog(string p_Path, string p_Button)
		{
			// Mono's file dialog makes thumbnails of the folder's pictures on a thread that waits for the dialog's own; closed before they are done, both wait forever: let its loop run half a second first.
			AnswerDialog<Form>(d => d.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = p_Path, p_Button, 10);
		}

	}
}
