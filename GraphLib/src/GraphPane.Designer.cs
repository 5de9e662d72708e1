using GraphLib.Controls;
using System.ComponentModel;
using System.Drawing;

namespace GraphLib
{
    partial class GraphPane
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private GraphPaneTooltip m_MainTooltip;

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
            this.m_MainTooltip = new GraphLib.Controls.GraphPaneTooltip();
            this.SuspendLayout();
            // 
            // m_MainTooltip
            // 
            this.m_MainTooltip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.m_MainTooltip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_MainTooltip.Location = new System.Drawing.Point(142, 322);
            this.m_MainTooltip.Name = "m_MainTooltip";
            this.m_MainTooltip.Size = new System.Drawing.Size(142, 41);
            this.m_MainTooltip.TabIndex = 0;
            // 
            // GraphPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_MainTooltip);
            this.DoubleBuffered = true;
            this.Name = "GraphPane";
            this.Size = new System.Drawing.Size(387, 392);
            this.Load += new System.EventHandler(this.OnLoad);
            this.Click += new System.EventHandler(this.OnClick);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.DoubleClick += new System.EventHandler(this.OnDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
