/*
 * Shows the function libraries referenced by the shown script as a tree of library, category and
 * function nodes. ToUI rebuilds the tree from the main script, and each function node keeps its
 * NSFunctionDef in Tag. Double-clicking a function node hands that definition to the main frame,
 * and dragging it starts a Move drag carrying the definition.
 */
using System;
using System.Windows.Forms;
using NoScriptAPI;

namespace NoScriptEd.Controls {
    public partial class ActionsPane : UserControl {
        public ActionsPane() {
            InitializeComponent();
        }

        private void OnLoad(object sender, EventArgs e) {
        }

        /// <summary>
        /// Holds the main script of whatever was last passed to ToUI, or null; it is not the
        /// argument itself.
        /// </summary>
        internal NSScript   Target  = null;

        /// <summary>
        /// Clears and refills the tree, one node per referenced library, then its categories and
        /// functions, and expands everything. The early return compares the argument as passed,
        /// while Target stores its main script.
        /// </summary>
        internal void ToUI(NSScript p_Script) {
            NSScript    s_Main  = p_Script;
            if (null != s_Main) {
                s_Main  = s_Main.GetMainScript();
            }
            if (p_Script == Target) {
                return;
            }
            m_TreeCtl.Nodes.Clear();
            Target  = s_Main;

            
            if (null != Target) {

                foreach (NSLibrary s_Lib in Target.References) {
                    TreeNode s_Node   = m_TreeCtl.Nodes.Add(s_Lib.Title);
                    s_Node.ImageKey = s_Node.SelectedImageKey = "book.png";

                    foreach (NSFunctionCategory s_Cat in s_Lib.Categories) {
                        AddCategory(s_Node, s_Cat);
                    }
                }

                m_TreeCtl.ExpandAll();
            }
        }

        /// <summary>
        /// A category gets an icon only when the image list has a key equal to its title. Every
        /// function below it gets the bullet icon, and its Tag holds the NSFunctionDef.
        /// </summary>
        private void AddCategory(TreeNode p_Parent, NSFunctionCategory p_Cat) {
            TreeNode s_SubNode  = p_Parent.Nodes.Add(p_Cat.Title);
            if (m_ImgList.Images.ContainsKey(p_Cat.Title)) {
                s_SubNode.SelectedImageKey = s_SubNode.ImageKey = p_Cat.Title;
            }
            s_SubNode.Tag       = p_Cat;
            foreach (NSFunctionDef s_Func in p_Cat.Functions) {
                TreeNode s_Action   = s_SubNode.Nodes.Add(s_Func.Title);
                s_Action.Tag        = s_Func;
                s_Action.ImageKey = s_Action.SelectedImageKey = "bullet_black.png";
            }
        }

        private void OnNodeMouseDblClick(object sender, TreeNodeMouseClickEventArgs e) {
            NSFunctionDef s_Action  = e.Node.Tag as NSFunctionDef;
            if (null != s_Action) {
                MainFrame.Instance.InstanciateActionToScript(s_Action);
            }
        }

        /// <summary>
        /// Only function nodes start a drag, because only their Tag is an NSFunctionDef. The
        /// dragged data is the definition object, which the script pane reads back by type.
        /// </summary>
        private void OnItemDrag(object sender, ItemDragEventArgs e) {
            TreeNode    s_Node  = e.Item as TreeNode;
            NSFunctionDef s_Action  = s_Node.Tag as NSFunctionDef;
            if (null != s_Action) {
                this.DoDragDrop(s_Action, DragDropEffects.Move);
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e) {
            e.Effect = DragDropEffects.Move;
        }

        private void OnDragDrop(object sender, DragEventArgs e) {
        }
    }
}
