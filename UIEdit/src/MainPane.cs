using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using UIEdit.Base;
using System.IO;

namespace UIEdit
{
    /// <summary>
    /// Picture box that hosts the layout items as child controls; the background image is stretched
    /// to the pane's size.
    /// </summary>
    public class MainPane : PictureBox
    {
        /// <summary>
        /// Set by whichever constructor ran last; UIItem reaches the pane only through this, so a
        /// second pane would take over snapping.
        /// </summary>
        internal static MainPane Instance;

        private IContainer components;

        /// <summary>
        /// Snap distance in pixels, inclusive: an edge 5 px away still snaps. UIItem also uses it
        /// as the distance a drag must exceed to pull free of a snap.
        /// </summary>
        internal int MagnetDist = 5;

        /// <summary>
        /// File name of the background picture, in the layout's Assets folder.
        /// </summary>
        internal string m_TextureName = "";

        public MainPane()
        {
            Instance = this;
            InitializeComponent();
        }

        public MainPane(IContainer container)
        {
            Instance = this;
            container.Add(this);
            BackColor = Color.White;
            InitializeComponent();
        }

        // align paint partner for typical control dimensions
        //
        public bool AdjustPos(Control p_Control)
        {
            bool res = false;

            Point controlPos1, controlPos2;

            // autoPos2 is the bottom-right corner, e.g. item at (10,10) sized 50x20 gives (60,30).
            Point autoPos1 = p_Control.Location;
            Point autoPos2 = p_Control.Location + p_Control.Size;

            // Each axis snaps on its own. The left or top edge is tried first, and the right or
            // bottom edge only when that fails.
            foreach (Control ctl in Controls)
            {
                if (p_Control != ctl)
                {
                    controlPos1 = ctl.Location;
                    controlPos2 = ctl.Location + ctl.Size;

                    // LEFT
                    // top left corner of control to the top left corner of target control
                    if (Math.Abs((controlPos1.X - autoPos1.X)) <= MagnetDist)
                    {
                        res = true;
                        autoPos1.X = controlPos1.X;
                    }
                    else
                        // right edge of control to the right edge of target control
                        if (Math.Abs(controlPos2.X - autoPos2.X) <= MagnetDist)
                        {
                            res = true;
                            // Keeps the width and moves the left edge so the right edges line up,
                            // e.g. neighbour right 100, width 30 gives X = 70.
                            autoPos1.X = controlPos2.X - p_Control.Width;
                        }


                    // ALIGN TOP
                    // top left corner of control to the top left corner of target control
                    if (Math.Abs(controlPos1.Y - autoPos1.Y) <= MagnetDist)
                    {
                        res = true;
                        autoPos1.Y = controlPos1.Y;
                    }
                    else
                        // bottom edge of control to the bottom edge of target control
                        if (Math.Abs(controlPos2.Y - autoPos2.Y) <= MagnetDist)
                        {
                            res = true;
                            autoPos1.Y = controlPos2.Y - p_Control.Height;
                        }

                    if (res == true)
                    {
                        p_Control.Location = autoPos1;
                        // The first sibling that snaps on either axis wins; later siblings are not
                        // checked, even for the other axis.
                        break;
                    }
                }
            }
            return res;
        }

        // return text path selected
        //
        FileInfo SelectTexture()
        {
            FileInfo res = null;

            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "Texture (*.bmp, *.jpg, *.png, *.tga)|*.bmp;*.jpg;*.jpeg;*.tga;*.png";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                res = new FileInfo(dlg.FileName);
            }
            dlg.Dispose();

            return res;
        }

        void OnSetTexture(object sender, EventArgs e)
        {
            FileInfo txFile = SelectTexture();
            if (txFile != null)
            {
                MainFrame.Instance.m_Project.AddImageToProject(txFile.FullName);
                SetTexture(txFile.FullName);
            }
        }

        public void SetTexture(string p_Path)
        {
            FileInfo fi = new FileInfo(p_Path);
            // A missing file leaves the current image unchanged, with no message.
            if (fi.Exists == false)
                return;

            try
            {
                // An unreadable image is reported and the previous image stays; a new one releases
                // the previous.
                Image previous = Image;
                Image = new Bitmap(fi.FullName);
                if (previous != null)
                    previous.Dispose();
                m_TextureName = fi.Name;
            }
            catch (Exception ex) { MessageBox.Show("Cannot load " + fi.Name + ": " + ex.Message, "UIEdit"); }
        }

        private void MainPane_DoubleClick(object sender, EventArgs e)
        {
            OnSetTexture(null, null);
        }

        /// <summary>
        /// The pane takes the size, colour and picture of the layout's root, and the root's
        /// children as its items; a later child is in front of the earlier ones. Pictures are read
        /// from p_AssetsPath.
        /// </summary>
        internal void FromDesr(SceneLayout p_Descr, string p_AssetsPath)
        {
            Controls.Clear();

            Size = new Size(p_Descr.Root.Width, p_Descr.Root.Height);
            BackColor = p_Descr.Root.BackColor;
            Image = null;
            m_TextureName = "";
            if (String.IsNullOrEmpty(p_Descr.Root.Texture) == false)
            {
                SetTexture(Path.Combine(p_AssetsPath, p_Descr.Root.Texture));
            }

            foreach (ItemInfo info in p_Descr.Root.Children)
            {
                UIItem item = new UIItem();
                item.SetInfo(info);
                if (String.IsNullOrEmpty(info.Texture) == false)
                {
                    item.SetTexture(Path.Combine(p_AssetsPath, info.Texture));
                }
                Controls.Add(item);
                Controls.SetChildIndex(item, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();
            SizeMode = PictureBoxSizeMode.StretchImage;
            DoubleClick += new EventHandler(MainPane_DoubleClick);
            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }
    }
}
