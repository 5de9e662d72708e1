/*
 * Dialog that gathers the parameters of a new heightmap (size, loop flag, water level, generation
 * method and the minimum and maximum height) and passes them to the heightmap's Init on OK. AddRow
 * lays out one label and control per row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HMEdit
{
    /// <summary>
    /// Makes a new heightmap: size, loop, water level, generation method and height range.
    /// </summary>
    public class NewHMDlg : Form
    {
        /// <summary>
        /// Width and height range from 8 to 4096 cells and start at 128.
        /// </summary>
        private NumericUpDown m_WidthCtl = new NumericUpDown { Minimum = 8, Maximum = 4096, Value = 128 };
        private NumericUpDown m_HeightCtl = new NumericUpDown { Minimum = 8, Maximum = 4096, Value = 128 };
        private CheckBox m_LoopCtl = new CheckBox { Text = "Loopable", Checked = true };
        /// <summary>
        /// Water level, minimum and maximum range from 0 to 255, since the NumericUpDown minimum
        /// defaults to 0.
        /// </summary>
        private NumericUpDown m_WaterCtl = new NumericUpDown { Maximum = 255, Value = 60 };
        private ComboBox m_MethodCtl = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private NumericUpDown m_MinCtl = new NumericUpDown { Maximum = 255, Value = 0 };
        private NumericUpDown m_MaxCtl = new NumericUpDown { Maximum = 255, Value = 255 };

        public NewHMDlg()
        {
            Text = "New heightmap";
            ClientSize = new Size(260, 240);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The items are the enum's names, and OnOK parses the chosen name back, so the list
            // always matches GenerationMethod; Random is preselected.
            m_MethodCtl.Items.AddRange(Enum.GetNames(typeof(GenerationMethod)));
            m_MethodCtl.SelectedItem = GenerationMethod.Random.ToString();

            AddRow(0, "Width", m_WidthCtl);
            AddRow(1, "Height", m_HeightCtl);
            AddRow(2, "", m_LoopCtl);
            AddRow(3, "Water level", m_WaterCtl);
            AddRow(4, "Generation", m_MethodCtl);
            AddRow(5, "Min height", m_MinCtl);
            AddRow(6, "Max height", m_MaxCtl);

            Button ok = new Button { Text = "OK", Location = new Point(95, 210) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(175, 210) };
            ok.Click += new EventHandler(OnOK);
            Controls.AddRange(new Control[] { ok, cancel });
            CancelButton = cancel;
        }

        /// <summary>
        /// Rows are 28 pixels apart: row 4 puts its label at y 125 and its control at y 122, at x
        /// 100 and 150 pixels wide; the loop row has an empty label.
        /// </summary>
        private void AddRow(int p_Row, string p_Label, Control p_Ctl)
        {
            Controls.Add(new Label { Text = p_Label, Location = new Point(10, 13 + p_Row * 28), AutoSize = true });
            p_Ctl.SetBounds(100, 10 + p_Row * 28, 150, 22);
            Controls.Add(p_Ctl);
        }

        private void OnOK(object sender, EventArgs e)
        {
            // DropDownList lets the user choose only a listed name, and one is preselected, so the
            // parse gets a valid name.
            GenerationMethod method = (GenerationMethod)Enum.Parse(typeof(GenerationMethod), (string)m_MethodCtl.SelectedItem);
            MainFrame.Instance.m_HM.Init((int)m_WidthCtl.Value, (int)m_HeightCtl.Value, m_LoopCtl.Checked, (int)m_WaterCtl.Value,
                method, (int)m_MinCtl.Value, (int)m_MaxCtl.Value);
            // The dialog closes only after Init has returned.
            DialogResult = DialogResult.OK;
        }
    }
}
