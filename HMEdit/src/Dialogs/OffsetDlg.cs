/*
 * Dialog of three numeric boxes that shift the heightmap by X and Y cells and its heights by an
 * offset, all applied through the heightmap's Offset when OK is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HMEdit.Dialogs
{
    /// <summary>
    /// Shifts the heightmap by X and Y cells (wrapping round) and its heights by an offset.
    /// </summary>
    public class OffsetDlg : Form
    {
        /// <summary>
        /// Cell shifts range from -4096 to 4096, the same bound as the largest width and height
        /// NewHMDlg allows; the height shift ranges from -255 to 255.
        /// </summary>
        private NumericUpDown m_XCtl = new NumericUpDown { Minimum = -4096, Maximum = 4096 };
        private NumericUpDown m_YCtl = new NumericUpDown { Minimum = -4096, Maximum = 4096 };
        private NumericUpDown m_HeightCtl = new NumericUpDown { Minimum = -255, Maximum = 255 };

        public OffsetDlg()
        {
            Text = "Offset the heightmap";
            ClientSize = new Size(260, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            int row = 0;
            // The labels are picked by row index, and the rows are 28 pixels apart: the Height row
            // puts its label at y 69 and its box at y 66.
            foreach (NumericUpDown ctl in new[] { m_XCtl, m_YCtl, m_HeightCtl })
            {
                Controls.Add(new Label { Text = new[] { "X", "Y", "Height" }[row], Location = new Point(10, 13 + row * 28), AutoSize = true });
                ctl.SetBounds(100, 10 + row * 28, 150, 22);
                Controls.Add(ctl);
                row++;
            }
            Button ok = new Button { Text = "OK", Location = new Point(95, 100) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(175, 100) };
            ok.Click += new EventHandler(OnOK);
            Controls.AddRange(new Control[] { ok, cancel });
            CancelButton = cancel;
        }

        private void OnOK(object sender, EventArgs e)
        {
            // Values are whole numbers (no decimal places are set), so the casts to int are exact;
            // RefreshHM follows so the view shows the shifted map.
            MainFrame.Instance.m_HM.Offset((int)m_XCtl.Value, (int)m_YCtl.Value, (int)m_HeightCtl.Value);
            MainFrame.Instance.RefreshHM();
            DialogResult = DialogResult.OK;
        }
    }
}
