/*
 * Lists six variable initialization kinds; Undef, the first, is the enum's default value.
 */
namespace NoScriptAPI {
  public enum NSVariableInitType {
    Undef,
    Const,
    EnvVar,
    Reg,
    Prompt,
    Param
  }
}
