/*
 * Lists the five journal entry kinds, from plain Log through Exception.
 */
using System;

namespace NoScriptAPI {
  public enum NSJournalLogType {
    Log,
    Info,
    Warning,
    Error,
    Exception
  }
}
