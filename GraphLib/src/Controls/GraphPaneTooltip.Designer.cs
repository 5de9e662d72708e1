using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GraphLib.Controls
{
    partial class GraphPaneTooltip
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TextCtl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_TextCtl
            // 
            this.m_TextCtl.AutoSize = true;
            this.m_TextCtl.Location = new System.Drawing.Point(3, 5);
            this.m_TextCtl.Name = "m_TextCtl";
            this.m_TextCtl.Size = new System.Drawing.Size(35, 13);
            this.m_TextCtl.TabIndex = 1;
            this.m_TextCtl.Text = "label1";
            // 
            // GraphPaneTooltip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_TextCtl);
            this.Name = "GraphPaneTooltip";
            this.Size = new System.Drawing.Size(142, 41);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label m_TextCtl;
    }
}
