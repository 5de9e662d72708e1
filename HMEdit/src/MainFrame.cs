/*
 * Runs the heightmap editor window: it keeps the HMImage being edited, two HMPencil brushes (left
 * button and right button), and the zoom and pan state of the HMPane that shows the map. Mouse
 * events on the pane turn pane pixels into map cells, apply a brush, or pan the pane with the
 * middle button. The wheel either zooms with Ctrl or changes the brush size. Every full view
 * update goes through RefreshHM, whose PushOffset/PopOffset pair must surround the image swap so
 * the pane shifts by the change in cell position. The static Instance gives the pane and thumbnail
 * controls access to this shared state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GTCore;
using System.IO;

namespace HMEdit
{
    /// <summary>
    /// Main editor window. It holds the heightmap, the brush used with the left button and the one
    /// used with the right button, and the zoom and pan state of the pane.
    /// </summary>
    public class MainFrame : Form
    {
        /// <summary>
        /// This is set in the constructor. HMPane and HMThumbnail read the zoom and map state
        /// through it.
        /// </summary>
        internal static MainFrame Instance;
        /// <summary>
        /// Loaded once in the constructor and stretched over the brush footprint by the pane's
        /// Paint handler.
        /// </summary>
        private Bitmap m_CursorBmp;

        /// <summary>
        /// Brush for the left button; MouseMove writes its X and Y as map cells, and PopOffset
        /// overwrites them with m_CursorPos.
        /// </summary>
        internal HMPencil m_Pencil = new HMPencil();
        /// <summary>
        /// Before each right-button use, MouseMove copies position, strength, attenuation and size
        /// into this brush from m_Pencil.
        /// </summary>
        internal HMPencil m_AltPencil = new HMPencil();
        /// <summary>
        /// The edited map; its CurImage is shown by both the pane and the thumbnail.
        /// </summary>
        internal HMImage m_HM = new HMImage();
        /// <summary>
        /// Set by MouseEnter, cleared by MouseLeave, and read by the Paint handler.
        /// </summary>
        internal bool m_DrawCursor;
        /// <summary>
        /// Last mouse position in pane pixels, except after a Ctrl-wheel event, which divides it by
        /// the new zoom.
        /// </summary>
        private Point m_CursorPos = Point.Empty;

        /// <summary>
        /// Object shown in the property grid; the tool buttons write its Mode and ModeAlt.
        /// </summary>
        internal PropHandler m_PropHandler = new PropHandler();
        /// <summary>
        /// Started only when the licence check fails. Its Tick handler never stops it, so the
        /// dialog returns at the same interval.
        /// </summary>
        internal Timer m_TrialTimer = new Timer();

        /// <summary>
        /// CheckLocation takes the shown size as image size times this value. The wheel keeps it a
        /// power of two from 1 to 32.
        /// </summary>
        internal int ZoomFactor = 8;
        /// <summary>
        /// PushOffset stores a map cell here and PopOffset turns it into a pixel shift, so its
        /// meaning depends on which of the two ran last.
        /// </summary>
        internal Point ZoomOffset = Point.Empty;
        /// <summary>
        /// Pane-relative point of the last press of any button, used as the anchor for
        /// middle-button panning.
        /// </summary>
        private Point m_StartDragPos = Point.Empty;
        /// <summary>
        /// Bounds for the random trial interval. Load uses Next(60, 301), so the popup comes every
        /// 60 to 300 seconds.
        /// </summary>
        internal int m_MinTrialPopup = 60;	// in seconds
        internal int m_MaxTrialPopup = 300;	// in seconds

        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem quitToolStripMenuItem;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel m_StatusTextCtl;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem generateToolStripMenuItem;
        private ToolStripMenuItem runToolStripMenuItem;
        private ToolStrip toolStrip2;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton SelectBtn;
        private ToolStripButton RaiseBtn;
        private ToolStripButton NoiseBtn;
        private SplitContainer splitContainer1;
        private PropertyGrid m_PropertiesCtl;
        private ToolStripButton toolStripButton4;
        private SplitContainer splitContainer2;
        private HMThumbnail m_ThumbCtl;
        internal HMPane m_HMCtl;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem offsetTheHeightmapToolStripMenuItem;
        private ToolTip MainTooltip;
        private ToolStripMenuItem helpToolStripMenuItem1;
        private ToolStripMenuItem contactToolStripMenuItem;
        private ToolStripMenuItem exportAsNormalMapToolStripMenuItem;

        /// <summary>
        /// Instance is assigned first, so it already refers to this form while InitializeComponent
        /// builds the child controls.
        /// </summary>
        public MainFrame()
        {
            Instance = this;
            InitializeComponent();
            // The Bitmap constructor throws if this file is absent from the startup folder.
            m_CursorBmp = new Bitmap(Path.Combine(Application.StartupPath, "cursor_zone.png"));
        }

        #region == Buttons ==
        private void MainFrame_Load(object sender, EventArgs e)
        {
            // Wheel messages go to the control with focus, so the pane takes focus here and again
            // on every click.
            m_HMCtl.MouseWheel += new MouseEventHandler(MainFrame_MouseWheel);
            m_HMCtl.Focus();

            // Without a licence the editor runs as a trial: the licence box pops up now and then.
            if (!GTHelper.LoadAndCheckLicense())
            {
                // Next excludes its upper bound, hence the + 1. A draw of 120 gives an interval of
                // 120000 ms.
                m_TrialTimer.Interval = new Random().Next(m_MinTrialPopup, m_MaxTrialPopup + 1) * 1000;
                m_TrialTimer.Tick += new EventHandler(OnLicenseInfo);
                m_TrialTimer.Start();
            }
            // The defaults below are set after the grid is bound; the grid shows them once
            // RaiseBtn_Click refreshes it.
            m_PropertiesCtl.SelectedObject = m_PropHandler;
            m_HMCtl.Cursor = Cursors.Cross;

            m_PropHandler.Size = 10;
            m_PropHandler.Strength = 5;
            m_PropHandler.Attenuation = 5;

            // Creates the starting 128 × 128 map that RefreshHM then shows.
            m_HM.Init(128, 128, true, 60, GenerationMethod.Random, 0, 255);

            // Calling the handler directly also checks the button and sets the right-button mode.
            RaiseBtn_Click(null, null);
            RefreshHM();
        }

        /// <summary>
        /// The three mode buttons behave as a radio group: each click handler clears all three and
        /// then checks itself.
        /// </summary>
        private void ClearBtnSel()
        {
            SelectBtn.Checked = false;
            RaiseBtn.Checked = false;
            NoiseBtn.Checked = false;
        }
        private void SelectBtn_Click(object sender, EventArgs e)
        {
            ClearBtnSel();
            // Select leaves ModeAlt as the previous tool set it.
            m_PropHandler.Mode = PencilMode.Select;
            m_PropertiesCtl.Refresh();
            SelectBtn.Checked = true;
        }
        private void RaiseBtn_Click(object sender, EventArgs e)
        {
            ClearBtnSel();
            m_PropHandler.Mode = PencilMode.Raise;
            m_PropHandler.ModeAlt = PencilMode.Lower;
            m_PropertiesCtl.Refresh();
            RaiseBtn.Checked = true;
        }
        private void NoiseBtn_Click(object sender, EventArgs e)
        {
            ClearBtnSel();
            m_PropHandler.Mode = PencilMode.Noise;
            m_PropHandler.ModeAlt = PencilMode.Smooth;
            m_PropertiesCtl.Refresh();
            NoiseBtn.Checked = true;
        }
        private void m_HMCtl_Click(object sender, EventArgs e)
        {
            // This runs the brush once at the click point, so a click without movement still
            // paints. The cast relies on Click carrying MouseEventArgs.
            m_HMCtl_MouseMove(sender, (MouseEventArgs)e);
            m_HMCtl.Focus();
        }
        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Any loadable file|*.bmp;*.png;*.tga;*.jpg;*.jpeg;*.gif;*.tiff";
            dlg.Filter += "|PNG|*.png";
            dlg.Filter += "|Bitmap|*.bmp";
            dlg.Filter += "|Jpeg|*.jpg;*.jpeg";
            dlg.Filter += "|Targa|*.tga";
            dlg.Filter += "|GIF|*.gif";
            dlg.Filter += "|TIFF|*.tiff";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // RefreshHM is needed so the pane and thumbnail show the loaded image and the pane
                // is repositioned.
                m_HM.LoadFromFile(dlg.FileName);
                RefreshHM();
            }
        }
        private void OnSaveAs(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            // The open filter lists no .xnb, so assets saved this way are not offered for opening.
            dlg.Filter = "Any map file|*.bmp;*.png;*.tga;*.jpg;*.jpeg;*.gif;*.tiff;*.xnb";
            dlg.Filter += "|PNG|*.png";
            dlg.Filter += "|Bitmap|*.bmp";
            dlg.Filter += "|Jpeg|*.jpg;*.jpeg";
            dlg.Filter += "|Targa|*.tga";
            dlg.Filter += "|GIF|*.gif";
            dlg.Filter += "|TIFF|*.tiff";
            dlg.Filter += "|XNA Asset|*.xnb";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_HM.SaveToFile(dlg.FileName);
            }
        }
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new GTCore.AboutBox().ShowDialog();
        }

        private void m_HMCtl_Paint(object sender, PaintEventArgs e)
        {
            if (m_DrawCursor)
            {
                // The brush spans 2 × Size map cells, scaled to pane pixels. Size 10, pane 473
                // wide, map 128 wide gives 20 × 473 / 128 = 73 pixels. Multiplying before dividing
                // keeps the integer result from collapsing.
                Size size = new Size(m_Pencil.Size * 2 * m_HMCtl.Width / m_HM.Width, m_Pencil.Size * 2 * m_HMCtl.Height / m_HM.Height);
                Point pos = m_CursorPos;
                // This centres the cursor image on the mouse.
                pos.Offset(-(size.Width >> 1), -(size.Height >> 1));

                Rectangle rect = new Rectangle(pos, size);
                // Drawn in the Paint event, so the overlay lies on top of the map image the pane
                // has already painted.
                e.Graphics.DrawImage(m_CursorBmp, rect);
            }
        }

        /// <summary>
        /// Shown modally, so the editor waits until the build dialog closes.
        /// </summary>
        private void OnRun(object sender, EventArgs e)
        {
            BuildDlg dlg = new BuildDlg();
            dlg.ShowDialog();
        }
        #endregion

        private void OnNew(object sender, EventArgs e)
        {
            NewHMDlg dlg = new NewHMDlg();
            if (dlg.ShowDialog() != DialogResult.OK) return;

            // Nothing here changes m_HM. After OK the zoom goes back to 8 and the view is rebuilt
            // from whatever CurImage now holds.
            ZoomFactor = 8;
            m_PropertiesCtl.Refresh();
            RefreshHM();
        }

        /// <summary>
        /// PushOffset must record the brush cell before the image changes. PopOffset runs after the
        /// repaint and shifts the pane by the difference.
        /// </summary>
        internal void RefreshHM()
        {
            PushOffset();
            m_HMCtl.Image = m_HM.CurImage;
            m_ThumbCtl.Image = m_HM.CurImage;
            m_HMCtl.Refresh();
            PopOffset();
            // The thumbnail repaints last, after PopOffset has moved the pane.
            m_ThumbCtl.Refresh();
        }

        private void PopOffset()
        {
            // m_CursorPos is copied as is. It is a map cell only when the caller has already
            // divided it, as the Ctrl-wheel branch does. For the other callers it is the raw pixel
            // position.
            m_Pencil.X = m_CursorPos.X;
            m_Pencil.Y = m_CursorPos.Y;
            // Push recorded (40, 30) and the cursor is (32, 24). At zoom 8 that gives (8, 6) × 8 =
            // (64, 48), so the pane moves 64 left and 48 up.
            ZoomOffset.X -= m_Pencil.X;
            ZoomOffset.Y -= m_Pencil.Y;
            ZoomOffset.X *= ZoomFactor;
            ZoomOffset.Y *= ZoomFactor;

            // This move does not pass through CheckLocation, unlike middle-button panning.
            m_HMCtl.Left -= ZoomOffset.X;
            m_HMCtl.Top -= ZoomOffset.Y;
            m_HMCtl.Refresh();
        }

        private void PushOffset()
        {
            // The anchor is the brush cell from the last MouseMove. It is still (0, 0) if the
            // mouse has not moved yet.
            ZoomOffset = new Point(m_Pencil.X, m_Pencil.Y);
            // Only a value past the map size falls back to the centre; a value equal to the width
            // is kept.
            if (ZoomOffset.X > m_HM.Width)
                ZoomOffset.X = m_HM.Width / 2;
            if (ZoomOffset.Y > m_HM.Height)
                ZoomOffset.Y = m_HM.Height / 2;
        }

		private void m_HMCtl_MouseMove(object sender, MouseEventArgs e)
        {
            m_CursorPos = e.Location;
            // Pane pixel to map cell, truncated. Pixel 236 on a 473-wide pane over a 128-wide map
            // gives 236 × 128 / 473 = 63.
            m_Pencil.X = e.X * m_HM.Width / m_HMCtl.Width;
            m_Pencil.Y = e.Y * m_HM.Height / m_HMCtl.Height;

            // The status line shows the cell just computed, before any brush is applied.
            m_StatusTextCtl.Text = string.Format("Map size: {0}x{1}. Cur pos: {2}x{3}", m_HM.Width, m_HM.Height, m_Pencil.X, m_Pencil.Y);

            // Buttons are compared with ==, so a chord of two buttons takes none of these
            // branches.
            if (e.Button == MouseButtons.Left)
            {
                // CurImage is read again after Apply and assigned to the pane, so the pane shows
                // the current image.
                m_HM.Apply(m_Pencil);
                m_HMCtl.Image = m_HM.CurImage;
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Mode is not copied, so the right-button brush keeps whatever mode it already
                // has.
                m_AltPencil.X = m_Pencil.X;
                m_AltPencil.Y = m_Pencil.Y;
                m_AltPencil.Strength = m_Pencil.Strength;
                m_AltPencil.Attenuation = m_Pencil.Attenuation;
                m_AltPencil.Size = m_Pencil.Size;

                m_HM.Apply(m_AltPencil);
            }
            else if (e.Button == MouseButtons.Middle)
            {
                // The pane moves by the distance from the press point, then CheckLocation clamps
                // it.
                Point pos = m_HMCtl.Location;
                // Press at (100, 50) and move to (110, 45): the pane's proposed position shifts by
                // (+10, −5) before clamping.
                pos.X += e.X - m_StartDragPos.X;
                pos.Y += e.Y - m_StartDragPos.Y;

                m_HMCtl.Location = m_HMCtl.CheckLocation(pos);
                m_ThumbCtl.Refresh();
            }
            // Redrawing the view and the thumbnail shows the cursor overlay at the new position and
            // the strokes. The form's Refresh does not reach them inside the split panels on Mono.
            m_HMCtl.Invalidate();
            m_ThumbCtl.Invalidate();
        }

        private void m_HMCtl_MouseEnter(object sender, EventArgs e)
        {
            // The overlay only appears on the next refresh, which MouseMove triggers.
            m_DrawCursor = true;
        }

        private void m_HMCtl_MouseLeave(object sender, EventArgs e)
        {
            m_DrawCursor = false;
            // Invalidating at once erases the overlay, because no MouseMove follows once the mouse
            // has left.
            m_HMCtl.Invalidate();
        }

        private void m_HMCtl_MouseDown(object sender, MouseEventArgs e)
        {
            m_StartDragPos = e.Location;
        }

        private void MainFrame_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only Ctrl alone zooms. Ctrl with another modifier changes the brush size instead.
            if (ModifierKeys == Keys.Control)
            {
                // The zoom doubles or halves within 1 to 32. At 32 a further scroll up leaves it
                // unchanged, but the view is still refreshed.
                if (e.Delta > 0 && ZoomFactor < 32)
                {
                    ZoomFactor <<= 1;
                }
                else if (e.Delta < 0 && ZoomFactor > 1)
                {
                    ZoomFactor >>= 1;
                }
                // The wheel position is divided by the new zoom; PopOffset then reads it as the
                // target cell.
                m_CursorPos = e.Location;
                m_CursorPos.X /= ZoomFactor;
                m_CursorPos.Y /= ZoomFactor;
                RefreshHM();
            }
            else
            {
                // Delta above zero is a scroll up, which grows the brush.
                if (e.Delta > 0)
                {
                    // Each wheel event changes the brush size by 4. It shrinks only while the size
                    // is above 2.
                    m_PropHandler.Size += 4;
                }
                else if (m_PropHandler.Size > 2)
                {
                    // From 10 the steps down are 6 and then 2; after that the size stays at 2.
                    m_PropHandler.Size -= 4;
                }
                // The pane repaints so the cursor overlay is drawn again after the size change.
                m_HMCtl.Refresh();
            }
            // This shows the changed size in the grid.
            m_PropertiesCtl.Refresh();
        }

        private void OnLicenseInfo(object sender, EventArgs e)
        {
            new GTCore.LicenseInfoDlg().ShowDialog();
        }

        private void OnOffsetMap(object sender, EventArgs e)
        {
            Dialogs.OffsetDlg dlg = new HMEdit.Dialogs.OffsetDlg();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Both views repaint after a resize, since the split panels change size with the form.
        /// </summary>
        private void MainFrame_SizeChanged(object sender, EventArgs e)
        {
            m_HMCtl.Refresh();
            m_ThumbCtl.Refresh();
        }

        private void OnHelp(object sender, EventArgs e)
        {
            // Opens the hmedit.htm topic of gametools.chm. The file name has no folder.
            Help.ShowHelp(this, "gametools.chm", "hmedit.htm");
        }

        private void OnContact(object sender, EventArgs e)
        {
            new GTCore.ContactForm().ShowDialog();
        }

        private void OnExportAsNormalMap(object sender, EventArgs e)
        {
            new Dialogs.DlgNormalMapExport().ShowDialog();
        }

        /// <summary>
        /// MainTooltip is the only component added to components, so this disposes it; base.Dispose
        /// handles the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, toolbar, status bar and split layout, with layout suspended until the
        /// end. New, Open, Save and Run are wired to the same handlers from both the menu and the
        /// toolbar. The pane's mouse and paint events are hooked here, except the wheel, which Load
        /// adds.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainFrame));
            menuStrip1 = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            generateToolStripMenuItem = new ToolStripMenuItem();
            openToolStripMenuItem = new ToolStripMenuItem();
            saveAsToolStripMenuItem = new ToolStripMenuItem();
            exportAsNormalMapToolStripMenuItem = new ToolStripMenuItem();
            quitToolStripMenuItem = new ToolStripMenuItem();
            editToolStripMenuItem = new ToolStripMenuItem();
            offsetTheHeightmapToolStripMenuItem = new ToolStripMenuItem();
            runToolStripMenuItem = new ToolStripMenuItem();
            // Mono registers a top-level item's shortcut only when it is set before the item joins
            // the menu strip.
            runToolStripMenuItem.ShortcutKeys = Keys.F5;
            helpToolStripMenuItem = new ToolStripMenuItem();
            helpToolStripMenuItem1 = new ToolStripMenuItem();
            aboutToolStripMenuItem = new ToolStripMenuItem();
            contactToolStripMenuItem = new ToolStripMenuItem();
            statusStrip1 = new StatusStrip();
            m_StatusTextCtl = new ToolStripStatusLabel();
            toolStrip2 = new ToolStrip();
            toolStripButton1 = new ToolStripButton();
            toolStripButton4 = new ToolStripButton();
            toolStripButton2 = new ToolStripButton();
            toolStripButton3 = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            SelectBtn = new ToolStripButton();
            RaiseBtn = new ToolStripButton();
            NoiseBtn = new ToolStripButton();
            splitContainer1 = new SplitContainer();
            splitContainer2 = new SplitContainer();
            m_ThumbCtl = new HMThumbnail();
            m_PropertiesCtl = new PropertyGrid();
            m_HMCtl = new HMPane();
            MainTooltip = new ToolTip(components);
            menuStrip1.SuspendLayout();
            statusStrip1.SuspendLayout();
            toolStrip2.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            ((ISupportInitialize)m_ThumbCtl).BeginInit();
            ((ISupportInitialize)m_HMCtl).BeginInit();
            SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, editToolStripMenuItem, runToolStripMenuItem, helpToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(693, 24);
            menuStrip1.TabIndex = 0;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { generateToolStripMenuItem, openToolStripMenuItem, saveAsToolStripMenuItem, exportAsNormalMapToolStripMenuItem, quitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new Size(37, 20);
            fileToolStripMenuItem.Text = "&File";
            // 
            // generateToolStripMenuItem
            // 
            generateToolStripMenuItem.Image = Properties.Resources._new;
            generateToolStripMenuItem.Name = "generateToolStripMenuItem";
            generateToolStripMenuItem.Size = new Size(189, 22);
            generateToolStripMenuItem.Text = "&New...";
            generateToolStripMenuItem.Click += new EventHandler(OnNew);
            // 
            // openToolStripMenuItem
            // 
            openToolStripMenuItem.Image = Properties.Resources.folder_page;
            openToolStripMenuItem.Name = "openToolStripMenuItem";
            openToolStripMenuItem.Size = new Size(189, 22);
            openToolStripMenuItem.Text = "&Open...";
            openToolStripMenuItem.Click += new EventHandler(openToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            saveAsToolStripMenuItem.Image = Properties.Resources.disk;
            saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            saveAsToolStripMenuItem.Size = new Size(189, 22);
            saveAsToolStripMenuItem.Text = "&Save as...";
            saveAsToolStripMenuItem.Click += new EventHandler(OnSaveAs);
            // 
            // exportAsNormalMapToolStripMenuItem
            // 
            exportAsNormalMapToolStripMenuItem.Image = Properties.Resources.vector;
            exportAsNormalMapToolStripMenuItem.Name = "exportAsNormalMapToolStripMenuItem";
            exportAsNormalMapToolStripMenuItem.Size = new Size(189, 22);
            exportAsNormalMapToolStripMenuItem.Text = "&Export as normal map";
            exportAsNormalMapToolStripMenuItem.Click += new EventHandler(OnExportAsNormalMap);
            // 
            // quitToolStripMenuItem
            // 
            quitToolStripMenuItem.Image = Properties.Resources.exclamation;
            quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            quitToolStripMenuItem.Size = new Size(189, 22);
            quitToolStripMenuItem.Text = "&Quit";
            quitToolStripMenuItem.Click += new EventHandler(quitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { offsetTheHeightmapToolStripMenuItem });
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new Size(39, 20);
            editToolStripMenuItem.Text = "&Edit";
            // 
            // offsetTheHeightmapToolStripMenuItem
            // 
            offsetTheHeightmapToolStripMenuItem.Name = "offsetTheHeightmapToolStripMenuItem";
            offsetTheHeightmapToolStripMenuItem.Size = new Size(187, 22);
            offsetTheHeightmapToolStripMenuItem.Text = "&Offset the heightmap";
            offsetTheHeightmapToolStripMenuItem.ToolTipText = "Offset the map (X, Y, or Heights offset)";
            offsetTheHeightmapToolStripMenuItem.Click += new EventHandler(OnOffsetMap);
            // 
            // runToolStripMenuItem
            // 
            runToolStripMenuItem.Name = "runToolStripMenuItem";
            runToolStripMenuItem.Size = new Size(40, 20);
            runToolStripMenuItem.Text = "&Run";
            runToolStripMenuItem.Click += new EventHandler(OnRun);
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { helpToolStripMenuItem1, aboutToolStripMenuItem, contactToolStripMenuItem });
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new Size(24, 20);
            helpToolStripMenuItem.Text = "&?";
            // 
            // helpToolStripMenuItem1
            // 
            helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            helpToolStripMenuItem1.ShortcutKeys = Keys.F1;
            helpToolStripMenuItem1.Size = new Size(125, 22);
            helpToolStripMenuItem1.Text = "&Help";
            helpToolStripMenuItem1.Click += new EventHandler(OnHelp);
            // 
            // aboutToolStripMenuItem
            // 
            aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            aboutToolStripMenuItem.Size = new Size(125, 22);
            aboutToolStripMenuItem.Text = "&About...";
            aboutToolStripMenuItem.Click += new EventHandler(aboutToolStripMenuItem_Click);
            // 
            // contactToolStripMenuItem
            // 
            contactToolStripMenuItem.Name = "contactToolStripMenuItem";
            contactToolStripMenuItem.Size = new Size(125, 22);
            contactToolStripMenuItem.Text = "&Contact...";
            contactToolStripMenuItem.Click += new EventHandler(OnContact);
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[] { m_StatusTextCtl });
            statusStrip1.Location = new Point(0, 482);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new Size(693, 22);
            statusStrip1.TabIndex = 2;
            statusStrip1.Text = "statusStrip1";
            // 
            // m_StatusTextCtl
            // 
            m_StatusTextCtl.Name = "m_StatusTextCtl";
            m_StatusTextCtl.Size = new Size(39, 17);
            m_StatusTextCtl.Text = "Ready";
            // 
            // toolStrip2
            // 
            toolStrip2.Items.AddRange(new ToolStripItem[] { toolStripButton1, toolStripButton4, toolStripButton2, toolStripButton3, toolStripSeparator1, SelectBtn, RaiseBtn, NoiseBtn });
            toolStrip2.Location = new Point(0, 24);
            toolStrip2.Name = "toolStrip2";
            toolStrip2.Size = new Size(693, 25);
            toolStrip2.TabIndex = 4;
            toolStrip2.Text = "toolStrip2";
            // 
            // toolStripButton1
            // 
            toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton1.Image = (Image)resources.GetObject("toolStripButton1.Image");
            toolStripButton1.ImageTransparentColor = Color.Magenta;
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Size = new Size(23, 22);
            toolStripButton1.Text = "toolStripButton1";
            toolStripButton1.ToolTipText = "Start a new heightmap";
            toolStripButton1.Click += new EventHandler(OnNew);
            // 
            // toolStripButton4
            // 
            toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton4.Image = (Image)resources.GetObject("toolStripButton4.Image");
            toolStripButton4.ImageTransparentColor = Color.Magenta;
            toolStripButton4.Name = "toolStripButton4";
            toolStripButton4.Size = new Size(23, 22);
            toolStripButton4.Text = "Open file";
            toolStripButton4.Click += new EventHandler(openToolStripMenuItem_Click);
            // 
            // toolStripButton2
            // 
            toolStripButton2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton2.Image = (Image)resources.GetObject("toolStripButton2.Image");
            toolStripButton2.ImageTransparentColor = Color.Magenta;
            toolStripButton2.Name = "toolStripButton2";
            toolStripButton2.Size = new Size(23, 22);
            toolStripButton2.Text = "toolStripButton2";
            toolStripButton2.ToolTipText = "Save the current heightmap";
            toolStripButton2.Click += new EventHandler(OnSaveAs);
            // 
            // toolStripButton3
            // 
            toolStripButton3.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton3.Image = (Image)resources.GetObject("toolStripButton3.Image");
            toolStripButton3.ImageTransparentColor = Color.Magenta;
            toolStripButton3.Name = "toolStripButton3";
            toolStripButton3.Size = new Size(23, 22);
            toolStripButton3.Text = "toolStripButton3";
            toolStripButton3.ToolTipText = "Test the current heightmap";
            toolStripButton3.Click += new EventHandler(OnRun);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(6, 25);
            // 
            // SelectBtn
            // 
            SelectBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            SelectBtn.Image = (Image)resources.GetObject("SelectBtn.Image");
            SelectBtn.ImageTransparentColor = Color.Magenta;
            SelectBtn.Name = "SelectBtn";
            SelectBtn.Size = new Size(23, 22);
            SelectBtn.Text = "Select";
            SelectBtn.Click += new EventHandler(SelectBtn_Click);
            // 
            // RaiseBtn
            // 
            RaiseBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            RaiseBtn.Image = (Image)resources.GetObject("RaiseBtn.Image");
            RaiseBtn.ImageTransparentColor = Color.Magenta;
            RaiseBtn.Name = "RaiseBtn";
            RaiseBtn.Size = new Size(23, 22);
            RaiseBtn.Text = "Raise/Lower mode";
            RaiseBtn.Click += new EventHandler(RaiseBtn_Click);
            // 
            // NoiseBtn
            // 
            NoiseBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            NoiseBtn.Image = (Image)resources.GetObject("NoiseBtn.Image");
            NoiseBtn.ImageTransparentColor = Color.Magenta;
            NoiseBtn.Name = "NoiseBtn";
            NoiseBtn.Size = new Size(23, 22);
            NoiseBtn.Text = "Add Noise / Smooth";
            NoiseBtn.Click += new EventHandler(NoiseBtn_Click);
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 49);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(splitContainer2);
            splitContainer1.Panel2.BackColor = Color.DimGray;
            splitContainer1.Panel2.Controls.Add(m_HMCtl);
            splitContainer1.Size = new Size(693, 433);
            splitContainer1.SplitterDistance = 165;
            splitContainer1.TabIndex = 5;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.Location = new Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = Orientation.Horizontal;
            splitContainer2.Panel1.Controls.Add(m_ThumbCtl);
            splitContainer2.Panel2.Controls.Add(m_PropertiesCtl);
            splitContainer2.Size = new Size(165, 433);
            splitContainer2.SplitterDistance = 133;
            splitContainer2.TabIndex = 1;
            // 
            // m_ThumbCtl
            // 
            m_ThumbCtl.BackColor = Color.Black;
            m_ThumbCtl.Dock = DockStyle.Fill;
            m_ThumbCtl.Location = new Point(0, 0);
            m_ThumbCtl.Name = "m_ThumbCtl";
            m_ThumbCtl.Size = new Size(165, 133);
            m_ThumbCtl.SizeMode = PictureBoxSizeMode.StretchImage;
            m_ThumbCtl.TabIndex = 0;
            m_ThumbCtl.TabStop = false;
            // 
            // m_PropertiesCtl
            // 
            m_PropertiesCtl.CategoryForeColor = SystemColors.InactiveCaptionText;
            m_PropertiesCtl.Dock = DockStyle.Fill;
            m_PropertiesCtl.Location = new Point(0, 0);
            m_PropertiesCtl.Name = "m_PropertiesCtl";
            m_PropertiesCtl.Size = new Size(165, 296);
            m_PropertiesCtl.TabIndex = 0;
            // 
            // m_HMCtl
            // 
            m_HMCtl.BackColor = Color.Black;
            m_HMCtl.Location = new Point(0, 0);
            m_HMCtl.Name = "m_HMCtl";
            m_HMCtl.Size = new Size(473, 395);
            m_HMCtl.SizeMode = PictureBoxSizeMode.StretchImage;
            m_HMCtl.TabIndex = 3;
            m_HMCtl.TabStop = false;
            m_HMCtl.Click += new EventHandler(m_HMCtl_Click);
            m_HMCtl.Paint += new PaintEventHandler(m_HMCtl_Paint);
            m_HMCtl.MouseDown += new MouseEventHandler(m_HMCtl_MouseDown);
            m_HMCtl.MouseEnter += new EventHandler(m_HMCtl_MouseEnter);
            m_HMCtl.MouseLeave += new EventHandler(m_HMCtl_MouseLeave);
            m_HMCtl.MouseMove += new MouseEventHandler(m_HMCtl_MouseMove);
            // 
            // MainFrame
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(693, 504);
            Controls.Add(splitContainer1);
            Controls.Add(statusStrip1);
            Controls.Add(toolStrip2);
            Controls.Add(menuStrip1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            Name = "MainFrame";
            Text = "HMEdit";
            TransparencyKey = Color.FromArgb(203, 203, 203);
            Load += new EventHandler(MainFrame_Load);
            SizeChanged += new EventHandler(MainFrame_SizeChanged);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            toolStrip2.ResumeLayout(false);
            toolStrip2.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            ((ISupportInitialize)m_ThumbCtl).EndInit();
            ((ISupportInitialize)m_HMCtl).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
