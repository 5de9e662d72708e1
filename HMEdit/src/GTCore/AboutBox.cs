/*
 * Fixed dialog that shows the product name and version, closed with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GTCore
{
    /// <summary>
    /// The program's name and version.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "About " + Application.ProductName;
            ClientSize = new Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // Both values come from the Application properties, which read the running program's
            // assembly information.
            Label name = new Label { Text = Application.ProductName + " version " + Application.ProductVersion, Location = new Point(10, 20), AutoSize = true };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(215, 65) };
            Controls.AddRange(new Control[] { name, ok });
            // Enter closes the dialog through OK.
            AcceptButton = ok;
        }
    }
}
