/*
 * Reads a function library from XML into categories of function definitions, each with parameter
 * and code-flow definitions, plus file-drop shortcuts that map a file extension to a function and
 * a parameter. A definition's runtime and build-time plug-ins are found on demand by loading an
 * assembly relative to the executing one and creating the type named "NS" plus the function name.
 * The script-side objects (function calls, their on-canvas layout, and variables) read and write
 * themselves as XML attributes and child elements through one shared attribute helper. A call
 * takes its name, parameter set and flows from the definition it is bound to. A form collects
 * values for variables, and the interpreter starts a runtime context at the script's entry point,
 * then steps from call ID to call ID until a step fails or no next ID is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace NoScriptAPI
{
    #region main library class

    /// <summary>
    /// Root of a loaded function library: LoadFromFile fills it, and GetFunctionDefinition and
    /// GetShortcutsFromPath query it.
    /// </summary>
    public class NSLibrary
    {
        public String Name = "";

        public String Title = "";

        /// <summary>
        /// Runtime library path given to each function whose own "runtime" attribute is absent or
        /// empty; read from the root element's "runtime" attribute.
        /// </summary>
        public String DefaultRuntime = "";

		/// <summary>
		/// Copied together with DefaultRuntime onto functions that have no runtime library of their
		/// own during LoadFromFile, so it has to be set before loading to reach them.
		/// </summary>
		public NSFunctionRuntimeBindingType DefaultRuntimeBindingType;

        public List<NSFunctionCategory> Categories = new List<NSFunctionCategory>();

        public List<NSFileDropShortcut> FileDropShortcuts = new List<NSFileDropShortcut>();

        /// <summary>
        /// Matches on the lower-cased extension including its dot, so "C:\data\Log.TXT" gives
        /// ".txt"; a stored Extension matches only when written the same way. Returns an empty
        /// list, not null, when nothing matches or the path has no extension.
        /// </summary>
        public List<NSFileDropShortcut> GetShortcutsFromPath(String p_Path)
        {
            List<NSFileDropShortcut> res = new List<NSFileDropShortcut>();
            String lwrExt = Path.GetExtension(p_Path).ToLower();
            foreach (NSFileDropShortcut shc in FileDropShortcuts)
            {
                if (shc.Extension == lwrExt)
                {
                    res.Add(shc);
                }
            }
            return res;
        }

        public Boolean LoadFromFile(String p_Path)
        {
            Boolean res = true;
            try
            {
                // Clearing first makes a reload replace the earlier contents rather than add to
                // them; if an exception is thrown later, the lists keep what was added before it.
                Categories.Clear();
                FileDropShortcuts.Clear();
                XmlDocument libDoc = new XmlDocument();
                libDoc.Load(p_Path);
                NSAPIHelper.AttribToVal(ref this.Title, libDoc.DocumentElement, "title");
                NSAPIHelper.AttribToVal(ref this.DefaultRuntime, libDoc.DocumentElement, "runtime");

                // Only direct children of the root are examined, and non-element nodes such as
                // comments and text are skipped.
                for (XmlNode nd = libDoc.DocumentElement.FirstChild; nd != null; nd = nd.NextSibling)
                {
                    if (nd is XmlElement)
                    {
                        //-- CASE CATEGORY
                        if (nd.Name == "container")
                        {
                            NSFunctionCategory nsCat = new NSFunctionCategory();
                            if (nsCat.FromXmlElement(nd as XmlElement))
                            {
                                foreach (NSFunctionDef def in nsCat.Functions)
                                {
									// The default is applied per function only when its own
									// runtime attribute was missing or empty, and the binding type
									// is overwritten only in that case too.
									if (String.IsNullOrEmpty(def.RuntimeLib))
									{
										def.RuntimeLib = this.DefaultRuntime;
										def.RuntimeBindingType = this.DefaultRuntimeBindingType;
									}
                                }
                                Categories.Add(nsCat);
                            }
                        }
                        else //-- CASE FILEDROP
                        if (nd.Name == "filedrop_shortcuts")
                        {
                            // A shortcut missing any of its three attributes is dropped without
                            // notice.
                            XmlNode shc = nd.FirstChild;
                            while (shc != null)
                            {
                                if (shc is XmlElement)
                                {
                                    NSFileDropShortcut nsShc = new NSFileDropShortcut();
                                    if (nsShc.LoadFromXmlNode(shc as XmlElement))
                                    {
                                        FileDropShortcuts.Add(nsShc);
                                    }
                                }
                                shc = shc.NextSibling;
                            }
                        }
                    }
                }//for(...
            }
            catch (Exception)
            {
                // Any failure, from a missing file to malformed XML, is reported only by this
                // false result; the exception itself is discarded.
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Searches categories in load order and returns the first definition whose Name matches
        /// exactly, case included, or null when none does; breaking out of both loops keeps a later
        /// duplicate from replacing the first match.
        /// </summary>
        public NSFunctionDef GetFunctionDefinition(String p_Name)
        {
            NSFunctionDef res = null;
            foreach (NSFunctionCategory cat in this.Categories)
            {
                foreach (NSFunctionDef def in cat.Functions)
                {
                    if (def.Name == p_Name)
                    {
                        res = def;
                        break;
                    }
                }
                if (res != null)
                {
                    break;
                }
            }
            return res;
        }//public NSFunctionDef GetFunctionDefinition(String p_Name)
    }
    #endregion
    
    #region function cat. file API

    /// <summary>
    /// One declared parameter of a function definition, read from a "param" element.
    /// </summary>
    public class NSFunctionParamDef
    {
        public String Name = "";

        public String EditType = "";

        internal String Value = "";

        /// <summary>
        /// True unless the element's "type" attribute is exactly "out"; any other value, or no
        /// attribute, keeps the parameter an input.
        /// </summary>
        private Boolean m_Input = true;
 
        public NSFunctionParamDef()
        {
        }

        public NSFunctionParamDef(String p_Name, String p_Value, Boolean p_Input)
        {
            this.Name = p_Name;
            this.Value = p_Value;
            this.m_Input = p_Input;
        }

        public Boolean FromXmlElement(XmlElement p_Node)
        {
            NSAPIHelper.AttribToVal(ref this.Name, p_Node, "name");
            NSAPIHelper.AttribToVal(ref this.EditType, p_Node, "edittype");
            if (p_Node.HasAttribute("type"))
            {
                if (p_Node.GetAttribute("type") == "out")
                {
                    this.m_Input = false;
                }
            }
            return true;
        }

        public Boolean IsInputParam()
        {
            return m_Input;
        }
    }

    public class NSFunctionCategory
    {
        public String Title = "";

        public List<NSFunctionDef> Functions = new List<NSFunctionDef>();

        /// <summary>
        /// Replaces Functions with one definition per child element named "function", ignoring
        /// other children. It returns true in every case, so LoadFromFile always keeps the
        /// category.
        /// </summary>
        public Boolean FromXmlElement(XmlElement p_Node)
        {
            Boolean res = true;
            Functions.Clear();
            NSAPIHelper.AttribToVal(ref this.Title, p_Node, "title");
            for (XmlNode nd = p_Node.FirstChild; nd != null; nd = nd.NextSibling)
            {
                if (nd.Name == "function")
                {
                    NSFunctionDef def = new NSFunctionDef();
                    if (def.FromXmlElement(nd as XmlElement))
                    {
                        Functions.Add(def);
                    }
                }
            }
            return res;
        }
    }

    internal class NSAPIHelper
    {
        /// <summary>
        /// Returns false and writes nothing only when the node is null; an existing attribute of
        /// the same name is overwritten.
        /// </summary>
        internal static Boolean ValToAttrib(String p_Val, XmlElement p_Node, String p_AttName)
        {
            Boolean res = (p_Node != null);
            if (res)
            {
                p_Node.SetAttribute(p_AttName, p_Val);
            }
            return res;
        }

        /// <summary>
        /// Leaves p_Val untouched when the node is null or the attribute is absent, which lets
        /// callers keep a field's initial value as its default; an attribute that is present but
        /// empty does replace it with "".
        /// </summary>
        internal static Boolean AttribToVal(ref String p_Val, XmlElement p_Node, String p_AttName)
        {
            Boolean res = (p_Node != null);
            if (res) res = p_Node.HasAttribute(p_AttName);
            if (res)
            {
                p_Val = p_Node.GetAttribute(p_AttName);
            }
            return res;
        }

        /// <summary>
        /// Returns true only when the attribute exists and parses as Int32. Int32.TryParse sets its
        /// output to 0 on failure, so "12" yields 12, while "abc" yields false with p_Val reset to
        /// 0; a missing attribute returns false and leaves p_Val unchanged.
        /// </summary>
        internal static Boolean AttribToVal(ref int p_Val, XmlElement p_Node, String p_AttName)
        {
            String valStr = "";
            Boolean res = AttribToVal(ref valStr, p_Node, p_AttName);
            if (res) res = Int32.TryParse(valStr, out p_Val);
            return res;
        }
    }

    /// <summary>
    /// A function's declaration: its identity, plug-in library paths, parameters and code flows,
    /// plus the plug-in objects created on demand.
    /// </summary>
    public class NSFunctionDef
    {
        public NSFunctionRuntimeBindingType RuntimeBindingType;
		
        public String Category = "";

        public String Name = "";

        public String Title = "";

        public String RuntimeLib = "";

        public String BuildtimeLib = "";
        
        public List<NSFunctionParamDef> Parameters = new List<NSFunctionParamDef>();

        public List<NSFunctionCodeFlow> Flows = new List<NSFunctionCodeFlow>();

        /// <summary>
        /// Cached plug-in objects, filled by LoadBuildtime and LoadRuntime the first time the
        /// matching property is read.
        /// </summary>
        private NSIBuildtimeFunction m_BuildTimeCB;

        private NSIRuntimeFunction m_RunTimeCB;

        /// <summary>
        /// Loads on first access; if loading yields null, the next access tries again, so each read
        /// may repeat the assembly search until one succeeds.
        /// </summary>
        public NSIRuntimeFunction Runtime
        {
            get
            {
                if (m_RunTimeCB == null)
                {
                    LoadRuntime();
                }
                return m_RunTimeCB;
            }
        }

        public NSIBuildtimeFunction Buildtime
        {
            get
            {
                if (m_BuildTimeCB == null)
                {
                    LoadBuildtime();
                }
                return m_BuildTimeCB;
            }
        }

        public Boolean FromXmlElement(XmlElement p_Node)
        {
            Boolean res = true;
            NSAPIHelper.AttribToVal(ref this.Name, p_Node, "name");
            NSAPIHelper.AttribToVal(ref this.Title, p_Node, "title");
            NSAPIHelper.AttribToVal(ref this.RuntimeLib, p_Node, "runtime");
            NSAPIHelper.AttribToVal(ref this.BuildtimeLib, p_Node, "buildtime");
            // A function without a title shows its name instead.
            if (this.Title == "")
            {
                this.Title = this.Name;
            }
            //-- PARAMETERS
            XmlNode nd = p_Node.SelectSingleNode("parameters");
            // Parameters are the children of the first "parameters" child element, and flows the
            // children of the first "flow" child; elements with other names are skipped.
            if(nd != null) nd = nd.FirstChild;
            while (nd != null)
            {
                if (nd.Name == "param")
                {
                    NSFunctionParamDef paramDef = new NSFunctionParamDef();
                    if (paramDef.FromXmlElement(nd as XmlElement))
                    {
                        Parameters.Add(paramDef);
                    }
                }
                nd = nd.NextSibling;
            }
            //-- FLOWS
            nd = p_Node.SelectSingleNode("flow");
            if (nd != null) nd = nd.FirstChild;
            while (nd != null)
            {
                if ((nd.Name == "input") || (nd.Name == "output"))
                {
                    NSFunctionCodeFlow flowDef = new NSFunctionCodeFlow();
                    if (flowDef.FromXmlElement(nd as XmlElement))
                    {
                        Flows.Add(flowDef);
                    }
                }
                nd = nd.NextSibling;
            }
            return res;
        }

        /// <summary>
        /// Resolves p_Path against the folder of the executing assembly, taken from its CodeBase
        /// URI, so "plugins\x.dll" is looked up beside this assembly, while Path.Combine keeps an
        /// absolute path as it is. Returns null when the file is absent, no type matches, or
        /// loading, type enumeration or construction throws.
        /// </summary>
        private T LoadLib<T>(String p_Path) where T : class
        {
            T res = default(T);
            try
            {
                String abs_path = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), p_Path);
                if (File.Exists(abs_path))
                {
                    Assembly assem = Assembly.LoadFrom(abs_path);
                    // The plug-in class is found by name: function "Wait" needs a class "NSWait"
                    // that implements T. The first match is used.
                    List<Type> types = 
                        (from t in assem.GetTypes()
                         where typeof(T).IsAssignableFrom(t) && (typeof(T) != t)
                         where t.Name == ("NS" + this.Name)
                         select t).ToList();
                    if (types.Count > 0)
                    {
                        res = Activator.CreateInstance(types[0]) as T;
                    }
                }
            }
            catch (Exception)
            {
                res = default(T);
            }
            return res;
        }

        /// <summary>
        /// Only libraries bound as DotNet are loaded here; for any other binding type, or an empty
        /// path, the field is left as it was, and the result reports whether a runtime object
        /// exists.
        /// </summary>
        internal Boolean LoadRuntime()
        {
			if(!String.IsNullOrEmpty(this.RuntimeLib) && this.RuntimeBindingType==NSFunctionRuntimeBindingType.DotNet)
			{
				m_RunTimeCB = this.LoadLib<NSIRuntimeFunction>(this.RuntimeLib);
			}
            return (m_RunTimeCB != null);
        }

        /// <summary>
        /// Build-time plug-ins have no binding-type check; a non-empty path is enough to try
        /// loading.
        /// </summary>
        internal Boolean LoadBuildtime()
        {
            if (this.BuildtimeLib != "")
            {
                m_BuildTimeCB = this.LoadLib<NSIBuildtimeFunction>(this.BuildtimeLib);
            }
            return (m_BuildTimeCB != null);
        }
    }

    public class NSFileDropShortcut
    {
        public String Extension = "";

        public String Function = "";

        public String Param = "";

        /// <summary>
        /// All three attributes are required: reading stops at the first missing one and returns
        /// false, though attributes read before it have already been stored.
        /// </summary>
        public Boolean LoadFromXmlNode(XmlElement p_Node)
        {
            Boolean res = true;
            if(res) res = NSAPIHelper.AttribToVal(ref Extension, p_Node, "extension");
            if (res) res = NSAPIHelper.AttribToVal(ref Function, p_Node, "function");
            if (res) res = NSAPIHelper.AttribToVal(ref Param, p_Node, "param");
            return res;
        }
    }

    /// <summary>
    /// A named input or output connection point of a function, read from an "input" or "output"
    /// element.
    /// </summary>
    [Serializable]
    public class NSFunctionCodeFlow
    {
        public String Name = "";

        public String Label = "";

        public String Orientation = "";

        private Boolean m_Input = true;

        public NSFunctionCodeFlow()
        {
        }

        public NSFunctionCodeFlow(String p_Name, String p_Label, String p_Orientation)
        {
            this.Name = p_Name;
            this.Label = p_Label;
            this.Orientation = p_Orientation;
            // Any orientation other than "out", including an empty one, makes the flow an input.
            this.m_Input = p_Orientation != "out";
        }
        
        public Boolean FromXmlElement(XmlElement p_Node)
        {
            NSAPIHelper.AttribToVal(ref this.Name, p_Node, "name");
            NSAPIHelper.AttribToVal(ref this.Label, p_Node, "label");
            NSAPIHelper.AttribToVal(ref this.Orientation, p_Node, "orientation");

            // Direction comes from the element name, not from the orientation attribute: only an
            // "input" element is an input, so "output" and any other name give an output.
            if (p_Node.Name == "input")
            {
                m_Input = true;
            }
            else
            {
                m_Input = false;
            }
            
            // Defaults fill in order: an unnamed input becomes "in" and an unnamed output "out",
            // and the label then falls back to that name.
            if (this.Name == "")
            {
                this.Name = m_Input ? "in" : "out";
            }
            
            if (this.Label == "")
            {
                this.Label = this.Name;
            }
            return true;
        }

        public Boolean IsInput()
        {
            return m_Input;
        }
    }

    #endregion

    #region Script API

    /// <summary>
    /// One placed call in a script. InitFrom binds it to its NSFunctionDef, which supplies the
    /// name, parameters and flows, and the call stores its parameter values keyed by name.
    /// </summary>
    public class NSFunctionCall
    {
        public String Name = "";
        
        /// <summary>
        /// Each new instance gets a fresh GUID; FromXmlNode replaces it with the stored "id" when
        /// present, so IDs survive a save and load.
        /// </summary>
        public String ID = Guid.NewGuid().ToString();

        public NSUIInfo UIInfos = new NSUIInfo();

        public int WaitTimeBefore;
        
        public int WaitTimeAfter;

        /// <summary>
        /// Keyed by parameter name, so a call holds at most one parameter per name.
        /// </summary>
        private Dictionary<String, NSFunctionParam> m_Params = new Dictionary<String, NSFunctionParam>();

        internal NSIRuntimeFunction m_Runtime;

        internal NSIBuildtimeFunction m_Buildtime;

        /// <summary>
        /// Definition bound through InitFrom; null until then.
        /// </summary>
        private NSFunctionDef m_Prototype;

        /// <summary>
        /// Builds a new list from the dictionary on each read, so adding to or removing from it
        /// does not change the call.
        /// </summary>
        public List<NSFunctionParam> Parameters
        {
            get
            {
                return m_Params.Values.ToList();
            }
        }

        /// <summary>
        /// Returns the prototype's own list, not a copy, or null while the call is unbound.
        /// </summary>
        public List<NSFunctionCodeFlow> Flows
        {
            get
            {
                if (m_Prototype != null)
                {
                    return m_Prototype.Flows;
                }
                return null;
            }
        }

        /// <summary>
        /// The copy keeps the name, prototype, runtime object and wait times. It gets its own
        /// cloned parameters and a new ID from its field initializer, and it is placed 5 units
        /// right and down of the original, so (100, 40) becomes (105, 45); its Width and Height
        /// stay 0.
        /// </summary>
        public NSFunctionCall Clone()
        {
            NSFunctionCall res = new NSFunctionCall();
            res.Name = this.Name;
            res.UIInfos.X = this.UIInfos.X + 5;
            res.UIInfos.Y = this.UIInfos.Y + 5;
            res.m_Runtime = this.m_Runtime;
            res.m_Prototype = this.m_Prototype;
            res.WaitTimeAfter = this.WaitTimeAfter;
            res.WaitTimeBefore = this.WaitTimeBefore;
            foreach (NSFunctionParam param in m_Params.Values)
            {
                res.m_Params.Add(param.Name, param.Clone());
            }
            return res;
        }

        /// <summary>
        /// Merges the definition into the current parameters: a parameter with a matching name is
        /// re-initialized in place through its own InitFrom, a missing one is created from the
        /// definition, and parameters the definition lacks remain. A null prototype unbinds the
        /// call and changes nothing else.
        /// </summary>
        internal void InitFrom(NSFunctionDef p_Proto)
        {
            m_Prototype = p_Proto;
            if (m_Prototype != null)
            {
                this.Name = m_Prototype.Name;
                foreach (NSFunctionParamDef def in p_Proto.Parameters)
                {
                    if (m_Params.ContainsKey(def.Name))
                    {
                        m_Params[def.Name].InitFrom(def);
                    }
                    else 
                    {
                        NSFunctionParam newParam = new NSFunctionParam(def);
                        m_Params.Add(newParam.Name, newParam);
                    }
                }
            }
        }//internal void InitFrom(NSFunctionDef p_Proto)

        /// <summary>
        /// Attributes are read before the definition is looked up, so they are set even when an
        /// unknown function name makes this return false; in that case the parameters are left as
        /// they were. SelectSingleNode finds the first "param" under "params", and the loop then
        /// walks its siblings.
        /// </summary>
        internal Boolean FromXmlNode(XmlElement p_Node, NSScript p_Owner)
        {
            Boolean res = true;
            NSAPIHelper.AttribToVal(ref this.Name, p_Node, "name");
            NSAPIHelper.AttribToVal(ref this.ID, p_Node, "id");
            NSAPIHelper.AttribToVal(ref this.WaitTimeBefore, p_Node, "waittime_before");
            NSAPIHelper.AttribToVal(ref this.WaitTimeAfter, p_Node, "waittime_after");
            this.UIInfos.FromParentXmlNode(p_Node);
            NSFunctionDef def = p_Owner.GetFunctionDefinition(this.Name);
            res = (def != null);
            if (res)
            {
                XmlNode nd = p_Node.SelectSingleNode("params/param");
                m_Params.Clear();
                while (nd != null)
                {
                    if ((nd is XmlElement) && (nd.Name == "param"))
                    {
                        NSFunctionParam param = new NSFunctionParam();
                        if (param.FromXmlNode(nd as XmlElement))
                        {
                            // Dictionary.Add throws on a repeated key, so two stored params with
                            // the same name make this method throw.
                            m_Params.Add(param.Name, param);
                        }
                    }
                    nd = nd.NextSibling;
                }
                // Binding after reading lets saved parameter values be merged with the definition,
                // which adds any parameters the saved call lacked.
                this.InitFrom(def);
            }
            return res;
        }

        /// <summary>
        /// Writes the "ui-infos" child first, then the attributes. Wait times are written only when
        /// positive, and FromXmlNode leaves the field unchanged when the attribute is absent. A
        /// "params" element is added only when there are parameters, and a parameter whose
        /// ToXmlNode returns false is left out.
        /// </summary>
        internal Boolean ToXmlNode(XmlElement p_Node)
        {
            Boolean res = true;
            this.UIInfos.ToParentXmlNode(p_Node);
            NSAPIHelper.ValToAttrib(this.ID, p_Node, "id");
            NSAPIHelper.ValToAttrib(this.Name, p_Node, "name");
            if (WaitTimeBefore > 0) NSAPIHelper.ValToAttrib(WaitTimeBefore.ToString(), p_Node, "waittime_before");
            if (this.WaitTimeAfter > 0) NSAPIHelper.ValToAttrib(WaitTimeAfter.ToString(), p_Node, "waittime_after");
            if (m_Params.Count > 0)
            {
                XmlElement prms = p_Node.OwnerDocument.CreateElement("params");
                foreach (NSFunctionParam param in m_Params.Values)
                {
                    XmlElement fp = p_Node.OwnerDocument.CreateElement("param");
                    if (param.ToXmlNode(fp))
                    {
                        prms.AppendChild(fp);
                    }
                }
                p_Node.AppendChild(prms);
            }
         
            return res;
        }

        public NSFunctionDef GetPrototype()
        {
            return m_Prototype;
        }
        
        /// <summary>
        /// Returns null rather than throwing when no parameter has that name.
        /// </summary>
        public NSFunctionParam GetParamFromName(String p_Name)
        {
            NSFunctionParam res = null;
            if(this.m_Params.ContainsKey(p_Name))
            {
                res = this.m_Params[p_Name];
            }
            return res;
        }
    }

    /// <summary>
    /// Position and size of a call's block, stored as a "ui-infos" child of the call's element.
    /// </summary>
    [Serializable]
    public class NSUIInfo
    {
        public int X;

        public int Y;

        public int Width;

        public int Height;

        /// <summary>
        /// Returns false and leaves all four fields unchanged when there is no "ui-infos" child.
        /// Otherwise a missing or non-numeric attribute makes Int32.TryParse set that field to 0,
        /// so x="12" with no width gives X 12 and Width 0.
        /// </summary>
        internal Boolean FromParentXmlNode(XmlElement p_Node)
        {
            Boolean res = true;
            XmlElement ui_node = p_Node.SelectSingleNode("ui-infos") as XmlElement;
            if (ui_node != null)
            {
                String strVal = "";
                NSAPIHelper.AttribToVal(ref strVal, ui_node, "x");
                Int32.TryParse(strVal, out X);
                // Resetting to empty is needed because AttribToVal leaves the string unchanged
                // when an attribute is missing, which would otherwise copy the previous coordinate
                // into this one.
                strVal = "";
                NSAPIHelper.AttribToVal(ref strVal, ui_node, "y");
                Int32.TryParse(strVal, out Y);
                strVal = "";
                NSAPIHelper.AttribToVal(ref strVal, ui_node, "width");
                Int32.TryParse(strVal, out Width);
                strVal = "";
                NSAPIHelper.AttribToVal(ref strVal, ui_node, "height");
                Int32.TryParse(strVal, out Height);
            }
            else
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// X and Y are always written; Width and Height only when non-zero, and FromParentXmlNode
        /// reads them back as 0. Each call appends a new child element.
        /// </summary>
        internal Boolean ToParentXmlNode(XmlElement p_Node)
        {
            Boolean res = true;
            XmlElement ui_node = p_Node.OwnerDocument.CreateElement("ui-infos");
            NSAPIHelper.ValToAttrib(this.X.ToString(), ui_node, "x");
            NSAPIHelper.ValToAttrib(this.Y.ToString(), ui_node, "y");
            if (this.Width != 0) NSAPIHelper.ValToAttrib(this.Width.ToString(), ui_node, "width");
            if (this.Height != 0) NSAPIHelper.ValToAttrib(this.Height.ToString(), ui_node, "height");
            p_Node.AppendChild(ui_node);
            return res;
        }
    }
} // Namespace NoScriptAPI

namespace NoScriptAPI.Dialogs
{
    /// <summary>
    /// Asks the user for a value for each variable, showing one row per variable with a read-only
    /// name column and an editable value column.
    /// </summary>
    public class DlgVarPrompt : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled by OnOK with variable name mapped to entered value; a value cell the user never
        /// edited gives null.
        /// </summary>
        internal Dictionary<string, string> Values = new Dictionary<string, string>();

        private System.Collections.Generic.List<NSVariable> m_VarList;

        public DlgVarPrompt()
        {
            InitializeComponent();
        }

        public DlgVarPrompt(System.Collections.Generic.List<NSVariable> p_Vars)
        {
            m_VarList = p_Vars;
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds Values from every grid row. The grid lets users neither add nor delete rows, so
        /// the rows match the variables shown at load. Two variables with the same name make
        /// Dictionary.Add throw.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            Values.Clear();
            foreach (DataGridViewRow row in this.m_Grid.Rows)
            {
                Values.Add((String)row.Cells["VarName"].Value, (String)row.Cells["VarValue"].Value);
            }
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs when the form loads, so the list passed to the constructor is read then; with the
        /// parameterless constructor the grid stays empty.
        /// </summary>
        private void DlgVarPrompt_Load(object sender, EventArgs e)
        {
            m_Grid.Rows.Clear();
            if (m_VarList != null)
            {
                foreach (NoScriptAPI.NSVariable var in m_VarList)
                {
                    int idx = m_Grid.Rows.Add();
                    m_Grid.Rows[idx].Cells["VarName"].Value = var.Name;
                }
            }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.DataGridView m_Grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn VarName;
        private System.Windows.Forms.DataGridViewTextBoxColumn VarValue;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.m_Grid = new System.Windows.Forms.DataGridView();
            this.VarName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VarValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_Grid)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(300, 200);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.OnOK);
            // 
            // m_Grid
            // 
            this.m_Grid.AllowUserToAddRows = false;
            this.m_Grid.AllowUserToDeleteRows = false;
            this.m_Grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_Grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.VarName,
            this.VarValue});
            this.m_Grid.Location = new System.Drawing.Point(12, 12);
            this.m_Grid.Name = "m_Grid";
            this.m_Grid.Size = new System.Drawing.Size(363, 182);
            this.m_Grid.TabIndex = 1;
            // 
            // VarName
            // 
            this.VarName.HeaderText = "Variable Name";
            this.VarName.Name = "VarName";
            this.VarName.ReadOnly = true;
            // 
            // VarValue
            // 
            this.VarValue.HeaderText = "Variable Value";
            this.VarValue.Name = "VarValue";
            // 
            // DlgVarPrompt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(387, 235);
            this.Controls.Add(this.m_Grid);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DlgVarPrompt";
            this.Text = "Variable Prompt";
            this.Load += new System.EventHandler(this.DlgVarPrompt_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_Grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
} // Namespace NoScriptAPI.Dialogs

namespace NoScriptAPI
{
    /// <summary>
    /// A script variable with an optional initial value and initialization type, stored as
    /// attributes.
    /// </summary>
    public class NSVariable
    {
        public String Name = "";

        public String InitValue = "";
        
        /// <summary>
        /// Has no initializer and is neither read nor written by the XML methods here.
        /// </summary>
        public String Value;

        public NSVariableInitType InitType;

        public Boolean FromXmlNode(XmlElement p_Node)
        {
            Boolean res = true;
            NSAPIHelper.AttribToVal(ref this.Name, p_Node, "name");
            NSAPIHelper.AttribToVal(ref this.InitValue, p_Node, "init_value");
            String vit = "";
            // Parsing ignores case. For a non-empty but unknown name, Enum.TryParse sets InitType
            // to the enum's default value, while a missing or empty attribute gives Undef.
            NSAPIHelper.AttribToVal(ref vit, p_Node, "init_type");
            if (vit != "")
            {
                System.Enum.TryParse(vit, true, out this.InitType);
            }
            else
            {
                this.InitType = NSVariableInitType.Undef;
            }
            return res;
        }

        /// <summary>
        /// Omits an empty InitValue and an Undef InitType, which FromXmlNode on a fresh instance
        /// reads back as "" and Undef.
        /// </summary>
        public bool ToXmlNode(XmlElement p_Node)
        {
            Boolean res = true;
            NSAPIHelper.ValToAttrib(this.Name, p_Node, "name");
            if (this.InitValue != "")
            {
                NSAPIHelper.ValToAttrib(this.InitValue, p_Node, "init_value");
            }
            if (this.InitType != NSVariableInitType.Undef)
            {
                NSAPIHelper.ValToAttrib(this.InitType.ToString(), p_Node, "init_type");
            }
            return res;
        }
    }

    #endregion
    
    #region Script interpretor

    /// <summary>
    /// Runs a script one call at a time. StartScript has to come first: it creates a fresh runtime
    /// context, so nothing carries over from an earlier run, and it sets the first call to the
    /// script's entry point.
    /// </summary>
    public class NSInterpretor
    {
        private NSRuntimeContext m_Context;
        private NSScript m_Script;
        /// <summary>
        /// ID of the call RunStep executes next; empty means nothing is left to run.
        /// </summary>
        private String m_NextCallID = "";
        public Dictionary<String, String> Parameters
        {
            get
            {
                return m_Context.Parameters;
            }
        }

        public NSJournal Journal
        {
            get
            {
                return m_Context.Journal;
            }
        }

        /// <summary>
        /// False before any script has been started.
        /// </summary>
        public Boolean IsErrorFlagRaised
        {
            get
            {
                return (m_Context != null) && (m_Context.ErrorFlag);
            }
        }

        /// <summary>
        /// Runs steps until one returns false; this overload returns 0, while the path overload
        /// returns 1 when the file cannot be loaded.
        /// </summary>
        public int RunScript(NSScript p_Script)
        {
            int res = 0;
            Boolean loop = StartScript(p_Script);
            while (loop)
            {
                loop = RunStep();
            }
            return res;
        }
        
        public int RunScript(String p_Path)
        {
            int res = 0;
            NSScript script = new NSScript();
            if( script.LoadFromFile(p_Path) )
            {
                res = this.RunScript(script);
            }
            else
            {
                res = 1;
            }
            return res;
        }

        public Boolean StartScript(NSScript p_Script)
        {
            Boolean res = true;
            this.m_Context = new NSRuntimeContext();
            this.m_Script = p_Script;
            this.m_Context.Init(p_Script);
            this.m_NextCallID = p_Script.EntryPoint;
            return res;
        }

        /// <summary>
        /// Returns false without doing anything when no script was started or no call is pending.
        /// Otherwise it runs the pending call and then asks the context for the following ID; the
        /// result is the call's result, and an empty next ID makes the following RunStep return
        /// false.
        /// </summary>
        public Boolean RunStep()
        {
            Boolean res = ( (m_Context != null) && (m_NextCallID != "") );
            if (res)
            {
                res = m_Context.CallFunction(m_NextCallID);
                m_NextCallID = m_Context.GetNextCallID();
            }
            return res;
        }
    }

    #endregion
}
