/*
 * PictureBox that shows the height map preview scaled by MainFrame.Instance.ZoomFactor and keeps
 * it placed within its parent. Refresh resizes the control to the image size times the zoom and
 * then corrects its position through CheckLocation. The mouse handlers only focus the control and
 * switch the cursor.
 */
namespace HMEdit
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class HMPane : System.Windows.Forms.PictureBox
	{
		public HMPane()
		{
			InitializeComponent();
		}

		InfoTips m_Tips = new InfoTips();

		public override void Refresh()
		{
			if(this.Image != null)
			{
				this.Width = this.Image.Width * MainFrame.Instance.ZoomFactor;
				this.Height = this.Image.Height * MainFrame.Instance.ZoomFactor;
				this.Location = this.CheckLocation(this.Location);
			}
		}

		/// <summary>
		/// On each axis, a pane smaller than its parent is centred; otherwise it is kept covering
		/// the parent with no gap. A parent of 400 and a pane of 256 give X 72, while a pane of 600
		/// at X -300 would leave a gap and moves to -200. Parent must be set.
		/// </summary>
		public System.Drawing.Point CheckLocation(System.Drawing.Point p_Location)
		{
			System.Drawing.Point location = p_Location;
			if(this.Width < this.Parent.Width)
			{
				location.X = (this.Parent.Width - this.Width) >> 1;
			}
			else if(location.X > 0)
			{
				location.X = 0;
			}
			else if(location.X + this.Width < this.Parent.Width)
			{
				location.X = this.Parent.Width - this.Width;
			}
			if(this.Height < this.Parent.Height)
			{
				location.Y = (this.Parent.Height - this.Height) >> 1;
			}
			else if(location.Y > 0)
			{
				location.Y = 0;
			}
			else if(location.Y + this.Height < this.Parent.Height)
			{
				location.Y = this.Parent.Height - this.Height;
			}
			return location;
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
		private System.ComponentModel.IContainer components;
		
		private void InitializeComponent() {
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// HMPane
			// 
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HMPane_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.HMPane_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HMPane_MouseUp);
			this.MouseEnter += new System.EventHandler(this.HMPane_MouseEnter);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		private void HMPane_MouseEnter(object sender, System.EventArgs e)
		{
			this.Focus();
		}

		private void HMPane_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}
		
		/// <summary>
		/// The middle button shows a hand cursor, and releasing any button restores the cross.
		/// </summary>
		private void HMPane_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Middle)
			{
				this.Cursor = Cursors.Hand;				
			}
		}

		private void HMPane_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Cursor = Cursors.Cross;
		}
	}
}
