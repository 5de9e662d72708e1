/*
 * Keeps one main script document and shows one script at a time on the canvas: the main script
 * itself, or a subscript wrapped in a new NSScriptDocument each time it is opened. UpdateDocFromUI
 * writes the canvas back into the script it shows, so OpenDoc and both saves call it before the
 * canvas is replaced or the document is written. The project tree mirrors the script hierarchy
 * through each node's Tag, and double-clicking a node opens that script. New and Open set the
 * canvas's TargetDoc to null first, so the previous canvas is not written into a document that is
 * being dropped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NoScriptAPI;
using NoScriptEd.Controls;

namespace NoScriptEd {
    /// <summary>
    /// The editor's window: the actions tree and the project tree on the left, the canvas of the
    /// open script on the right.
    /// </summary>
    public class MainFrame : Form {
        /// <summary>
        /// Set by the constructor to the window being built; other code reaches the editor through
        /// it.
        /// </summary>
        internal static MainFrame   Instance;

        private NSScriptDocument    m_MainDoc;
        private ActionsPane         m_ActionsPane;
        private TreeView            m_ProjectCtl;
        private ScriptPane          m_ScriptPane;

        public MainFrame() {
            Instance    = this;
            InitializeComponent();
            // Must follow InitializeComponent, because OnNew uses the script pane and the project
            // tree it creates.
            OnNew(null, null);
        }

        internal void InstanciateActionToScript(NSFunctionDef p_Action) {
            m_ScriptPane.InstanciateAction(p_Action);
            m_ScriptPane.Refresh();
        }

        private string MainDocName {
            // An empty Shortname shows as "(new script)" in both the tree and the title.
            get { return m_MainDoc.Shortname == "" ? "(new script)" : m_MainDoc.Shortname; }
        }

        /// <summary>
        /// Lists the main script and its subscripts, each under the script that holds it.
        /// </summary>
        internal void UpdateProject() {
            m_ProjectCtl.Nodes.Clear();
            TreeNode s_Main = m_ProjectCtl.Nodes.Add(MainDocName);
            // The Tag holds the NSScript: AddSubscripts reads it to walk down, and
            // OnProjectDoubleClick reads it to open the script.
            s_Main.Tag      = m_MainDoc.Script;
            AddSubscripts(s_Main);
            m_ProjectCtl.ExpandAll();
            UpdateTitle();
        }

        private static void AddSubscripts(TreeNode p_Parent) {
            // Recurses once per nesting level; siblings appear in the order of the Subscripts
            // dictionary's Values.
            foreach (NSScript s_Subscript in ((NSScript)p_Parent.Tag).Subscripts.Values) {
                TreeNode s_Node = p_Parent.Nodes.Add(s_Subscript.Name);
                s_Node.Tag      = s_Subscript;
                AddSubscripts(s_Node);
            }
        }

        private void UpdateTitle() {
            // Needs TargetDoc to be set, so it is only called after OpenDoc. With main script "a"
            // and subscript "b" open, the title is "NoScriptEd - a / b".
            NSScript s_Open = m_ScriptPane.TargetDoc.Script;
            Text    = "NoScriptEd - " + MainDocName
                    + (s_Open == m_MainDoc.Script ? "" : " / " + s_Open.Name);
        }

        /// <summary>
        /// Keeps the canvas of the open script, then shows p_Script on it.
        /// </summary>
        internal void OpenDoc(NSScript p_Script) {
            // Must run before ToUI replaces TargetDoc, or the edits made to the script being left
            // would be lost.
            UpdateDocFromUI();
            NSScriptDocument s_Doc  = m_MainDoc;
            // The main script reuses m_MainDoc; any other script gets a fresh document wrapper.
            if (p_Script != m_MainDoc.Script) {
                s_Doc   = new NSScriptDocument();
                s_Doc.SetScript(p_Script);
            }
            m_ScriptPane.ToUI(s_Doc);
            m_ActionsPane.ToUI(p_Script);
            UpdateTitle();
        }

        /// <summary>
        /// ScriptPane.FromUI appends the canvas to its script: the calls, wires and comments there
        /// are emptied first, the variables and subscripts kept.
        /// </summary>
        internal void UpdateDocFromUI() {
            if (null == m_ScriptPane.TargetDoc) {
                return;
            }
            NSScript                            s_Script    = m_ScriptPane.TargetDoc.Script;
            // The copy is taken because Clear(false) runs on the live script; its entries are
            // added back one by one, and Add would throw on a key already present.
            Dictionary<string, NSVariable>      s_Variables = new Dictionary<string, NSVariable>(s_Script.Variables);
            s_Script.Clear(false);
            foreach (KeyValuePair<string, NSVariable> s_Var in s_Variables) {
                s_Script.Variables.Add(s_Var.Key, s_Var.Value);
            }
            m_ScriptPane.FromUI();
        }

        private void OnNew(object sender, EventArgs e) {
            m_MainDoc   = new NSScriptDocument();
            m_MainDoc.SetScript(NSUIHelper.CreateScript(null));
            // A null TargetDoc makes OpenDoc's UpdateDocFromUI return at once.
            m_ScriptPane.TargetDoc  = null;
            OpenDoc(m_MainDoc.Script);
            UpdateProject();
        }

        private void OnOpen(object sender, EventArgs e) {
            OpenFileDialog  s_Dlg   = new OpenFileDialog();
            s_Dlg.Filter    = "NoScript (*.nscript)|*.nscript";
            if (DialogResult.OK == s_Dlg.ShowDialog()) {
                NSScriptDocument s_Doc  = new NSScriptDocument();
                // A failed load returns before m_MainDoc or the canvas is touched.
                if (!s_Doc.Load(s_Dlg.FileName)) {
                    MessageBox.Show("Cannot open " + s_Dlg.FileName, "NoScriptEd");
                    return;
                }
                m_MainDoc   = s_Doc;
                m_ScriptPane.TargetDoc  = null;
                OpenDoc(m_MainDoc.Script);
                UpdateProject();
            }
        }

        private void OnSave(object sender, EventArgs e) {
            // A document that has never been saved has no path, so Save goes through Save As.
            if (m_MainDoc.Fullpath == "") {
                OnSaveAs(sender, e);
                return;
            }
            UpdateDocFromUI();
            if (!m_MainDoc.Save()) {
                MessageBox.Show("Cannot save " + m_MainDoc.Fullpath, "NoScriptEd");
            }
        }

        private void OnSaveAs(object sender, EventArgs e) {
            SaveFileDialog  s_Dlg   = new SaveFileDialog();
            s_Dlg.Filter    = "NoScript (*.nscript)|*.nscript";
            if (DialogResult.OK == s_Dlg.ShowDialog()) {
                // Runs only once the dialog is confirmed; cancelling leaves the script untouched.
                UpdateDocFromUI();
                if (!m_MainDoc.Save(s_Dlg.FileName)) {
                    MessageBox.Show("Cannot save " + s_Dlg.FileName, "NoScriptEd");
                }
                // Runs even when saving failed, to refresh the name in the tree and the title.
                UpdateProject();
            }
        }

        private void OnProjectDoubleClick(object sender, TreeNodeMouseClickEventArgs e) {
            // Nodes whose Tag is not an NSScript are ignored.
            NSScript s_Script   = e.Node.Tag as NSScript;
            if (null != s_Script) {
                OpenDoc(s_Script);
            }
        }

        /// <summary>
        /// Only Remove refreshes the canvas here; the other Edit items call ScriptPane and nothing
        /// more.
        /// </summary>
        private void InitializeComponent() {
            MenuStrip       s_Menu      = new MenuStrip();
            SplitContainer  s_Split     = new SplitContainer();
            SplitContainer  s_Trees     = new SplitContainer();
            m_ActionsPane   = new ActionsPane();
            m_ProjectCtl    = new TreeView();
            m_ScriptPane    = new ScriptPane();
            SuspendLayout();

            ToolStripMenuItem s_File    = new ToolStripMenuItem("&File");
            s_File.DropDownItems.Add("&New", null, OnNew);
            s_File.DropDownItems.Add("&Open...", null, OnOpen);
            s_File.DropDownItems.Add("&Save", null, OnSave);
            s_File.DropDownItems.Add("Save &As...", null, OnSaveAs);
            s_File.DropDownItems.Add(new ToolStripSeparator());
            s_File.DropDownItems.Add("&Quit", null, (s, e) => Close());

            ToolStripMenuItem s_Edit    = new ToolStripMenuItem("&Edit");
            s_Edit.DropDownItems.Add("Cu&t", null, (s, e) => m_ScriptPane.CutSelectedItems());
            s_Edit.DropDownItems.Add("&Copy", null, (s, e) => m_ScriptPane.CopySelectedItems());
            s_Edit.DropDownItems.Add("&Paste", null, (s, e) => m_ScriptPane.PasteSelectedItems());
            s_Edit.DropDownItems.Add("&Remove", null, (s, e) => { m_ScriptPane.RemoveSelectedItems(); m_ScriptPane.Refresh(); });
            s_Edit.DropDownItems.Add(new ToolStripSeparator());
            s_Edit.DropDownItems.Add("Align &Top", null, (s, e) => m_ScriptPane.AlignSelection(NSBoxAlign.Top));
            s_Edit.DropDownItems.Add("Align &Left", null, (s, e) => m_ScriptPane.AlignSelection(NSBoxAlign.Left));
            s_Edit.DropDownItems.Add("Align C&enter", null, (s, e) => m_ScriptPane.AlignSelection(NSBoxAlign.Center));
            s_Edit.DropDownItems.Add("Align &Middle", null, (s, e) => m_ScriptPane.AlignSelection(NSBoxAlign.Middle));
            s_Menu.Items.AddRange(new ToolStripItem[] { s_File, s_Edit });

            m_ActionsPane.Dock  = DockStyle.Fill;
            m_ProjectCtl.Dock   = DockStyle.Fill;
            m_ProjectCtl.NodeMouseDoubleClick   += OnProjectDoubleClick;
            s_Trees.Dock        = DockStyle.Fill;
            s_Trees.Orientation = Orientation.Horizontal;
            s_Trees.Panel1.Controls.Add(m_ActionsPane);
            s_Trees.Panel2.Controls.Add(m_ProjectCtl);

            m_ScriptPane.Dock   = DockStyle.Fill;
            s_Split.Dock        = DockStyle.Fill;
            s_Split.Panel1.Controls.Add(s_Trees);
            s_Split.Panel2.Controls.Add(m_ScriptPane);

            ClientSize  = new Size(1000, 700);
            Controls.Add(s_Split);
            Controls.Add(s_Menu);
            MainMenuStrip   = s_Menu;
            ResumeLayout(false);
            PerformLayout();
            s_Split.SplitterDistance    = 250;
            s_Trees.SplitterDistance    = 400;
        }
    }
}
