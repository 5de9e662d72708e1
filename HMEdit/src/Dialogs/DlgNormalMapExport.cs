/*
 * Dialog that asks for a file path and whether to write RGB, then hands both to the heightmap's
 * ExportNormalMap. Browse only fills in the path box. When the export returns false, the dialog
 * shows a message and stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HMEdit.Dialogs
{
    /// <summary>
    /// Exports the heightmap's normal map to a picture file.
    /// </summary>
    public class DlgNormalMapExport : Form
    {
        private TextBox m_PathCtl = new TextBox();
        private CheckBox m_RGBCtl = new CheckBox { Text = "RGB (vertical slope in blue)" };

        public DlgNormalMapExport()
        {
            Text = "Export as normal map";
            ClientSize = new Size(380, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_PathCtl.SetBounds(10, 10, 320, 22);
            Button browse = new Button { Text = "...", Location = new Point(335, 9), Width = 35 };
            m_RGBCtl.SetBounds(10, 40, 300, 22);
            Button ok = new Button { Text = "OK", Location = new Point(215, 70) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 70) };
            browse.Click += new EventHandler(OnBrowse);
            ok.Click += new EventHandler(OnOK);
            Controls.AddRange(new Control[] { m_PathCtl, browse, m_RGBCtl, ok, cancel });
            CancelButton = cancel;
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            // The filter only offers PNG and BMP, but the box can also be typed into, and the path
            // is passed on as it stands.
            dlg.Filter = "PNG|*.png|Bitmap|*.bmp";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_PathCtl.Text = dlg.FileName;
            }
        }

        private void OnOK(object sender, EventArgs e)
        {
            // On failure the return leaves DialogResult unset, so the form stays open and another
            // path can be tried.
            if (!MainFrame.Instance.m_HM.ExportNormalMap(m_PathCtl.Text, m_RGBCtl.Checked))
            {
                MessageBox.Show("Cannot export the normal map to " + m_PathCtl.Text, Text);
                return;
            }
            // OK carries no DialogResult of its own, so the dialog closes only here, after the
            // export succeeded.
            DialogResult = DialogResult.OK;
        }
    }
}
