/*
 * Declares a build-time hook that shows an edit dialog for a function call.
 */
using System.Windows.Forms;

namespace NoScriptAPI {
  public interface NSIBuildtimeFunction {
    bool ShowEditDialog ( NSFunctionCall p_Call );
  }
}
