namespace NoScriptEd.Controls {
    partial class ScriptPane {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.m_ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createASubscriptFromTheSelectedFunctionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addACommentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editSubscriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TooltipCtl = new GraphLib.Controls.GraphPaneTooltip();
            this.m_GraphControl = new GraphLib.GraphControl();
            this.m_ContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeSelectionToolStripMenuItem,
            this.createASubscriptFromTheSelectedFunctionsToolStripMenuItem,
            this.addACommentToolStripMenuItem,
            this.editSubscriptToolStripMenuItem});
            this.m_ContextMenu.Name = "m_ContextMenu";
            this.m_ContextMenu.Size = new System.Drawing.Size(317, 92);
            // 
            // removeSelectionToolStripMenuItem
            // 
            this.removeSelectionToolStripMenuItem.Name = "removeSelectionToolStripMenuItem";
            this.removeSelectionToolStripMenuItem.Size = new System.Drawing.Size(316, 22);
            this.removeSelectionToolStripMenuItem.Text = "&Remove Selection";
            this.removeSelectionToolStripMenuItem.Click += new System.EventHandler(this.OnRemoveSelection);
            // 
            // createASubscriptFromTheSelectedFunctionsToolStripMenuItem
            // 
            this.createASubscriptFromTheSelectedFunctionsToolStripMenuItem.Name = "createASubscriptFromTheSelectedFunctionsToolStripMenuItem";
            this.createASubscriptFromTheSelectedFunctionsToolStripMenuItem.Size = new System.Drawing.Size(316, 22);
            this.createASubscriptFromTheSelectedFunctionsToolStripMenuItem.Text = "Create a subscript from the selected functions";
            this.createASubscriptFromTheSelectedFunctionsToolStripMenuItem.Click += new System.EventHandler(this.OnCreateSubscriptFromSelection);
            // 
            // addACommentToolStripMenuItem
            // 
            this.addACommentToolStripMenuItem.Name = "addACommentToolStripMenuItem";
            this.addACommentToolStripMenuItem.Size = new System.Drawing.Size(316, 22);
            this.addACommentToolStripMenuItem.Text = "Add a comment";
            this.addACommentToolStripMenuItem.Click += new System.EventHandler(this.OnAddComment);
            // 
            // editSubscriptToolStripMenuItem
            // 
            this.editSubscriptToolStripMenuItem.Name = "editSubscriptToolStripMenuItem";
            this.editSubscriptToolStripMenuItem.Size = new System.Drawing.Size(316, 22);
            this.editSubscriptToolStripMenuItem.Text = "Edit Subscript";
            this.editSubscriptToolStripMenuItem.Click += new System.EventHandler(this.OnEditSubscript);
            // 
            // m_TooltipCtl
            // 
            this.m_TooltipCtl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.m_TooltipCtl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TooltipCtl.Location = new System.Drawing.Point(196, 262);
            this.m_TooltipCtl.Name = "m_TooltipCtl";
            this.m_TooltipCtl.Size = new System.Drawing.Size(111, 27);
            this.m_TooltipCtl.TabIndex = 1;
            // 
            // m_GraphControl
            // 
            this.m_GraphControl.AllowDrop = true;
            this.m_GraphControl.AutoScroll = true;
            this.m_GraphControl.BackColor = System.Drawing.Color.White;
            this.m_GraphControl.ConnectionStyle = GraphLib.ConnectionStyle.Rect;
            this.m_GraphControl.ContextMenuStrip = this.m_ContextMenu;
            this.m_GraphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_GraphControl.Location = new System.Drawing.Point(0, 0);
            this.m_GraphControl.Name = "m_GraphControl";
            this.m_GraphControl.SelectionColor = System.Drawing.Color.Blue;
            this.m_GraphControl.Size = new System.Drawing.Size(341, 334);
            this.m_GraphControl.TabIndex = 0;
            this.m_GraphControl.NodeDoubleClick += new System.EventHandler(this.OnNodeDoubleClick);
            this.m_GraphControl.GraphDoubleClick += new System.EventHandler(this.OnDoubleClick);
            this.m_GraphControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.m_GraphControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.m_GraphControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            // 
            // ScriptPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_TooltipCtl);
            this.Controls.Add(this.m_GraphControl);
            this.Name = "ScriptPane";
            this.Size = new System.Drawing.Size(341, 334);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.m_ContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private GraphLib.GraphControl m_GraphControl;
        private System.Windows.Forms.ContextMenuStrip m_ContextMenu;
        private System.Windows.Forms.ToolStripMenuItem removeSelectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createASubscriptFromTheSelectedFunctionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addACommentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editSubscriptToolStripMenuItem;
        private GraphLib.Controls.GraphPaneTooltip m_TooltipCtl;
    }
}
