/*
 * A thumbnail picture box that draws a lime frame around the part of MainFrame's heightmap pane
 * that is visible inside the pane's parent, and lets the user move that view. A left click or
 * left-button drag calls UpdateRect, which sizes the frame from the parent-to-pane ratio, centres
 * and clamps it, then scrolls the pane by setting negative Left and Top. Refresh works the other
 * way and rebuilds the frame from the pane's current offset. The Paint handler draws m_CurRect.
 * Both mappings need MainFrame.Instance.m_HMCtl and its Parent to exist.
 */
namespace HMEdit
{
	using System.Drawing;
	using System.Windows.Forms;

	public class HMThumbnail : System.Windows.Forms.PictureBox
	{
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Starts as Rectangle.Empty, a zero-size frame at the origin, until Refresh or UpdateRect
		/// sets it.
		/// </summary>
		private Rectangle m_CurRect = Rectangle.Empty;
		private Color RectColor = Color.Lime;
		public HMThumbnail()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only a drag with the left button moves the view; moves with no button or another button
		/// change nothing.
		/// </summary>
		private void HMThumbnail_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				this.UpdateRect(e.Location);
			}
		}

		private void UpdateRect(Point p_Location)
		{
			// The frame is the thumbnail scaled by the visible fraction: thumbnail 259 wide and
			// pane 1024 in a 512 parent give 129.
			m_CurRect.Width = this.Width * MainFrame.Instance.m_HMCtl.Parent.Width / MainFrame.Instance.m_HMCtl.Width;
			m_CurRect.Height = this.Height * MainFrame.Instance.m_HMCtl.Parent.Height / MainFrame.Instance.m_HMCtl.Height;
			// A pane no larger than its parent gives a frame as large as the thumbnail.
			if(m_CurRect.Width > this.Width - 1)
			{
				m_CurRect.Width = this.Width;
			}
			if(m_CurRect.Height > this.Height - 1)
			{
				m_CurRect.Height = this.Height;
			}
			// The frame is centred on the cursor and kept inside the thumbnail; the pane is then
			// scrolled by the inverse ratio.
			m_CurRect.Location = p_Location;
			m_CurRect.X -= m_CurRect.Width >> 1;
			m_CurRect.Y -= m_CurRect.Height >> 1;
			if(m_CurRect.X < 0)
			{
				m_CurRect.X = 0;
			}
			else if(m_CurRect.X + m_CurRect.Width > this.Width)
			{
				m_CurRect.X = this.Width - m_CurRect.Width;
			}
			if(m_CurRect.Y < 0)
			{
				m_CurRect.Y = 0;
			}
			else if(m_CurRect.Y + m_CurRect.Height > this.Height)
			{
				m_CurRect.Y = this.Height - m_CurRect.Height;
			}

			// The frame position is scaled by the pane-to-thumbnail ratio and then negated: frame
			// X 65 with pane width 1024 and thumbnail width 259 gives 66560 / 259 = 256, so Left
			// is -256.
			MainFrame.Instance.m_HMCtl.Left = -((m_CurRect.X * MainFrame.Instance.m_HMCtl.Width)/this.Width);
			MainFrame.Instance.m_HMCtl.Top = -((m_CurRect.Y * MainFrame.Instance.m_HMCtl.Height)/this.Height);

			base.Refresh();
		}

		private void HMThumbnail_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			using(Pen pen = new Pen(RectColor))
			{
				e.Graphics.DrawRectangle(pen, m_CurRect);
			}
		}

		private void HMThumbnail_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			UpdateRect(e.Location);
		}

		public override void Refresh()
		{
			m_CurRect.Width = this.Width * MainFrame.Instance.m_HMCtl.Parent.Width / MainFrame.Instance.m_HMCtl.Width;
			m_CurRect.Height = this.Height * MainFrame.Instance.m_HMCtl.Parent.Height / MainFrame.Instance.m_HMCtl.Height;
			// Inverse of UpdateRect. Integer division truncates, so the two mappings can differ by
			// a pixel.
			m_CurRect.X = -((MainFrame.Instance.m_HMCtl.Left * this.Width)/MainFrame.Instance.m_HMCtl.Width);
			m_CurRect.Y = -((MainFrame.Instance.m_HMCtl.Top * this.Height)/MainFrame.Instance.m_HMCtl.Height);

			base.Refresh();
		}

		/// 
		/// Nettoyage des ressources utilisées.
		/// 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// The 259 by 210 size and StretchImage scale the image to fill the thumbnail.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ShowAlways = true;
			// 
			// HMThumbnail
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.Size = new System.Drawing.Size(259, 210);
			this.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.toolTip1.SetToolTip(this, "Use this global map to navigate. You can also move the mouse with the middle button pressed.");
		
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HMThumbnail_MouseMove);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HMThumbnail_MouseClick);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.HMThumbnail_Paint);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
