/*
 * Names the four runtime binding kinds: DotNet, C, Application and NoScript.
 */
using System.Windows.Forms;

namespace NoScriptAPI {
  public enum NSFunctionRuntimeBindingType {
    DotNet,
    C,
    Application,
    NoScript,
  }
}
