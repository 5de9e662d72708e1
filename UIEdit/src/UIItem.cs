/*
 * Draws and edits one layout item as a child control of the pane, and keeps its bounds in an
 * ItemInfo record. ToUI copies the record onto the control, and FromUI copies the control back
 * after each drag step and on mouse up. A press selects the item through MainFrame, which also
 * shows the record in the property grid. The press then starts either a move, which goes through
 * MainPane's edge snapping and MainFrame.TranslateSelected, or a resize when it lands in the
 * border band. A context menu changes the stacking order and picks pictures, which are copied into
 * the project's assets folder first, and arrow keys nudge the item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UIEdit.Base;
using System.IO;

namespace UIEdit
{
    public class UIItem : Control
    {
        /// <summary>
        /// Width in pixels of the band along each edge where a press resizes instead of moving, and
        /// where the hover cursor changes.
        /// </summary>
        private const int BORDER_SIZE = 4;

        /// <summary>
        /// The layout record edited in the property grid. The constructor and SetInfo point its
        /// m_Owner back at this item.
        /// </summary>
        internal ItemInfo m_Info = new ItemInfo();

        private bool m_Dragged;
        /// <summary>
        /// Pointer position at the press, in item coordinates. Drag offsets are measured from it.
        /// </summary>
        private Point m_InitialDrag = Point.Empty;

        private Color m_SelectedColor = Color.FromArgb(200, 200, 255);

        public bool Selected;
        /// <summary>
        /// The edges the press landed on. If all are false the drag is a move; if any is true it is
        /// a resize.
        /// </summary>
        private bool m_DragLeft, m_DragTop, m_DragRight, m_DragBottom;

        /// <summary>
        /// The loaded picture, drawn unscaled at the top-left corner. SetTexture disposes of the
        /// old one when it replaces it.
        /// </summary>
        private Image m_Texture;

        private IContainer components;
        private ContextMenuStrip UIItemPopup;
        private ToolStripMenuItem BringToFrontItem;
        private ToolStripMenuItem SendToBackItem;
        private ToolStripMenuItem SetTextureItem;
        private ToolStripMenuItem SetAltTextureItem;


        public UIItem()
        {
            InitializeComponent();

            m_Info.m_Owner = this;
        }

        /// <summary>
        /// Adopts p_Info and sizes and places the control from it. No picture is loaded here, so
        /// callers such as MainPane.FromDesr call SetTexture afterwards.
        /// </summary>
        public void SetInfo(ItemInfo p_Info)
        {
            m_Info = p_Info;
            m_Info.m_Owner = this;

            ToUI();
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole client area itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // One pixel smaller so the border drawn at the end stays inside the control: a 100x50
            // item gets a rectangle from (0,0) to (99,49).
            Rectangle main = new Rectangle(0, 0, Width - 1, Height - 1);

            if (Selected == true)
            {
                if (m_Texture != null)
                {
                    e.Graphics.DrawImage(m_Texture, Point.Empty);
                    // An alpha of 150 out of 255 lets the picture show through the selection
                    // colour.
                    using (SolidBrush tint = new SolidBrush(Color.FromArgb(150, m_SelectedColor)))
                        e.Graphics.FillRectangle(tint, main);
                }
                else
                {
                    using (SolidBrush selected = new SolidBrush(m_SelectedColor))
                        e.Graphics.FillRectangle(selected, main);
                }
            }
            else
            {
                // A fully transparent back colour (alpha 0) is painted white.
                if (m_Info.BackColor.A != 0)
                {
                    using (SolidBrush back = new SolidBrush(m_Info.BackColor))
                        e.Graphics.FillRectangle(back, main);
                }
                else
                {
                    e.Graphics.FillRectangle(Brushes.White, main);
                }

                if (m_Texture != null)
                {
                    e.Graphics.DrawImage(m_Texture, Point.Empty);
                }
            }

            e.Graphics.DrawRectangle(Pens.Black, main);

            // The name is drawn last, so it sits on top at the top-left corner.
            e.Graphics.DrawString(m_Info.Name, Font, Brushes.Black, 0, 0);
        }

        private void UIItem_Click(object sender, EventArgs e)
        {
        }

        private void UIItem_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_Dragged == true)
            {
                // Distance of the pointer from where it grabbed the item, in item coordinates.
                Point mouseOffset = e.Location;
                mouseOffset.X -= m_InitialDrag.X;
                mouseOffset.Y -= m_InitialDrag.Y;

                // No edge was grabbed, so this is a move. AdjustPos runs first and may snap this
                // item to a neighbour's edge. After a snap, the selection moves only once the
                // pointer is more than MagnetDist away on either axis. With MagnetDist 5, an
                // offset of (3,1) keeps the item snapped, while (7,0) moves the selection.
                if ((m_DragLeft == false) && (m_DragRight == false) && (m_DragTop == false) && (m_DragBottom == false))
                {
                    // check magnet
                    if (MainPane.Instance.AdjustPos(this) == false ||
                        (Math.Abs(mouseOffset.X) > MainPane.Instance.MagnetDist || Math.Abs(mouseOffset.Y) > MainPane.Instance.MagnetDist))
                    {
                        MainFrame.Instance.TranslateSelected(mouseOffset);
                    }
                }
                else
                {
                    int fixedEdge;

                    if (m_DragLeft == true)
                    {
                        // The right edge stays put: Left shifts by the pointer offset and Width is
                        // recomputed from the saved Right. For example, Left 100 and Right 200
                        // with an offset of -10 give Left 90 and Width 110.
                        fixedEdge = Right;
                        Left += mouseOffset.X;
                        Width = fixedEdge - Left;
                    }
                    else
                        if (m_DragRight == true)
                        {
                            // In item coordinates the pointer's X is the new width, so the right
                            // edge follows the pointer.
                            Width = e.Location.X;
                        }

                    if (m_DragTop == true)
                    {
                        // Same as the left edge, but vertically: the saved Bottom stays fixed
                        // while Top moves.
                        fixedEdge = Bottom;
                        Top += mouseOffset.Y;
                        Height = fixedEdge - Top;
                    }
                    else
                        if (m_DragBottom == true)
                        {
                            Height = e.Location.Y;
                        }

                    Refresh();
                }

                // Copies position and size into m_Info on every drag step, so the record tracks
                // the control while it is being dragged.
                FromUI();
            }
            else
            {
                // Not dragging, so the cursor shows which resize a press here would start. Corners
                // are tested before edges: a point in the top-left or bottom-right 4x4 corner gets
                // the diagonal cursor SizeNWSE, not SizeWE.
                if ((e.Location.X < BORDER_SIZE && e.Location.Y < BORDER_SIZE) ||
                    (e.Location.X >= Width - BORDER_SIZE && e.Location.Y >= Height - BORDER_SIZE))
                {
                    Cursor = Cursors.SizeNWSE;
                }
                else
                    if ((e.Location.X < BORDER_SIZE && e.Location.Y >= Height - BORDER_SIZE) ||
                        (e.Location.X >= Width - BORDER_SIZE && e.Location.Y < BORDER_SIZE))
                    {
                        Cursor = Cursors.SizeNESW;
                    }
                    else
                        if (e.Location.X < BORDER_SIZE || e.Location.X >= Width - BORDER_SIZE)
                        {
                            Cursor = Cursors.SizeWE;
                        }
                        else
                            if (e.Location.Y < BORDER_SIZE || e.Location.Y >= Height - BORDER_SIZE)
                            {
                                Cursor = Cursors.SizeNS;
                            }

                            else
                                Cursor = Cursors.Default;
            }
        }

        private void UIItem_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag and stores the final bounds in m_Info.
            m_Dragged = false;
            FromUI();
        }

        private void UIItem_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a press on an unselected item changes the selection, so pressing an item that
            // is already selected keeps a multiple selection and drags it as a group.
            if (Selected == false)
            {
                // deselect other if ctrl key is not pressed
                if (Control.ModifierKeys != Keys.Control)
                {
                    MainFrame.Instance.ClearSelection();
                }

                MainFrame.Instance.m_LastSelected = this;

                // The property grid edits this item's record directly.
                MainFrame.Instance.m_PropertiesCtl.SelectedObject = m_Info;

                Selected = true;

                Refresh();
            }

            // Focus lets the arrow keys reach UIItem_KeyDown for this item.
            Focus();

            m_Dragged = true;

            m_InitialDrag = e.Location;

            // A press within BORDER_SIZE of an edge sets that edge's flag, and a corner sets two
            // flags. On an item narrower than 8 pixels both Left and Right can be set; the move
            // handler then tests Left first, so Left wins.
            m_DragLeft = e.Location.X < BORDER_SIZE;
            m_DragRight = e.Location.X >= Width - BORDER_SIZE;

            m_DragTop = e.Location.Y < BORDER_SIZE;
            m_DragBottom = e.Location.Y >= Height - BORDER_SIZE;
        }

        internal void Init()
        {
            // Links m_Info back to this item through ItemInfo.SetOwner.
            m_Info.SetOwner(this);
        }

        internal bool Intersect(Rectangle p_Selection)
        {
            // Bounds in the parent's coordinates. IntersectsWith needs a real overlap, so a
            // selection that only touches an edge does not count.
            Rectangle uiitem = new Rectangle(Left, Top, Width, Height);

            return uiitem.IntersectsWith(p_Selection);
        }

        /// <summary>
        /// Control to record: the reverse of ToUI.
        /// </summary>
        internal void FromUI()
        {
            m_Info.Width = Width;
            m_Info.Height = Height;
            m_Info.X = Left;
            m_Info.Y = Top;
        }

        internal void ToUI()
        {
            Width = m_Info.Width;
            Height = m_Info.Height;
            Left = m_Info.X;
            Top = m_Info.Y;
        }

        /// <summary>
        /// Index 0 is the front of the parent's stacking order, which is the same convention
        /// MainPane.FromDesr uses when it adds items.
        /// </summary>
        private void BringToFront_Click(object sender, EventArgs e)
        {
            Parent.Controls.SetChildIndex(this, 0);

            // update descr
            m_Info.BringToFront();
        }

        private void SendToBack_Click(object sender, EventArgs e)
        {
            // The last index is the back.
            Parent.Controls.SetChildIndex(this, Parent.Controls.Count - 1);

            // update descr
            m_Info.SendToBack();
        }

        // return text path selected
        //
        FileInfo SelectTexture()
        {
            // Null when the dialog is cancelled, otherwise the chosen file. The dialog is disposed
            // after it closes.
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
                // The picture is copied into the assets folder before it is loaded, because only
                // its file name is stored and later loads look for that name in the assets folder.
                MainFrame.Instance.m_Project.AddImageToProject(txFile.FullName);
                SetTexture(txFile.FullName);
            }
        }

        /// <summary>
        /// The alternate picture is copied and its file name is stored, but it is neither loaded
        /// nor drawn.
        /// </summary>
        void OnSetAltTexture(object sender, EventArgs e)
        {
            FileInfo txFile = SelectTexture();
            if (txFile != null)
            {
                MainFrame.Instance.m_Project.AddImageToProject(txFile.FullName);
                m_Info.AltTexture = txFile.Name;
            }
        }

        public void SetTexture(string p_Path)
        {
            FileInfo fi = new FileInfo(p_Path);
            // A path that does not exist is ignored without a message.
            if (fi.Exists == false)
                return;

            try
            {
                // If the load throws, neither m_Texture nor m_Info.Texture changes; the previous
                // texture is released once the new one is loaded.
                Image previous = m_Texture;
                m_Texture = new Bitmap(fi.FullName);
                if (previous != null)
                    previous.Dispose();

                // Only the file name is kept. MainPane.FromDesr joins it with the assets path when
                // the layout is loaded again.
                m_Info.Texture = fi.Name;

                // An item that is still zero pixels wide takes the picture's size. Otherwise the
                // picture keeps its own size and is clipped at the item's bounds.
                if (Width == 0)
                {
                    Width = m_Texture.Width;
                    Height = m_Texture.Height;
                }

                Refresh();
            }
            catch (Exception ex) { MessageBox.Show("Cannot load " + fi.Name + ": " + ex.Message, "UIEdit"); }
        }

        /// <summary>
        /// Arrow keys are normally used for focus navigation; returning true delivers them to
        /// UIItem_KeyDown instead.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Down:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                    return true;

                default:
                    return base.IsInputKey(keyData);
            }
        }

        private void UIItem_KeyDown(object sender, KeyEventArgs e)
        {
            // Each press moves only this control by one pixel. m_Info picks up the new position at
            // the next FromUI, for example on the next mouse up.
            int offset = 1;

            switch (e.KeyData)
            {
                case Keys.Down:
                    {
                        Top += offset;
                    }
                    break;

                case Keys.Up:
                    {
                        Top -= offset;
                    }
                    break;

                case Keys.Left:
                    {
                        Left -= offset;
                    }
                    break;

                case Keys.Right:
                    {
                        Left += offset;
                    }
                    break;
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

        /// <summary>
        /// Builds the context menu with its four entries wired to their handlers, and hooks up the
        /// mouse and key events. The constructor calls it before linking m_Info to this item.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            UIItemPopup = new ContextMenuStrip(components);
            BringToFrontItem = new ToolStripMenuItem();
            SendToBackItem = new ToolStripMenuItem();
            SetTextureItem = new ToolStripMenuItem();
            SetAltTextureItem = new ToolStripMenuItem();
            UIItemPopup.SuspendLayout();
            SuspendLayout();
            // 
            // UIItemPopup
            // 
            UIItemPopup.Items.AddRange(new ToolStripItem[] {
                BringToFrontItem,
                SendToBackItem,
                SetTextureItem,
                SetAltTextureItem});
            UIItemPopup.Name = "UIItemPopup";
            UIItemPopup.Size = new Size(160, 92);
            // 
            // BringToFrontItem
            // 
            BringToFrontItem.Name = "BringToFrontItem";
            BringToFrontItem.Size = new Size(168, 22);
            BringToFrontItem.Text = "Bring to front";
            BringToFrontItem.Click += new EventHandler(BringToFront_Click);
            // 
            // SendToBackItem
            // 
            SendToBackItem.Name = "SendToBackItem";
            SendToBackItem.Size = new Size(168, 22);
            SendToBackItem.Text = "Send to back";
            SendToBackItem.Click += new EventHandler(SendToBack_Click);
            // 
            // SetTextureItem
            // 
            SetTextureItem.Name = "SetTextureItem";
            SetTextureItem.Size = new Size(159, 22);
            SetTextureItem.Text = "Set Texture...";
            SetTextureItem.Click += new EventHandler(OnSetTexture);
            // 
            // SetAltTextureItem
            // 
            SetAltTextureItem.Name = "SetAltTextureItem";
            SetAltTextureItem.Size = new Size(159, 22);
            SetAltTextureItem.Text = "Set Alt Texture...";
            SetAltTextureItem.Click += new EventHandler(OnSetAltTexture);
            // 
            // UIItem
            // 
            BackColor = Color.White;
            ContextMenuStrip = UIItemPopup;
            Text = "Item";
            MouseMove += new MouseEventHandler(UIItem_MouseMove);
            Click += new EventHandler(UIItem_Click);
            MouseDown += new MouseEventHandler(UIItem_MouseDown);
            MouseUp += new MouseEventHandler(UIItem_MouseUp);
            KeyDown += new KeyEventHandler(UIItem_KeyDown);
            UIItemPopup.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
