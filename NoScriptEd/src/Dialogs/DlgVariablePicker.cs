/*
 * Form with no behavior beyond its designer-built setup.
 */
using System.Windows.Forms;
using NoScriptAPI;

namespace NoScriptEd.Dialogs {
    public partial class DlgVariablePicker : Form {
        public DlgVariablePicker() {
            InitializeComponent();
        }
    }
}
