/*
 * Grid editor over Target's input parameters. Load adds one row per input parameter with its name,
 * init type and value. OK looks each parameter up by the name in its row and writes the edited
 * type and value back. Target has to be set before the dialog is shown, since Load reads it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NoScriptAPI;

namespace NoScriptEd.Plugins {
    /// <summary>
    /// The edit dialog of functions that bring none of their own: the init type and value of each
    /// input parameter.
    /// </summary>
    public class DefaultFunctionParamEditDlg : Form {
        private DataGridView    m_Grid  = new DataGridView();

        public NSFunctionCall   Target;

        public DefaultFunctionParamEditDlg() {
            Text            = "Parameters";
            ClientSize      = new Size(480, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_Grid.SetBounds(10, 10, 460, 170);
            // Users cannot add or delete rows, so the rows stay one for each input parameter.
            m_Grid.AllowUserToAddRows       = false;
            m_Grid.AllowUserToDeleteRows    = false;
            m_Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "ParamName", HeaderText = "Parameter", ReadOnly = true });
            DataGridViewComboBoxColumn s_Types  = new DataGridViewComboBoxColumn { Name = "ParamType", HeaderText = "Init type" };
            // The choices are the enum's names: Load puts InitType.ToString() into the cell, and
            // OK parses the name back.
            s_Types.Items.AddRange(Enum.GetNames(typeof(NSVariableInitType)));
            m_Grid.Columns.Add(s_Types);
            m_Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "ParamValue", HeaderText = "Value", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            Button s_OK     = new Button { Text = "OK", Location = new Point(314, 190) };
            Button s_Cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(395, 190) };
            s_OK.Click      += OnOK;
            Controls.AddRange(new Control[] { m_Grid, s_OK, s_Cancel });
            CancelButton    = s_Cancel;
            Load            += OnLoad;
        }

        private void OnLoad(object sender, EventArgs e) {
            foreach (NSFunctionParam s_Param in Target.Parameters) {
                // Only input parameters get rows, so OK leaves every other parameter untouched.
                if (s_Param.IsInputParam()) {
                    m_Grid.Rows.Add(s_Param.Name, s_Param.InitType.ToString(), s_Param.InitValue);
                }
            }
        }

        private void OnOK(object sender, EventArgs e) {
            // Commits the cell still being edited; without this, its typed text would not yet be
            // in the cell's Value.
            m_Grid.EndEdit();
            foreach (DataGridViewRow s_Row in m_Grid.Rows) {
                // The name column is read-only, so each name still matches the parameter it was
                // loaded from.
                NSFunctionParam s_Param = Target.GetParamFromName((string)s_Row.Cells["ParamName"].Value);
                s_Param.InitType    = (NSVariableInitType)Enum.Parse(typeof(NSVariableInitType), (string)s_Row.Cells["ParamType"].Value);
                // A cleared value cell reads as null and is stored as an empty string.
                s_Param.InitValue   = (string)s_Row.Cells["ParamValue"].Value ?? "";
            }
            DialogResult    = DialogResult.OK;
        }
    }
}
