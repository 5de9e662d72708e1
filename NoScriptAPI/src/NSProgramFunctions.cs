namespace NoScriptAPI
{
	/// <summary>
	/// Run-time of the default library's BEGIN_PROGRAM: starts the run's clock.
	/// </summary>
	public class NSBEGIN_PROGRAM : NSIRuntimeFunction
	{
		public void OnExecute(NSRuntimeContext p_Context)
		{
			p_Context.StartExecution();
		}

		public void OnProgramStart(NSRuntimeContext p_Context)
		{
		}

		public void OnProgramEnd(NSRuntimeContext p_Context)
		{
		}
	}

	/// <summary>
	/// Run-time of the default library's END_PROGRAM: stops the clock and writes the journal as
	/// HTML to the file its parameter names (log.html in the working directory when empty).
	/// </summary>
	public class NSEND_PROGRAM : NSIRuntimeFunction
	{
		public void OnExecute(NSRuntimeContext p_Context)
		{
			p_Context.StopExecution();
			string sPath = p_Context.GetParameter("journal");
			if (string.IsNullOrWhiteSpace(sPath))
				sPath = "log.html";
			p_Context.Journal.ToHTML(sPath);
		}

		public void OnProgramStart(NSRuntimeContext p_Context)
		{
		}

		public void OnProgramEnd(NSRuntimeContext p_Context)
		{
		}
	}
}
