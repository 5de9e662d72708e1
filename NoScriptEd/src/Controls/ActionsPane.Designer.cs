namespace NoScriptEd.Controls {
    partial class ActionsPane {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionsPane));
            this.m_TreeCtl = new System.Windows.Forms.TreeView();
            this.m_ImgList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_TreeCtl
            // 
            this.m_TreeCtl.AllowDrop = true;
            this.m_TreeCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TreeCtl.HideSelection = false;
            this.m_TreeCtl.ImageIndex = 0;
            this.m_TreeCtl.ImageList = this.m_ImgList;
            this.m_TreeCtl.Location = new System.Drawing.Point(0, 0);
            this.m_TreeCtl.Name = "m_TreeCtl";
            this.m_TreeCtl.SelectedImageIndex = 0;
            this.m_TreeCtl.Size = new System.Drawing.Size(436, 460);
            this.m_TreeCtl.TabIndex = 1;
            this.m_TreeCtl.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.OnItemDrag);
            this.m_TreeCtl.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnNodeMouseDblClick);
            this.m_TreeCtl.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.m_TreeCtl.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            // 
            // m_ImgList
            // 
            this.m_ImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImgList.ImageStream")));
            this.m_ImgList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ImgList.Images.SetKeyName(0, "Windows");
            this.m_ImgList.Images.SetKeyName(1, "application_xp_terminal.png");
            this.m_ImgList.Images.SetKeyName(2, "Code Flow Control");
            this.m_ImgList.Images.SetKeyName(3, "book.png");
            this.m_ImgList.Images.SetKeyName(4, "bullet_black.png");
            this.m_ImgList.Images.SetKeyName(5, "Build and Validate");
            this.m_ImgList.Images.SetKeyName(6, "computer.png");
            this.m_ImgList.Images.SetKeyName(7, "Files and IOs");
            this.m_ImgList.Images.SetKeyName(8, "Web and Network");
            this.m_ImgList.Images.SetKeyName(9, "mouse.png");
            this.m_ImgList.Images.SetKeyName(10, "printer.png");
            this.m_ImgList.Images.SetKeyName(11, "tick.png");
            this.m_ImgList.Images.SetKeyName(12, "Debug and Perfo");
            this.m_ImgList.Images.SetKeyName(13, "webcam.png");
            // 
            // ActionsPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_TreeCtl);
            this.Name = "ActionsPane";
            this.Size = new System.Drawing.Size(436, 460);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView m_TreeCtl;
        private System.Windows.Forms.ImageList m_ImgList;
    }
}
