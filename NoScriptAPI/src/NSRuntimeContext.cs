using System;
using System.Collections.Generic;
using NoScriptAPI.Dialogs;
using System.Linq;
using System.Windows.Forms;

namespace NoScriptAPI
{
	/// <summary>
	/// NSRuntimeEnvironnement is a global context object
	/// </summary>
	public class NSRuntimeContext
	{
		//all user defined variables
		private Dictionary<string, string> m_Parameters = new Dictionary<string, string>();
		public Dictionary<string, string> Parameters
		{
			get
			{
				return m_Parameters;
			}
		}

		private NSScript m_Script;
		public NSScript Script
		{
			get
			{
				return m_Script;
			}
		}



		//Call to the next function (set by connection
		private string m_NextCallID = "";
		private string m_NextCallFlow = "";


		//Activated flag from last function (set by connection)
		private Dictionary<string, bool> m_ActivatedCodeFlow = new Dictionary<string, bool>();

		
		//Just the current journal an dmeasures
		private NSJournal m_Journal = new NSJournal();
		public NSJournal Journal
		{
			get
			{
				return m_Journal;
			}
		}


		//execution stats
		private DateTime m_StartTime = DateTime.Now;
		private DateTime m_StopTime = DateTime.Now;
		public TimeSpan ExecutionDuration
		{
			get
			{
				// Duration is stop minus start; before StopExecution runs, both hold the
				// construction time, so it reads as zero or near zero.
				return m_StopTime.Subtract(m_StartTime);
			}
		}

		/// <summary>
		/// Raised when a call's activated output has no connection; the run is then steered to
		/// END_PROGRAM if one exists.
		/// </summary>
		internal bool ErrorFlag = false;


		public string GetParameter(string p_ParamName)
		{
			string _res = "";

			// A missing name gives an empty string, so callers cannot tell "unset" from "set to
			// empty".
			if (m_Parameters.ContainsKey(p_ParamName))
				_res = m_Parameters[p_ParamName];

			return _res;
		}

		public double GetParameterAsDouble(string p_ParamName)
		{
			string sVal = GetParameter(p_ParamName);
			double iRes = 0;
			if (!string.IsNullOrWhiteSpace(sVal))
				Double.TryParse(sVal, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out iRes);

			return iRes;
		}

		public int GetParameterAsInt(string p_ParamName)
		{
			string sVal = GetParameter(p_ParamName);
			int iRes = 0;
			if (!string.IsNullOrWhiteSpace(sVal))
				Int32.TryParse(sVal, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out iRes);

			return iRes;
		}

		public void SetParameter(string p_ParamName, string p_Value)
		{
			m_Parameters[p_ParamName] = p_Value;
		}


		public bool IsFlowActivated(string p_FlowName)
		{
			// An unknown flow name reads as not activated rather than throwing.
			return m_ActivatedCodeFlow.ContainsKey(p_FlowName) ? m_ActivatedCodeFlow[p_FlowName] : false;
		}


		public void ActivateFlow(string p_FlowName)
		{
			m_ActivatedCodeFlow[p_FlowName] = true;
		}


		public void StopExecution()
		{
			m_StopTime = DateTime.Now;
			m_Journal.Duration = m_StopTime.Subtract(m_StartTime).TotalSeconds;
		}
		public void StartExecution()
		{
			m_StartTime = DateTime.Now;
			m_Journal.LastRunDate = DateTime.Now;
		}

		/// <summary>
		/// Initialize global parameters with variable definitions.
		/// </summary>
		/// <param name="p_Script"></param>
		internal void Init(NSScript p_Script)
		{
			m_Script = p_Script;

			m_Journal.Title = p_Script.Name;

			// Script variables are evaluated in dictionary order, so a "$name" reference only
			// resolves to a variable already stored earlier in this pass.
			InitContextParams(p_Script.Variables.Values.ToList<NSVariable>());
		}

		/// <summary>
		/// get next function 
		/// </summary>
		/// <returns></returns>
		internal string GetNextCallID()
		{
			return m_NextCallID;
		}


		internal string GetNextCallFlow()
		{
			return m_NextCallFlow;
		}

		/// <summary>
		/// Prepare context for next call, start call, then resume context to globals
		/// </summary>
		/// <param name="p_NextCallID"></param>
		/// <returns></returns>
		internal bool CallFunction(string p_NextCallID)
		{
			bool bRes = m_Script != null;
			if (bRes)
			{
				NSFunctionCall _Call = m_Script.GetCallFromID(p_NextCallID);
				bRes = (_Call != null);
				if (bRes)
				{
					// The waits block the calling thread; with Windows Forms on that thread the UI
					// stops responding for that time.
					if (_Call.WaitTimeBefore > 0)
					{
						System.Threading.Thread.Sleep(_Call.WaitTimeBefore);
					}
					// Order matters: flags and parameters must be set before the call runs, and
					// the next call is chosen only after the call has had its chance to activate
					// outputs.
					PrepareCallContext(_Call);
					ExecuteCall(_Call);
					RestoreGlobalContext(_Call);
					if (_Call.WaitTimeAfter > 0)
					{
						System.Threading.Thread.Sleep(_Call.WaitTimeAfter);
					}
				}

			}
			return bRes;
		}


		/// <summary>
		/// Choose first activated output flow , and use it for next call
		/// </summary>
		/// <param name="p_Call"></param>
		private void RestoreGlobalContext(NSFunctionCall p_Call)
		{
			//Get first activated flow
			string sActivatedFlow="";
			string sDefaultFlow = "";

			// Input flows are skipped; the first output flow in prototype order is the fallback
			// when none was activated.
			NSFunctionDef _FDef = p_Call.GetPrototype();
			foreach (NSFunctionCodeFlow _Flow in _FDef.Flows)
			{
				if (_Flow.IsInput())
					continue;

				//default
				if (sDefaultFlow == "")
					sDefaultFlow = _Flow.Name;

				// This indexer throws if a prototype flow was not seeded in PrepareCallContext,
				// which only seeds the call's own flows.
				if (m_ActivatedCodeFlow[_Flow.Name])
				{
					sActivatedFlow = _Flow.Name;
					break;
				}
			}

			if (sActivatedFlow == "")
				sActivatedFlow = sDefaultFlow;


			//Get target call
			m_NextCallID= "";
			m_NextCallFlow = "";

			// A prototype with no output flows leaves both next values empty, and no error is
			// flagged.
			if (sActivatedFlow != "")
			{
				foreach (NSFunctionCallConnection _Connection in m_Script.Connections)
				{
					// Calls are matched by reference, so the connection must hold the same call
					// object as the script's function list.
					if (_Connection.InboundCall == p_Call && _Connection.InboundFlowName == sActivatedFlow)
					{
						m_NextCallID = _Connection.OutboundCall.ID;
						m_NextCallFlow = _Connection.OutboundFlowName;
						break;
					}
				}
			}

			//no target function: end program
			if (m_NextCallID == "" && sActivatedFlow != "")
			{
				ErrorFlag = true;
				Journal.Log(NSJournalLogType.Exception, "Disconnected output. Ending script.");

				//End program command
				NSFunctionCall _call = m_Script.GetCallFromName("END_PROGRAM");
				// The next step then runs END_PROGRAM with an empty start flow.
				if (_call != null)
				{
					m_NextCallID = _call.ID;
					m_NextCallFlow = "";
				}
				else
				{
					Journal.Log(NSJournalLogType.Exception, "No END_PROGRAM detected..");
				}
			}


		}
		/// <summary>
		/// Execute User function. External Runtime or call sub script
		/// </summary>
		/// <param name="p_Call"></param>
		/// <returns></returns>
		private bool ExecuteCall(NSFunctionCall p_Call)
		{
			bool bRes = true;
			// The runtime is looked up once and cached on the call; a null prototype runtime is
			// looked up again on every run.
			if (p_Call.m_Runtime == null)
			{
				NSFunctionDef _FDef = p_Call.GetPrototype();
				p_Call.m_Runtime = _FDef.Runtime;
			}

			if (p_Call.m_Runtime != null)
			{
				p_Call.m_Runtime.OnExecute(this);
			}
			else
			{
				// Calls without a runtime are matched to sub-scripts by call name; no match makes
				// ExecuteCall return false.
				if(m_Script.Subscripts.ContainsKey(p_Call.Name))
				{
					bRes = ExecuteSubscript(p_Call, m_Script.Subscripts[p_Call.Name]);
				}
				else
				{
					bRes = false;
				}
			}
			return bRes;
		}

		private bool ExecuteSubscript(NSFunctionCall p_Call, NSScript p_SubScript)
		{
			bool bRes = true;
			NSInterpretor _SubScriptMachine = new NSInterpretor();
			// Parameters are copied in after StartScript, so they overwrite values the sub-script
			// set up while starting.
			_SubScriptMachine.StartScript(p_SubScript);

			//Import all parameters
			foreach (string _key in m_Parameters.Keys)
			{
				_SubScriptMachine.Parameters[_key] = m_Parameters[_key];
			}

			//execute subscript
			while (_SubScriptMachine.RunStep()) ;

			//copy back all parameters to study later their values
			foreach (string _key in _SubScriptMachine.Parameters.Keys)
			{
				// Every sub-script parameter is copied back, including its own locals, so they
				// become visible to the caller.
				m_Parameters[_key] = _SubScriptMachine.Parameters[_key];
			}

			//copy back journal
			Journal.Append(_SubScriptMachine.Journal);

			// These flow names match the output flows declared by NSScript.GetFunctionDef.
			if (_SubScriptMachine.IsErrorFlagRaised)
			{
				ActivateFlow("err");
			}
			else
			{
				ActivateFlow("out");
			}



			return bRes;
		}


		/// <summary>
		/// For activation detection and parameters management
		/// </summary>
		/// <param name="p_Call"></param>
		private void PrepareCallContext(NSFunctionCall p_Call)
		{
			//Clear Activation flags
			m_ActivatedCodeFlow.Clear();
			//Init Activation flags
			foreach (NSFunctionCodeFlow _Flow in p_Call.Flows)
			{
				m_ActivatedCodeFlow[_Flow.Name] = false;
			}

			//Activate start flow
			m_ActivatedCodeFlow[m_NextCallFlow] = true;


			//Init conbtext parameters
			InitContextParams(p_Call.Parameters.ConvertAll<NSVariable>(x => x));
		}

		/// <summary>
		/// Variable definition
		///		Undef	: Call script command "ask if undefined"
		///		Const	:
		///		EnvVar  :
		///		Param	:
		///		Prompt	:
		/// </summary>
		/// <param name="p_Params"></param>
		private void InitContextParams(List<NSVariable> p_Params)
		{
			// sVal starts empty for each variable, so a Prompt variable first stores an empty
			// value, and is only replaced if the dialog returns OK.
			List<NSVariable> PromptParams = new List<NSVariable>();
			foreach (NSVariable _Param in p_Params)
			{
				string sVal="";

				switch (_Param.InitType)
				{
					case NSVariableInitType.Undef:
						//Eval
						sVal = Eval(_Param.InitValue);
						break;

					case NSVariableInitType.Const:
						sVal = _Param.InitValue;
						break;

					case NSVariableInitType.EnvVar:
						// An unset environment variable stores null, which later reads as empty
						// through IsNullOrWhiteSpace but is concatenated as nothing in Eval.
						sVal = System.Environment.GetEnvironmentVariable(_Param.InitValue);
						break;

					case NSVariableInitType.Param:
						sVal = Eval(_Param.InitValue);
						break;

					case NSVariableInitType.Prompt:
						//Prompt in interface. Only for Interactive mode
						PromptParams.Add(_Param);
						break;
				}

				//store value in context
				m_Parameters[_Param.Name] = sVal;
			}

			//Prompt
			if (PromptParams.Count > 0)
			{
				// The dialog is modal; a non-interactive run blocks here until it is closed.
				DlgVarPrompt _dlg = new DlgVarPrompt(PromptParams);
				if (_dlg.ShowDialog() == DialogResult.OK)
				{
					foreach (string _name in _dlg.Values.Keys)
					{
						m_Parameters[_name] = _dlg.Values[_name];
					}
				}
			}
		}


		/// <summary>
		/// push and replace parameter in string contect defined as $Param or ${ParamName}
		/// </summary>
		/// <param name="p_Expr"></param>
		/// <returns></returns>
		private string Eval(string p_Expr)
		{
			string expr = "";
			string paramName = "";
			int state = 0;
			for (int i = 0; i < p_Expr.Length; i++)
			{
				char _c = p_Expr[i];
				switch (state)
				{
					case 0:
						if (_c == '$')
						{
							state = 1;
							paramName = "";
						}
						else
							expr += _c;
						break;
					case 1:
						if (_c == '{')
						{
							state = 2;
						}
						else
						{
							if (Char.IsLetterOrDigit(_c) || _c== '_')
								paramName += _c;
							else
							{
								state = 3;
								// The character that ended the name is read again in state 0, so
								// it is kept in the output.
								i--;
							}
						}
						break;
					case 2:
						if (_c == '}')
							state = 3;
						else paramName += _c;
						break;
				}
				if (state == 3)
				{
					if (m_Parameters.ContainsKey(paramName))
						expr += m_Parameters[paramName];
					else expr += "[undef: "+paramName+"]";
					state = 0;
				}
			}
			// A name running to the end of the text is still substituted; an unclosed "${..." ends
			// in state 2 and is dropped.
			if (state == 1 || state == 3)
			{
				if (m_Parameters.ContainsKey(paramName))
					expr += m_Parameters[paramName];
				else expr += "[undef: "+paramName+"]";
			}
			return expr;
		}
	}
}
