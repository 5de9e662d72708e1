/*
 * Edits the main layout of one UIProject on a pane of UIItem controls, each bound to an ItemInfo
 * child of the layout's root, with a property grid showing either the selected item or the screen
 * settings. Adding an item takes two steps: the menu switches to the AddItem state, and the next
 * mouse-down on the pane places the item. Selection is held in each item's Selected flag, plus
 * m_LastSelected for the most recent one. Before saving, every control's place is copied into its
 * ItemInfo and the pane's size, colour and texture into the root.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace UIEdit
{
    /// <summary>
    /// The editor's window: the layout pane, the property grid and the File and Item menus.
    /// </summary>
    public class MainFrame : Form
    {
        /// <summary>
        /// Set by the constructor to the window being built.
        /// </summary>
        internal static MainFrame Instance;

        /// <summary>
        /// The item last added or selected; ClearSelection and ShowProject reset it to null.
        /// </summary>
        internal UIItem m_LastSelected;
        internal PropertyGrid m_PropertiesCtl;

        internal UIProject m_Project = new UIProject();
        /// <summary>
        /// Stays AddItem from the menu command until the next mouse-down on the pane.
        /// </summary>
        private UIState m_State = UIState.Idle;
        private ScreenInfo m_ScreenInfo = new ScreenInfo();
        private MainPane m_Pane;
        private MenuStrip m_Menu;

        public MainFrame()
        {
            Instance = this;
            InitializeComponent();

            // Set after InitializeComponent, the first point where m_Pane exists.
            m_ScreenInfo.m_Owner = m_Pane;
            ShowProject();
        }

        /// <summary>
        /// Moves every selected item by p_Offset.
        /// </summary>
        internal void TranslateSelected(Point p_Offset)
        {
            foreach (UIItem item in m_Pane.Controls.OfType<UIItem>().Where(i => i.Selected))
            {
                // An offset of (3, -2) moves an item at (10, 10) to (13, 8); FromUI then copies
                // the new place into its info.
                item.Location += new Size(p_Offset);
                item.FromUI();
            }
        }

        internal void ClearSelection()
        {
            foreach (UIItem item in m_Pane.Controls.OfType<UIItem>().Where(i => i.Selected))
            {
                item.Selected = false;
                item.Refresh();
            }

            m_LastSelected = null;
        }

        /// <summary>
        /// Places the item asked for by "Add item", or clears the selection and shows the pane's
        /// properties.
        /// </summary>
        private void OnPaneMouseDown(object sender, MouseEventArgs e)
        {
            // Runs in both cases, so a newly added item is the only one selected.
            ClearSelection();

            if (m_State == UIState.AddItem)
            {
                m_State = UIState.Idle;
                m_Pane.Cursor = Cursors.Default;

                ItemInfo info = new ItemInfo();
                // Named from the child count: with 3 children the new item is "item4".
                info.Name = "item" + (m_Project.MainDescr.Root.Children.Count + 1);
                info.ParentNode = m_Project.MainDescr.Root;
                m_Project.MainDescr.Root.Children.Add(info);

                UIItem item = new UIItem();
                item.SetInfo(info);
                // The click point becomes the item's top-left corner, with a 100 by 30 size.
                item.Bounds = new Rectangle(e.Location, new Size(100, 30));
                item.Init();
                m_Pane.Controls.Add(item);
                // Index 0 puts the new item in front of every other control on the pane.
                m_Pane.Controls.SetChildIndex(item, 0);

                item.Selected = true;
                m_LastSelected = item;
                m_PropertiesCtl.SelectedObject = info;
            }
            else
            {
                // A click on empty pane shows the screen settings in the grid.
                m_PropertiesCtl.SelectedObject = m_ScreenInfo;
            }
        }

        private void OnAddItem(object sender, EventArgs e)
        {
            m_State = UIState.AddItem;
            m_Pane.Cursor = Cursors.Cross;
        }

        private void OnNew(object sender, EventArgs e)
        {
            m_Project.Clear();
            ShowProject();
        }

        private void OnOpen(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "UI layout (*.uix)|*.uix";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (m_Project.Load(dlg.FileName) == false)
                {
                    MessageBox.Show("Cannot open " + dlg.FileName, "UIEdit");
                }
                ShowProject();
            }
        }

        private void OnSave(object sender, EventArgs e)
        {
            // An empty LastPath means the project has no file yet, so the dialog asks for one.
            if (m_Project.LastPath == "")
            {
                OnSaveAs(sender, e);
            }
            else
            {
                Save("");
            }
        }

        private void OnSaveAs(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "UI layout (*.uix)|*.uix";
            // The dialog opens with the project's current name.
            dlg.FileName = m_Project.LastName;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Save(dlg.FileName);
            }
        }

        /// <summary>
        /// Items moved with the arrow keys have not copied their place yet: all do it before saving.
        /// </summary>
        private void Save(string p_Path)
        {
            // Every item is copied, not only the selected ones.
            foreach (UIItem item in m_Pane.Controls.OfType<UIItem>())
            {
                item.FromUI();
            }

            // The pane is the layout's root.
            ItemInfo root = m_Project.MainDescr.Root;
            root.Width = m_Pane.Width;
            root.Height = m_Pane.Height;
            root.BackColor = m_Pane.BackColor;
            root.Texture = m_Pane.m_TextureName;

            if (m_Project.Save(p_Path) == false)
            {
                MessageBox.Show("Cannot save " + p_Path, "UIEdit");
            }
            // Runs even when saving failed.
            UpdateTitle();
        }

        private void ShowProject()
        {
            m_LastSelected = null;
            // Rebuilds the pane's controls from the main layout, using the project's assets
            // folder.
            m_Pane.FromDesr(m_Project.MainDescr, m_Project.m_AssetsPath);
            m_PropertiesCtl.SelectedObject = m_ScreenInfo;
            m_PropertiesCtl.Refresh();
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            Text = "UIEdit - " + m_Project.LastName;
        }

        /// <summary>
        /// The pane is placed below the menu at a fixed position rather than docked; the grid is
        /// docked on the right.
        /// </summary>
        private void InitializeComponent()
        {
            m_Menu = new MenuStrip();
            m_Pane = new MainPane();
            m_PropertiesCtl = new PropertyGrid();
            SuspendLayout();

            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            // Mono drops the keys given to the constructor: they are set as ShortcutKeys.
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&New", null, OnNew) { ShortcutKeys = Keys.Control | Keys.N });
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Open...", null, OnOpen) { ShortcutKeys = Keys.Control | Keys.O });
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Save", null, OnSave) { ShortcutKeys = Keys.Control | Keys.S });
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("Save &As...", null, OnSaveAs));
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add(new ToolStripMenuItem("&Quit", null, (s, e) => Close()));

            ToolStripMenuItem itemMenu = new ToolStripMenuItem("&Item");
            itemMenu.DropDownItems.Add(new ToolStripMenuItem("&Add item", null, OnAddItem) { ShortcutKeys = Keys.Control | Keys.I });

            m_Menu.Items.AddRange(new ToolStripItem[] { fileMenu, itemMenu });

            m_PropertiesCtl.Dock = DockStyle.Right;
            m_PropertiesCtl.Width = 260;

            m_Pane.Location = new Point(8, 32);
            m_Pane.MouseDown += new MouseEventHandler(OnPaneMouseDown);

            ClientSize = new Size(920, 520);
            Controls.Add(m_Pane);
            Controls.Add(m_PropertiesCtl);
            Controls.Add(m_Menu);
            MainMenuStrip = m_Menu;
            ResumeLayout(false);
            PerformLayout();

            UpdateTitle();
        }
    }
}
