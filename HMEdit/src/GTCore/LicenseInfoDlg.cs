/*
 * Dialog that shows whether SLS grants the licence, together with the machine's hardware id, and
 * lets the user install a licence file. The state label is refreshed after each install attempt,
 * whatever its outcome.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GTCore
{
    /// <summary>
    /// The licence state and this machine's hardware id; a licence file is installed through SLS.
    /// </summary>
    public class LicenseInfoDlg : Form
    {
        /// <summary>
        /// Kept as a field because UpdateState rewrites it; the hardware id label is built once in
        /// the constructor.
        /// </summary>
        private Label m_StateCtl = new Label { Location = new Point(10, 15), AutoSize = true };

        public LicenseInfoDlg()
        {
            Text = "Licence";
            ClientSize = new Size(380, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Label hid = new Label { Text = "Hardware id: " + SLS.API.SLSGetHardwareID(), Location = new Point(10, 40), AutoSize = true };
            Button install = new Button { Text = "Install a licence file...", Location = new Point(10, 85), Width = 160 };
            Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(295, 85) };
            install.Click += new EventHandler(OnInstall);
            Controls.AddRange(new Control[] { m_StateCtl, hid, install, close });
            CancelButton = close;
            UpdateState();
        }

        private void UpdateState()
        {
            // Each call asks SLS again through LoadAndCheckLicense, which is true when
            // SLSGetLicense returns non-zero.
            m_StateCtl.Text = GTHelper.LoadAndCheckLicense() ? "Licensed" : "No licence: " + Application.ProductName + " runs as a trial";
        }

        private void OnInstall(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // On an error code the message shows it in hex through CodeText, and the state is
                // still refreshed below.
                uint code = SLS.API.SLSInstall(dlg.FileName, "", false);
                if (SLS.API.SLSISERROR((int)code))
                {
                    MessageBox.Show("The licence could not be installed (" + GTHelper.CodeText(code) + ").", Text);
                }
                // Runs after both success and failure, so the label always reflects what SLS
                // reports now.
                UpdateState();
            }
        }
    }
}
