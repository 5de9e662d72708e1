/*
 * Asks for the name of a new subscript in a box prefilled with "subscript"; FunctionName reads the
 * box as it stands.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NoScriptEd.Dialogs {
    /// <summary>
    /// Asks for the name of a new subscript.
    /// </summary>
    public class NewSubscriptDlg : Form {
        private TextBox m_NameCtl = new TextBox();

        public NewSubscriptDlg() {
            Text            = "New subscript";
            ClientSize      = new Size(300, 70);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_NameCtl.SetBounds(10, 10, 280, 20);
            m_NameCtl.Text  = "subscript";
            // OK carries DialogResult.OK and is the AcceptButton, so a click or Enter closes the
            // dialog with no handler; the name is not checked, so it can be empty.
            Button s_OK     = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(134, 40) };
            Button s_Cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 40) };
            Controls.AddRange(new Control[] { m_NameCtl, s_OK, s_Cancel });
            AcceptButton    = s_OK;
            CancelButton    = s_Cancel;
        }

        public string FunctionName {
            get { return m_NameCtl.Text; }
        }
    }
}
