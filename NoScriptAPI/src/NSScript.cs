/*
 * Holds one script: its function calls, the connections between them, variables, canvas comments,
 * nested sub-scripts and referenced libraries. It loads and saves all of these as an "nscript" XML
 * document. Sub-scripts point to their parent, and function definitions are looked up first among
 * the script's own sub-scripts, then in the top script's libraries. Loading reads connections
 * after functions because each connection finds its calls by ID. The runtime walks the graph
 * through GetCallFromID, GetCallFromName and Connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Reflection;

namespace NoScriptAPI
{
	/// <summary>
	/// NScript contains preloaded functions to help user building its script : 
	///		BEGIN_PROGRAM
	///		END_PROGRAM
	/// </summary>
	public class NSScript
	{

		/// <summary>
		/// ID of the BEGIN_PROGRAM call, read on load from the sequence element; each save clears
		/// it and recomputes it.
		/// </summary>
		internal string EntryPoint = "";

		public string Comment = "";
		private Dictionary<string, NSVariable> m_Variables = new Dictionary<string, NSVariable>();
		public Dictionary<string, NSVariable> Variables
		{
			get
			{
				return m_Variables;
			}
		}

		private Dictionary<string, NSScript> m_SubScripts = new Dictionary<string, NSScript>();
		public Dictionary<string, NSScript> Subscripts
		{
			get
			{
				return m_SubScripts;
			}
		}

		public NSScript ParentScript;
		public string Name = "";
		public string FullPath = "";


		/// <summary>
		/// A top-level script tries to load the "default" library, first as the relative path
		/// default.nslib, then beside the assembly that contains NSScript; a failure is ignored
		/// here.
		/// </summary>
		public NSScript()
		{
			AddReference("default", "");
		}
		/// <summary>
		/// Loads no default library, since GetFunctionDefinition searches only the main script's
		/// libraries.
		/// </summary>
		public NSScript(NSScript p_ParentScript)
		{
			ParentScript = p_ParentScript;
		}

		private List<NSFunctionCall> m_Functions = new List<NSFunctionCall>();
		public List<NSFunctionCall> Functions
		{
			get
			{
				return m_Functions;
			}
		}

		private List<NSComment> m_Comments = new List<NSComment>();
		public List<NSComment> Comments
		{
			get
			{
				return m_Comments;
			}
		}



		//Store libraries here because each script builder has its own set of libraries
		private Dictionary<string, NSLibrary> m_Libraries = new Dictionary<string, NSLibrary>();
		/// <summary>
		/// Returns a new list on each get, so changes to it do not reach the script; use
		/// AddReference.
		/// </summary>
		public List<NSLibrary> References
		{
			get
			{
				return m_Libraries.Values.ToList<NSLibrary>();
			}
		}



		//connections between function : 
		private Dictionary<string, NSFunctionCallConnection> m_Connections = new Dictionary<string, NSFunctionCallConnection>();
		/// <summary>
		/// Also a new list on each get; adding to it does not register a connection, AddConnection
		/// does.
		/// </summary>
		public List<NSFunctionCallConnection> Connections
		{
			get
			{
				return m_Connections.Values.ToList<NSFunctionCallConnection>();
			}
		}
		/// <summary>
		/// Returns false and keeps the existing entry when the ID is already present.
		/// </summary>
		public bool AddConnection(NSFunctionCallConnection p_Connection)
		{
			if (m_Connections.ContainsKey(p_Connection.ID))
				return false;
			m_Connections.Add(p_Connection.ID, p_Connection);
			return true;
		}


		/// <summary>
		/// remove a function call, remove also associated connections
		/// </summary>
		/// <param name="p_Func"></param>
		/// <returns></returns>
		public bool RemoveFunction(NSFunctionCall p_Func)
		{
			if (p_Func == null)
				return false;

			// Connections that touch the call are removed even when the call was not in the list;
			// the result reports only the list removal.
			bool bRes = m_Functions.Remove(p_Func);

			// IDs are gathered first because removing from the dictionary while enumerating its
			// values would throw.
			List<String> ToDelete = new List<string>();
			foreach (NSFunctionCallConnection _con in m_Connections.Values)
			{
				if (_con.InboundCall == p_Func || _con.OutboundCall == p_Func)
				{
					ToDelete.Add(_con.ID);
				}
			}
			foreach (string s in ToDelete)
			{
				m_Connections.Remove(s);
			}

			return bRes;
		}

		public bool RemoveFunction(string p_FuncID)
		{
			return RemoveFunction(GetCallFromID(p_FuncID));
		}

		/// <summary>
		/// Library reference, default library is provided in Noscript API as default.nslib
		/// </summary>
		/// <param name="p_LibName"></param>
		/// <returns></returns>
		public bool AddReference(string p_LibName, string p_Path)
		{
			bool bRes = true;
			// A name that is already known returns true without reloading, whatever p_Path is.
			if(m_Libraries.ContainsKey(p_LibName))
				return true;

			NSLibrary lib = new NSLibrary();
			// With p_Path "", Path.Combine yields just the name, e.g. "mylib" becomes
			// "mylib.nslib".
			bRes = lib.LoadFromFile(System.IO.Path.Combine(p_Path, p_LibName) + ".nslib");

			if (!bRes)
			{
				// Try for additionnals libraries in current NoScript dll path
				string CurrentNoScriptPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(NSScript)).CodeBase).LocalPath);
				bRes = lib.LoadFromFile(System.IO.Path.Combine(CurrentNoScriptPath, p_LibName) + ".nslib");
			}

			if (bRes)
			{
				lib.Name = p_LibName;
				// Keyed by p_LibName rather than the file path, so the same name given with two
				// paths loads once.
				m_Libraries.Add(lib.Name, lib);
			}

			return bRes;
		}

		/// <summary>
		/// Sub-scripts are kept in both cases, and EntryPoint, Name and FullPath are not touched.
		/// </summary>
		public void Clear(bool p_ClearLibraries)
		{
			m_Comments.Clear();
			m_Connections.Clear();
			m_Functions.Clear();
			m_Variables.Clear();

			if(p_ClearLibraries)
				m_Libraries.Clear();
		}

		public bool LoadFromFile(string p_Path)
		{

			bool bRes = true;
			try
			{
				// An existing Name is kept; otherwise it becomes the file name without extension,
				// e.g. "demo.nscript" gives "demo".
				if (String.IsNullOrWhiteSpace(Name))
					Name = Path.GetFileNameWithoutExtension(p_Path);
				XmlDocument _doc = new XmlDocument();
				_doc.Load(p_Path);
				// Any exception while parsing or loading makes the result false; FullPath changes
				// only on success.
				bRes = LoadFromNode(_doc.DocumentElement);

				if (bRes)
				{
					FullPath = p_Path;
				}
			}
			catch (Exception)
			{
				bRes = false;
			}
			return bRes;
		}



		private bool LoadFromNode(XmlElement p_Node)
		{
			bool bRes = true;

			try
			{
				XmlNode _node = p_Node.SelectSingleNode("comment");
				if (_node != null)
				{
					Comment = _node.InnerText;
				}


				m_Comments.Clear();
				// Starts at the first comment element and follows NextSibling through the rest of
				// the comments element; entries whose FromXmlNode fails are skipped.
				_node = p_Node.SelectSingleNode("comments/comment");
				while (_node != null)
				{
					if (_node is XmlElement)
					{
						NSComment _Comment = new NSComment();
						if (_Comment.FromXmlNode(_node as XmlElement, this))
						{
							m_Comments.Add(_Comment);
						}
					}
					_node = _node.NextSibling;
				}



				//Scripts reference ot other NoScript libraries
				_node = p_Node.SelectSingleNode("references/ref");
				while (_node != null)
				{
					if (_node is XmlElement)
					{
						if (_node.Name == "ref")
						{
							XmlElement _xmlel = _node as XmlElement;

							if (_xmlel.HasAttribute("name"))
							{
								// A reference that fails to load fails the load, whatever the others do.
								if (!AddReference(_xmlel.GetAttribute("name"), ""))
									bRes = false;
							}
						}
					}
					_node = _node.NextSibling;
				}



				//Sub scripts
				_node = p_Node.SelectSingleNode("subscripts/script");
				while (_node != null)
				{
					if (_node is XmlElement)
					{
						if (_node.Name == "script")
						{
							XmlElement _xmlel = _node as XmlElement;

							if (_xmlel.HasAttribute("name"))
							{
								// Each sub-script gets this script as parent and is read
								// recursively from the same layout. A duplicate name makes Add
								// throw, which ends the load with false.
								NSScript _subscript = new NSScript(this);
								_subscript.Name = _xmlel.GetAttribute("name");
								if (_subscript.LoadFromNode(_xmlel))
								{
									m_SubScripts.Add(_subscript.Name, _subscript);
								}
							}
						}
					}
					_node = _node.NextSibling;
				}


				//Variables
				_node = p_Node.SelectSingleNode("variables/var");
				while (_node != null)
				{
					if (_node is XmlElement)
					{
						if (_node.Name == "var")
						{
							NSVariable Var = new NSVariable();
							if (Var.FromXmlNode(_node as XmlElement))
							{
								// A duplicate variable name also throws and fails the whole load,
								// leaving whatever was read so far in place.
								m_Variables.Add(Var.Name, Var);
							}
						}
					}
					_node = _node.NextSibling;
				}



				//Functions
				_node = p_Node.SelectSingleNode("functions/func");
				while (_node != null)
				{
					if (_node is XmlElement)
					{
						if (_node.Name == "func")
						{
							NSFunctionCall _func = new NSFunctionCall();
							if (_func.FromXmlNode(_node as XmlElement, this))
							{
								m_Functions.Add(_func);
							}
						}
					}
					_node = _node.NextSibling;
				}



				//Connections, read the last
				_node = p_Node.SelectSingleNode("sequence");
				if (_node != null)
				{
					// The entry point is an attribute of the sequence element itself, and the
					// connections are its child elements.
					NSAPIHelper.AttribToVal(ref EntryPoint, _node as XmlElement, "entry_point");

					_node = _node.FirstChild;
					while (_node != null)
					{
						if (_node is XmlElement)
						{
							if (_node.Name == "connection")
							{
								NSFunctionCallConnection _Connect = new NSFunctionCallConnection();
								// A connection whose call IDs match no loaded function is dropped
								// without error.
								if (_Connect.FromXmlNode(_node as XmlElement, this))
								{
									AddConnection(_Connect);
								}
							}
						}
						_node = _node.NextSibling;
					}
				}
			}
			catch (Exception)
			{
				bRes = false;
			}
			return bRes;
		}



		public bool SaveToFile(string p_Path)
		{
			bool bRes = true;

			EntryPoint="";

			try
			{
				XmlDocument _doc = new XmlDocument();
				XmlElement _docel = _doc.CreateElement("nscript");
				_docel.SetAttribute("version", "1.0");
				_doc.AppendChild(_docel);

				// The root element carries version "1.0"; sub-scripts are written nested inside it
				// with the same element layout.
				bRes = SaveToNode(_docel);
				// The file is written only when SaveToNode succeeds, so a partial document never
				// replaces it.
				if (bRes)
				{
					_doc.Save(p_Path);

					FullPath = p_Path;
				}
			}
			catch (Exception)
			{
				bRes = false;
			}
			return bRes;
		}

		private bool SaveToNode(XmlElement p_Node)
		{
			bool bRes = true;

			EntryPoint = "";

			try
			{
				XmlDocument _xmldoc = p_Node.OwnerDocument;
				XmlElement _subnode;
				XmlElement _xmlnode = p_Node;

				

				//Script comments
				if (!string.IsNullOrWhiteSpace(Comment))
				{
					_xmlnode = _xmldoc.CreateElement("comment");
					// CDATA keeps the comment text as written, markup characters included.
					_xmlnode.AppendChild(_xmldoc.CreateCDataSection(Comment));
					p_Node.AppendChild(_xmlnode);
				}




				//Canvas comments
				if (m_Comments.Count > 0)
				{
					_xmlnode = _xmldoc.CreateElement("comments");
					foreach (NSComment _comment in m_Comments)
					{
						_subnode = _xmldoc.CreateElement("comment");
						if (_comment.ToXmlNode(_subnode))
						{
							_xmlnode.AppendChild(_subnode);
						}
					}
					p_Node.AppendChild(_xmlnode);
				}


				//References
				if (m_Libraries.Count > 0 && ParentScript==null)
				{
					// Only the top script writes references, since sub-scripts resolve functions
					// through the main script's libraries.
					_xmlnode = _xmldoc.CreateElement("references");
					foreach (NSLibrary reference in m_Libraries.Values)
					{
						_subnode = _xmldoc.CreateElement("ref");
						_subnode.SetAttribute("name", reference.Name);
						_xmlnode.AppendChild(_subnode);
					}
					p_Node.AppendChild(_xmlnode);
				}

				//sub scripts
				if (m_SubScripts.Count > 0)
				{
					_xmlnode = _xmldoc.CreateElement("subscripts");
					foreach (NSScript subscript in m_SubScripts.Values)
					{
						_subnode = _xmldoc.CreateElement("script");
						_subnode.SetAttribute("name", subscript.Name);
						// Each sub-script writes into its own script element through this same
						// method; one that fails is left out while the save goes on.
						if (subscript.SaveToNode(_subnode))
						{
							_xmlnode.AppendChild(_subnode);
						}
					}
					p_Node.AppendChild(_xmlnode);
				}


				//Variables
				if (m_Variables.Count > 0)
				{
					_xmlnode = _xmldoc.CreateElement("variables");
					foreach (NSVariable _variable in m_Variables.Values)
					{
						_subnode = _xmldoc.CreateElement("var");
						if (_variable.ToXmlNode(_subnode))
						{
							_xmlnode.AppendChild(_subnode);
						}
					}
					p_Node.AppendChild(_xmlnode);
				}


				//Functions
				if (m_Functions.Count > 0)
				{
					_xmlnode = _xmldoc.CreateElement("functions");

					foreach (NSFunctionCall _function in m_Functions)
					{
						_subnode = _xmldoc.CreateElement("func");
						if (_function.ToXmlNode(_subnode))
						{
							_xmlnode.AppendChild(_subnode);
						}
						// Records the BEGIN_PROGRAM call while writing functions. If several exist
						// the last one wins, and with none no entry_point attribute is written.
						if(_function.Name == "BEGIN_PROGRAM")
							EntryPoint = _function.ID;
					}
					p_Node.AppendChild(_xmlnode);
				}


				//Connections
				if (m_Connections.Count > 0)
				{
					// Written only when connections exist, so a script with none saves no entry
					// point.
					_xmlnode = _xmldoc.CreateElement("sequence");
					if(EntryPoint!="")
						_xmlnode.SetAttribute("entry_point", EntryPoint);
					foreach (NSFunctionCallConnection _portconnection in m_Connections.Values)
					{
						_subnode = _xmldoc.CreateElement("connection");
						if (_portconnection.ToXmlNode(_subnode))
						{
							_xmlnode.AppendChild(_subnode);
						}
					}
					p_Node.AppendChild(_xmlnode);
				}

			}
			catch (Exception)
			{
				bRes = false;
			}
			return bRes;
		}


		internal NSFunctionDef GetFunctionDefinition(string p_Name)
		{
			NSFunctionDef _Res = null;

			NSScript _parentscript = GetMainScript();

			// A sub-script takes precedence over a library function with the same name. Libraries
			// are searched in the main script's dictionary order, and the first match wins.
			if (m_SubScripts.ContainsKey(p_Name))
			{
				_Res = m_SubScripts[p_Name].GetFunctionDef();
			}

			if (_Res == null)
			{
				foreach (NSLibrary _lib in _parentscript.m_Libraries.Values)
				{
					_Res = _lib.GetFunctionDefinition(p_Name);
					if (_Res != null)
						break;
				}
			}

			return _Res;
		}


		public NSFunctionCall CreateFunctionCall(string p_Name)
		{
			return CreateFunctionCall(GetFunctionDefinition(p_Name));
		}

		/// <summary>
		/// Returns null for a null definition, which is what CreateFunctionCall(string) passes on
		/// for an unknown name.
		/// </summary>
		public NSFunctionCall CreateFunctionCall(NSFunctionDef p_FDef)
		{
			NSFunctionCall FCall = null;
			if (p_FDef != null)
			{
				FCall = new NSFunctionCall();
				FCall.InitFrom(p_FDef);
			}
			return FCall;
		}



		/// <summary>
		/// Linear search that returns the first call with that ID, or null.
		/// </summary>
		internal NSFunctionCall GetCallFromID(string p_ID)
		{
			NSFunctionCall _call = null;

			foreach (NSFunctionCall _c in m_Functions)
			{
				if (_c.ID == p_ID)
				{
					_call = _c;
					break;
				}
			}
			return _call;
		}

		/// <summary>
		/// Returns the first call with a matching Name; the runtime uses it to find END_PROGRAM
		/// when an output has no connection.
		/// </summary>
		internal NSFunctionCall GetCallFromName(string p_Name)
		{
			NSFunctionCall _call = null;

			foreach (NSFunctionCall _c in m_Functions)
			{
				if (_c.Name == p_Name)
				{
					_call = _c;
					break;
				}
			}
			return _call;
		}


		public NSScript GetMainScript()
		{
			// A sub-script nested at any depth gets the top script.
			if (ParentScript != null)
				return ParentScript.GetMainScript();
			return this;
		}

		/// <summary>
		/// return all variables with init type = param as "function def" so it can be called in another script
		/// </summary>
		/// <returns></returns>
		public NSFunctionDef GetFunctionDef()
		{
			// Exposes the script as a callable function with an "in" input and "out" and "err"
			// outputs, the flows ExecuteSubscript in NSRuntimeContext activates after a sub-script
			// run.
			NSFunctionDef _def = new NSFunctionDef();

			_def.Name = Name;
			_def.RuntimeBindingType = NSFunctionRuntimeBindingType.NoScript;

			_def.Flows.Add(new NSFunctionCodeFlow("in", "Input flow", "in"));
			_def.Flows.Add(new NSFunctionCodeFlow("out", "Output flow", "out"));
			_def.Flows.Add(new NSFunctionCodeFlow("err", "Error flow", "out"));

			foreach (NSVariable _Var in m_Variables.Values)
			{
				if (_Var.InitType == NSVariableInitType.Param)
				{
					// Each Param variable becomes a parameter definition built from its name and
					// InitValue.
					_def.Parameters.Add(new NSFunctionParamDef(_Var.Name, _Var.InitValue, true));
				}
			}

			return _def;
		}


		/// <summary>
		/// Re-reads the definition by the call's name and re-initialises the call from it; a name
		/// with no definition leaves the call unchanged.
		/// </summary>
		public void UpdatePrototypeOfCall(NSFunctionCall p_Call)
		{
			NSFunctionDef FDef = GetFunctionDefinition(p_Call.Name);
			if (FDef != null)
			{
				p_Call.InitFrom(FDef);
			}
		}
	}
}
