/*
 * Declares runtime hooks for execution and for program start and end, each given the runtime
 * context.
 */
using System.Windows.Forms;

namespace NoScriptAPI {
  public interface NSIRuntimeFunction {
    void OnExecute ( NSRuntimeContext p_Context );
    void OnProgramStart ( NSRuntimeContext p_Context );
    void OnProgramEnd ( NSRuntimeContext p_Context );
  }
}
