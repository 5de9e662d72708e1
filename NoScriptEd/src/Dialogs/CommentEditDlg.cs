using System;
using System.Drawing;
using System.Windows.Forms;
using NoScriptAPI;
using NoScriptEd.Controls;

namespace NoScriptEd.Dialogs {
    /// <summary>
    /// Edits a canvas comment's text. Without a Comment to edit, OK makes a new one where it was
    /// asked for on RefPane.
    /// </summary>
    public class CommentEditDlg : Form {
        private TextBox     m_TextCtl   = new TextBox();
        private ScriptPane  m_RefPane;
        private Point       m_Place;

        public NSComment    Comment;

        public CommentEditDlg() {
            Text            = "Comment";
            ClientSize      = new Size(320, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_TextCtl.Multiline = true;
            m_TextCtl.SetBounds(10, 10, 300, 110);
            Button s_OK     = new Button { Text = "OK", Location = new Point(154, 130) };
            Button s_Cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 130) };
            s_OK.Click      += OnOK;
            Controls.AddRange(new Control[] { m_TextCtl, s_OK, s_Cancel });
            CancelButton    = s_Cancel;
            Load            += (s, e) => { if (null != Comment) { m_TextCtl.Text = Comment.Comment; } };
        }

        /// <summary>
        /// The pane the comment goes on; the cursor, where the comment was asked for, places a new
        /// one.
        /// </summary>
        internal ScriptPane RefPane {
            get { return m_RefPane; }
            set {
                m_RefPane   = value;
                m_Place     = value.PointToClient(Cursor.Position);
            }
        }

        private void OnOK(object sender, EventArgs e) {
            if (null == Comment) {
                Comment                 = new NSComment();
                Comment.UIInfos.X       = Math.Max(0, m_Place.X);
                Comment.UIInfos.Y       = Math.Max(0, m_Place.Y);
                Comment.UIInfos.Width   = 160;
                Comment.UIInfos.Height  = 60;
            }
            Comment.Comment = m_TextCtl.Text;
            DialogResult    = DialogResult.OK;
        }
    }
}
