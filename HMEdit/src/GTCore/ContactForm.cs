/*
 * Dialog that collects a name, an e-mail address and a message and sends them through
 * SLSCreateRequest under the running program's product id. An error code keeps the form open and
 * shows the code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GTCore
{
    /// <summary>
    /// A message to the publisher, sent as an SLS request.
    /// </summary>
    public class ContactForm : Form
    {
        private TextBox m_NameCtl = new TextBox();
        private TextBox m_EmailCtl = new TextBox();
        private TextBox m_MessageCtl = new TextBox { Multiline = true };

        public ContactForm()
        {
            Text = "Contact";
            ClientSize = new Size(360, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.Add(new Label { Text = "Name", Location = new Point(10, 13), AutoSize = true });
            Controls.Add(new Label { Text = "E-mail", Location = new Point(10, 43), AutoSize = true });
            m_NameCtl.SetBounds(70, 10, 280, 20);
            m_EmailCtl.SetBounds(70, 40, 280, 20);
            m_MessageCtl.SetBounds(10, 70, 340, 150);
            Button send = new Button { Text = "Send", Location = new Point(190, 228) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 228) };
            send.Click += new EventHandler(OnSend);
            Controls.AddRange(new Control[] { m_NameCtl, m_EmailCtl, m_MessageCtl, send, cancel });
            CancelButton = cancel;
        }

        private void OnSend(object sender, EventArgs e)
        {
            string answer;
            // ProductID is Application.ProductName, so the request is filed under the running
            // program.
            uint code = SLS.API.SLSCreateRequest(GTHelper.ProductID, m_NameCtl.Text, m_EmailCtl.Text, m_MessageCtl.Text, out answer, true);
            // The unsigned code is cast to int for SLSISERROR; CodeText shows it as four hex
            // digits, so 0x1A appears as "SLS error 0x001A".
            if (SLS.API.SLSISERROR((int)code))
            {
                MessageBox.Show("The message could not be sent (" + GTHelper.CodeText(code) + ").", Text);
                return;
            }
            // Reached only when the request returned no error.
            DialogResult = DialogResult.OK;
        }
    }
}
