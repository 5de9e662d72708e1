/*
 * Edits one script document as a node graph. ToUI rebuilds the canvas from the document's calls,
 * connections and comments, and FromUI writes calls, positions, output-flow links and comments
 * back into a document. Each box keeps its model object in Tag, either an NSFunctionCall or an
 * NSComment, and the handlers branch on that Tag. TargetDoc is set by ToUI, and most methods
 * dereference it without a check. Creating a subscript first pushes the canvas into the document,
 * rewires the document, then redraws the canvas from it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NoScriptAPI;

using GraphLib;
using NoScriptEd.Base;
using NoScriptEd.Dialogs;
using System.Drawing;
using NoScriptEd.Plugins;


namespace NoScriptEd.Controls {
    public partial class ScriptPane : UserControl {
        /// <summary>
        /// Set only by ToUI(NSScriptDocument). Most handlers use it directly and need a document
        /// loaded first.
        /// </summary>
        internal NSScriptDocument   TargetDoc       = null;
        public ScriptPane() {
            InitializeComponent();
        }

        /// <summary>
        /// The call is built by the document's script and shown as a new box. It is not added to
        /// Script.Functions here, because FromUI gathers calls from the canvas boxes.
        /// </summary>
        internal GraphNode InstanciateAction(NSFunctionDef p_Action) {
            NSFunctionCall  s_Call  = TargetDoc.Script.CreateFunctionCall(p_Action);
            GraphNode       s_Node  = NSUIHelper.CreateGraphNodeFromAction(s_Call);
            m_GraphControl.AddNode(s_Node);

            return s_Node;
        }

        /// <summary>
        /// Selected boxes are removed first, then the selected connections.
        /// </summary>
        internal void RemoveSelectedItems() {
            foreach (GraphNode s_Node in m_GraphControl.SelectedNodes) {
                m_GraphControl.RemoveNode(s_Node);
            }
            foreach (PinConnection s_Connection in m_GraphControl.SelectedConnections) {
                m_GraphControl.RemoveConnection(s_Connection);
            }
        }

        /// <summary>
        /// Only a non-empty selection is stored under "NodeList", so copying with nothing selected
        /// leaves the earlier clipboard content in place. The list holds the box objects
        /// themselves.
        /// </summary>
        internal void CopySelectedItems() {
            List<GraphNode>     s_Clip  = new List<GraphNode>();
            s_Clip.AddRange(m_GraphControl.SelectedNodes);
            if (s_Clip.Count > 0) {
                NSEClipboardManager.Instance.SetData("NodeList", s_Clip);
            }
        }

        /// <summary>
        /// Each stored box is turned into a new box by NSUIHelper, and boxes it returns null for
        /// are skipped. Only the pasted boxes end up selected, so a second copy takes just those.
        /// </summary>
        internal void PasteSelectedItems() {
            List<GraphNode>     s_Clip  = NSEClipboardManager.Instance.GetData("NodeList") as List<GraphNode>;
            if (null != s_Clip) {
                GraphNode s_New;
                List<GraphNode>     s_Pasted    = new List<GraphNode>();
                foreach (GraphNode s_Node in s_Clip) {
                    s_New = NSUIHelper.CreateGraphNodeFromGraphNode(s_Node);
                    if (null != s_New) {
                        m_GraphControl.AddNode(s_New);
                        s_Pasted.Add(s_New);
                    }
                }
                m_GraphControl.SelectNodes(s_Pasted);
                m_GraphControl.Refresh();
            }
        }

        /// <summary>
        /// Copy runs before removal so the list is taken while the boxes are still selected on the
        /// canvas.
        /// </summary>
        internal void CutSelectedItems() {
            CopySelectedItems();
            RemoveSelectedItems();
        }

        /// <summary>
        /// Only the first item of the event is used. A call box opens its prototype's own
        /// build-time editor when it has one, and the default parameter dialog otherwise. Either
        /// editor reports whether the call changed, and only then is the box redrawn from the call.
        /// </summary>
        private void OnNodeDoubleClick(object sender, EventArgs e) {
            bool        s_DoDefaultDialog   = true;
            bool        s_Dirty             = false;
            GraphEventArgs  s_Args          = e as GraphEventArgs;
            if (null != s_Args) {
                NSFunctionCall  s_Call  = s_Args.Items[0].Tag as NSFunctionCall;
                if (null != s_Call) {
                    NSFunctionDef s_Proto = s_Call.GetPrototype();
                    // The prototype is read before the main script refreshes the call's prototype,
                    // so the editor choice uses the earlier value.
                    TargetDoc.Script.GetMainScript().UpdatePrototypeOfCall(s_Call);

                    if ((null != s_Proto) && (null != s_Proto.Buildtime)) {
                        s_DoDefaultDialog   = false;
                        s_Dirty             = s_Proto.Buildtime.ShowEditDialog(s_Call);
                    }

                    if (s_DoDefaultDialog) {
                        DefaultFunctionParamEditDlg s_DefaultDlg    = new DefaultFunctionParamEditDlg();
                        s_DefaultDlg.Target = s_Call;
                        s_Dirty             = (DialogResult.OK == s_DefaultDlg.ShowDialog());
                    }

                    if (s_Dirty) {
                        NSUIHelper.UpdateGraphNodeUIFromAction(s_Args.Items[0] as GraphNode);
                        m_GraphControl.Refresh();
                    }
                }
                else if (s_Args.Items[0].Tag is NSComment) {
                    // The box's current position is copied into the comment before the dialog, so
                    // the stored position matches the canvas.
                    NSComment s_Comment = s_Args.Items[0].Tag as NSComment;
                    s_Comment.UIInfos.X = s_Args.Items[0].Left;
                    s_Comment.UIInfos.Y = s_Args.Items[0].Top;
                    CommentEditDlg dlg          = new CommentEditDlg();
                    dlg.RefPane = this;
                    dlg.Comment = s_Comment;
                    if (DialogResult.OK == dlg.ShowDialog()) {
                        // An OK result takes the comment out of both the document and the canvas
                        // and adds it back as a new box. Cancel leaves it as it was.
                        TargetDoc.Script.Comments.Remove(s_Comment);
                        m_GraphControl.RemoveNode(s_Args.Items[0] as GraphNode);
                        TargetDoc.Script.Comments.Add(dlg.Comment);
                        GraphNode s_Node            = NSUIHelper.CreateGraphNodeFromComment(dlg.Comment);
                        m_GraphControl.AddNode(s_Node);
                        // Comment boxes made here get gray fill and green text. CommentsToUI does
                        // not set these colours, so boxes rebuilt by ToUI look as NSUIHelper makes
                        // them.
                        s_Node.GraphicProperties.BackColor = Color.LightGray;
                        s_Node.GraphicProperties.ForeColor = Color.Green;
                        m_GraphControl.Refresh();

                    }
                
                }
            }
        }

        /// <summary>
        /// Adds a new comment box after the dialog returns OK. It only runs for GraphEventArgs,
        /// which is why OnAddComment passes an empty one.
        /// </summary>
        private void OnDoubleClick(object sender, EventArgs e) {
            GraphEventArgs  s_Args          = e as GraphEventArgs;
            if (null != s_Args) {
                CommentEditDlg  dlg          = new CommentEditDlg();
                dlg.RefPane = this;
                if (DialogResult.OK == dlg.ShowDialog()) {
                    TargetDoc.Script.Comments.Add(dlg.Comment);
                    GraphNode s_Node            = NSUIHelper.CreateGraphNodeFromComment(dlg.Comment);
                    m_GraphControl.AddNode(s_Node);
                    s_Node.GraphicProperties.BackColor = Color.LightGray;
                    s_Node.GraphicProperties.ForeColor = Color.Green;
                    m_GraphControl.Refresh();

                }
                
            }
        }

        /// <summary>
        /// Appends to the given document's Functions and Comments without clearing them first. Each
        /// link is recorded once, from the box whose flow is not an input. It becomes a connection
        /// from this call and flow to the call and flow on the pin it is wired to. s_Success is
        /// never set to false, so the result is always true.
        /// </summary>
        internal bool FromUI(NSScriptDocument p_Script) {
            bool    s_Success       = true;

            foreach (GraphLib.GraphNode s_Box in m_GraphControl.Nodes) {
                NSFunctionCall s_Call = s_Box.Tag as NSFunctionCall;
                if (null != s_Call) {
                    s_Call.UIInfos.X = s_Box.Left;
                    s_Call.UIInfos.Y = s_Box.Top;
                    p_Script.Script.Functions.Add(s_Call);
                    foreach (NSFunctionCodeFlow s_Flow in s_Call.Flows) {
                        if (false == s_Flow.IsInput()) {
                            GraphPin s_Pin = s_Box.GetPin(s_Flow.Name);
                            if (null != s_Pin) {
                                GraphPin s_ConnectedPin = s_Pin.GetConnectedPin();
                                if (null != s_ConnectedPin) {
                                    NSFunctionCodeFlow s_ConnectedFlow = s_ConnectedPin.Tag as NSFunctionCodeFlow;
                                    GraphNode s_ConnectedBox    = s_ConnectedPin.ParentNode;
                                    if ((null != s_ConnectedBox) && (null != s_ConnectedFlow)) {
                                        NSFunctionCall s_ConnectedCall  = s_ConnectedBox.Tag as NSFunctionCall;
                                        
                                        NSFunctionCallConnection s_Link = new NSFunctionCallConnection(s_Call, s_Flow.Name, s_ConnectedCall, s_ConnectedFlow.Name);
                                        p_Script.Script.AddConnection(s_Link);
                                    }
                                }
                            }
                        }
                    }
                    // A call box is done; only boxes that are not calls go on to the comment
                    // check.
                    continue;
                }

                NSComment s_Comment  = s_Box.Tag as NSComment;
                if (null != s_Comment) {
                    s_Comment.UIInfos.X = s_Box.Left;
                    s_Comment.UIInfos.Y = s_Box.Top;
                    p_Script.Script.Comments.Add(s_Comment);
                }

                
            }


            return s_Success;
        }

        /// <summary>
        /// Boxes for all calls are added before any wiring, because GetNodeFromTag can only find
        /// boxes already on the canvas. A connection is skipped when either call or either named
        /// pin is missing. Comments come last without their own refresh, and one refresh at the end
        /// covers everything. A null document just leaves an empty canvas.
        /// </summary>
        internal void ToUI(NSScriptDocument p_Script) {
            TargetDoc = p_Script;
            m_GraphControl.Clear();
            if (null != TargetDoc) {
                foreach (NSFunctionCall s_Call in TargetDoc.Script.Functions) {
                    GraphNode s_Node = NSUIHelper.CreateGraphNodeFromAction(s_Call);
                    m_GraphControl.AddNode(s_Node);
                }

                foreach (NSFunctionCallConnection s_Connection in TargetDoc.Script.Connections) {
                    GraphNode s_InNode  = GetNodeFromTag(s_Connection.InboundCall);
                    GraphNode s_OutNode = GetNodeFromTag(s_Connection.OutboundCall);
                    if ((null != s_InNode) && (null != s_OutNode)) {
                        GraphPin s_InPin    = s_InNode.GetPin(s_Connection.InboundFlowName);
                        GraphPin s_OutPin   = s_OutNode.GetPin(s_Connection.OutboundFlowName);
                        if ((null != s_InPin) && (null != s_OutPin)) {
                            m_GraphControl.ConnectPins(s_InPin, s_OutPin);
                        }
                    }
                }


                CommentsToUI(false);
            }
            m_GraphControl.Refresh();
        }

        /// <summary>
        /// Adds a box for each comment in the current document and does nothing when the document
        /// or its script is null.
        /// </summary>
        private void CommentsToUI(bool p_Refresh) {
            if ((null == TargetDoc) || (null == TargetDoc.Script)) {
                return;
            }
            foreach (NSComment s_Comment in TargetDoc.Script.Comments) {
                GraphNode s_Node = NSUIHelper.CreateGraphNodeFromComment(s_Comment);
                m_GraphControl.AddNode(s_Node);
            }

            if (p_Refresh) {
                m_GraphControl.Refresh();
            }
        }

        /// <summary>
        /// Returns false without touching anything when no document is loaded.
        /// </summary>
        internal bool FromUI() {
            return (null != TargetDoc) && FromUI(TargetDoc);
        }

        internal void ToUI() {
            if (null != TargetDoc) {
                ToUI(TargetDoc);
            }
        }

        /// <summary>
        /// Linear search by reference equality on Tag that returns the first matching box, or null.
        /// </summary>
        private GraphNode GetNodeFromTag(object p_Obj) {
            GraphNode   s_Node  = null;
            foreach (GraphNode s_Search in m_GraphControl.Nodes) {
                if (s_Search.Tag == p_Obj) {
                    s_Node  = s_Search;
                    break;
                }
            }

            return s_Node;
        }

        /// <summary>
        /// Accepts either an NSFunctionDef dragged from the actions pane or exactly one dropped
        /// file. For a file, each library referenced by the main script is asked for shortcuts
        /// matching the path. The first shortcut's function is placed, and its named parameter is
        /// set to the path as a constant. If that call or parameter cannot be found, the new box is
        /// taken off again and the next library is tried.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e) {
            NSFunctionDef s_ActionFile  = e.Data.GetData(typeof(NSFunctionDef)) as NSFunctionDef;
            string[] s_Files            = e.Data.GetData(DataFormats.FileDrop) as string[];
            GraphNode s_NewNode         = null;
            if (null != s_ActionFile) {
                s_NewNode   = InstanciateAction(s_ActionFile);
            }
            else if ((null != s_Files) && (1 == s_Files.Length)) {
                // This could either be a script or a data file.
                foreach (NSLibrary s_Lib in TargetDoc.Script.GetMainScript().References) {
                    List<NSFileDropShortcut> s_Shortcuts    = s_Lib.GetShortcutsFromPath(s_Files[0]);
                    if (0 < s_Shortcuts.Count) {
                        // Found something
                        s_ActionFile    = s_Lib.GetFunctionDefinition(s_Shortcuts[0].Function);

                        if (null != s_ActionFile) {
                            s_NewNode   = InstanciateAction(s_ActionFile);
                        }

                        if (null != s_NewNode) {
                            NSFunctionCall s_Call   = s_NewNode.Tag as NSFunctionCall;
                            if (null != s_Call) {
                                NSFunctionParam s_Param = s_Call.GetParamFromName(s_Shortcuts[0].Param);
                                if (null != s_Param) {
                                    s_Param.InitValue   = s_Files[0];
                                    s_Param.InitType    = NSVariableInitType.Const;
                                    NSUIHelper.UpdateGraphNodeUIFromAction(s_NewNode);
                                }
                                else {
                                    m_GraphControl.RemoveNode(s_NewNode);
                                    s_NewNode   = null;
                                }
                            }
                            else {
                                m_GraphControl.RemoveNode(s_NewNode);
                                s_NewNode   = null;
                            }
                        }
                    }
                    // The first library that makes the box wins.
                    if (null != s_NewNode) {
                        break;
                    }
                }
            }

            if (null != s_NewNode) {
                // Drop coordinates are in screen space, so they are converted to the graph's
                // client space and the box is centred on them. For example, a 120x40 box dropped
                // at client (300,200) gets Left 240 and Top 180.
                Point s_Pos = new Point(e.X, e.Y);
                s_Pos       = m_GraphControl.PointToClient(s_Pos);
                s_NewNode.Left  = s_Pos.X - (s_NewNode.Width >> 1);
                s_NewNode.Top   = s_Pos.Y - (s_NewNode.Height >> 1);
                m_GraphControl.Refresh();
            }
        }

        private void OnDragEnter(object sender, DragEventArgs e) {
            e.Effect    = DragDropEffects.Move;
        }

        /// <summary>
        /// Moves the selected calls into a new named subscript, and puts one controller call to it
        /// in their place. Selected comments are not moved.
        /// </summary>
        private void OnCreateSubscriptFromSelection(object sender, EventArgs e) {
            NewSubscriptDlg dlg = new NewSubscriptDlg();
            if (DialogResult.OK == dlg.ShowDialog()) {
                // A name already taken is refused before anything changes.
                if (TargetDoc.Script.Subscripts.ContainsKey(dlg.FunctionName)) {
                    MessageBox.Show("A subscript named " + dlg.FunctionName + " already exists", "NoScriptEd");
                    return;
                }
                // The selection and its wires are read from the document: it takes the canvas first.
                MainFrame.Instance.UpdateDocFromUI();
                NSScript    s_NewSubscript  = new NSScript(TargetDoc.Script);
                s_NewSubscript.Name         = dlg.FunctionName;

                // The controller is added to the parent script before the selection is known, so
                // an empty selection has to take it out again below.
                NSFunctionCall  s_Controller = TargetDoc.Script.CreateFunctionCall(s_NewSubscript.GetFunctionDef());
                TargetDoc.Script.Functions.Add(s_Controller);

                Rectangle s_Rect  = new Rectangle();
                Dictionary<string, NSFunctionCall>  s_CallMap   = new Dictionary<string,NSFunctionCall>();
                // s_CallMap maps each original call's ID to its clone, and the links below are
                // redirected with it. s_Rect is not a real rectangle. X and Y keep the smallest
                // coordinates, starting from zero, and Width and Height keep the largest X and Y
                // seen.
                foreach (GraphNode s_Node in m_GraphControl.SelectedNodes) {
                    NSFunctionCall s_Function   = s_Node.Tag as NSFunctionCall;
                    if (null != s_Function) {
                        NSFunctionCall s_Clone   = s_Function.Clone();
                        s_NewSubscript.Functions.Add(s_Clone);
                        s_CallMap.Add(s_Function.ID, s_Clone);
                        s_Controller.UIInfos.X += s_Function.UIInfos.X;
                        s_Controller.UIInfos.Y += s_Function.UIInfos.Y;

                        if (s_Function.UIInfos.X < s_Rect.X) {
                            s_Rect.X    = s_Function.UIInfos.X;
                        }
                        if (s_Function.UIInfos.X > s_Rect.Width) {
                            s_Rect.Width   = s_Function.UIInfos.X;
                        }
                        if (s_Function.UIInfos.Y < s_Rect.Y) {
                            s_Rect.Y    = s_Function.UIInfos.Y;
                        }
                        if (s_Function.UIInfos.Y > s_Rect.Height) {
                            s_Rect.Height   = s_Function.UIInfos.Y;
                        }
                    }
                }

                // With no calls selected, the controller is removed and the new subscript is
                // dropped without being registered.
                if (0 == s_CallMap.Count) {
                    TargetDoc.Script.Functions.Remove(s_Controller);
                    return;
                }

                // The controller's position is the average of the selected calls added to its
                // start. From a start of (0,0), calls at (100,40) and (300,80) sum to (400,120)
                // and give (200,60).
                s_Controller.UIInfos.X  /= s_CallMap.Count;
                s_Controller.UIInfos.Y  /= s_CallMap.Count;
                
                NSFunctionCall s_Begin  = s_NewSubscript.CreateFunctionCall("BEGIN_PROGRAM");
                s_NewSubscript.Functions.Add(s_Begin);

                NSFunctionCall s_End    = s_NewSubscript.CreateFunctionCall("END_PROGRAM");
                s_NewSubscript.Functions.Add(s_End);

                // BEGIN and END share a column midway between s_Rect.X and s_Rect.Width. With the
                // calls above that is (0+300)/2 = 150. BEGIN sits at Y 10, and END sits 150 below
                // the largest Y, at 80+150 = 230.
                s_End.UIInfos.X         = s_Begin.UIInfos.X = (s_Rect.X + s_Rect.Width) / 2;
                s_Begin.UIInfos.Y       = 10;
                s_End.UIInfos.Y         = s_Rect.Height + 150;

                // A link with both ends selected is copied between the clones. A link whose
                // InboundCall side is selected goes to END's "in" inside the subscript, and in the
                // parent the controller's "out" goes to the outside OutboundCall. A link whose
                // OutboundCall side is selected gets BEGIN's "out" inside, and in the parent the
                // outside InboundCall goes to the controller's "in".
                foreach (NSFunctionCallConnection s_Link in TargetDoc.Script.Connections) {
                    if (s_CallMap.ContainsKey(s_Link.InboundCall.ID)) {
                        if (s_CallMap.ContainsKey(s_Link.OutboundCall.ID)) {
                            // Inner link
                            NSFunctionCallConnection    s_NewLink   = new NSFunctionCallConnection(s_CallMap[s_Link.InboundCall.ID], s_Link.InboundFlowName, s_CallMap[s_Link.OutboundCall.ID], s_Link.OutboundFlowName);
                            s_NewSubscript.AddConnection(s_NewLink);
                        }
                        else {
                            NSFunctionCallConnection    s_NewLink   = new NSFunctionCallConnection(s_CallMap[s_Link.InboundCall.ID], s_Link.InboundFlowName, s_End, "in");
                            s_NewSubscript.AddConnection(s_NewLink);
                            s_NewLink   = new NSFunctionCallConnection(s_Controller, "out", s_Link.OutboundCall, s_Link.OutboundFlowName);
                            TargetDoc.Script.AddConnection(s_NewLink);
                        }
                    }
                    else {
                        if (s_CallMap.ContainsKey(s_Link.OutboundCall.ID)) {
                            NSFunctionCallConnection    s_NewLink   = new NSFunctionCallConnection(s_Begin, "out", s_CallMap[s_Link.OutboundCall.ID], s_Link.OutboundFlowName);
                            s_NewSubscript.AddConnection(s_NewLink);
                            s_NewLink   = new NSFunctionCallConnection(s_Link.InboundCall, s_Link.InboundFlowName, s_Controller, "in");
                            TargetDoc.Script.AddConnection(s_NewLink);
                        }
                    }
                }

                // The originals are removed by ID only after every link has been read, since the
                // loop above needs their IDs.
                foreach (string s_Key in s_CallMap.Keys) {
                    TargetDoc.Script.RemoveFunction(s_Key);
                }

                // Redraws the canvas from the rewritten document. The subscript is registered and
                // the project refreshed after that.
                ToUI();

                TargetDoc.Script.Subscripts.Add(s_NewSubscript.Name, s_NewSubscript);
                MainFrame.Instance.UpdateProject();
            }
        }

        /// <summary>
        /// Needs a reference box and at least two selected boxes. The reference box stays put, and
        /// each other box lines up with its top, left, horizontal centre or vertical middle. For
        /// example, a reference box with Left 100 and Width 80 has centre X 140, so a box 40 wide
        /// gets Left 120 under Center.
        /// </summary>
        internal void AlignSelection(NSBoxAlign p_Align) {
            if ((null != m_GraphControl.SelectedNode) && (2 <= m_GraphControl.SelectedNodes.Count)) {
                Rectangle   s_Rect  = new Rectangle(m_GraphControl.SelectedNode.Left, m_GraphControl.SelectedNode.Top, m_GraphControl.SelectedNode.Width, m_GraphControl.SelectedNode.Height);
                Point       s_Center= new Point(s_Rect.X + (s_Rect.Width >> 1), s_Rect.Y + (s_Rect.Height >> 1));
                foreach (GraphLib.GraphNode s_Node in m_GraphControl.SelectedNodes) {
                    if (s_Node != m_GraphControl.SelectedNode) {
                        switch (p_Align) {
                            case NSBoxAlign.Top:
                                s_Node.Top  = s_Rect.Y;
                                break;
                            case NSBoxAlign.Left:
                                s_Node.Left = s_Rect.X;
                                break;
                            case NSBoxAlign.Center:
                                s_Node.Left = s_Center.X - (s_Node.Width >> 1);
                                break;
                            case NSBoxAlign.Middle:
                                s_Node.Top  = s_Center.Y - (s_Node.Height >> 1);
                                break;
                        }
                    }
                }
                m_GraphControl.Refresh();
            }
        }

        private void OnAddComment(object sender, EventArgs e) {
            OnDoubleClick(sender, new GraphEventArgs());
        }

        private void OnRemoveSelection(object sender, EventArgs e) {
            RemoveSelectedItems();
            m_GraphControl.Refresh();
        }

        /// <summary>
        /// Works only with exactly one selected box whose call's prototype has the NoScript binding
        /// type. The subscript is looked up by the call's Name and opened as a document when it
        /// exists.
        /// </summary>
        private void OnEditSubscript(object sender, EventArgs e) {
            if (1 != m_GraphControl.SelectedNodes.Count) {
                return;
            }
            NSFunctionCall s_Function   = m_GraphControl.SelectedNode.Tag as NSFunctionCall;
            if ((null != s_Function) && (NSFunctionRuntimeBindingType.NoScript == s_Function.GetPrototype()?.RuntimeBindingType)) {
                if (TargetDoc.Script.Subscripts.ContainsKey(s_Function.Name)) {
                    NSScript    s_Script    = TargetDoc.Script.Subscripts[s_Function.Name];
                    MainFrame.Instance.OpenDoc(s_Script);
                }
            }
        }

        /// <summary>
        /// Wired to both the graph and the pane. The tooltip shows the caption of the pin under the
        /// cursor, and an empty string when there is none.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e) {
            GraphPin    s_Pin   = m_GraphControl.GetElementAt(e.Location);
            if (null != s_Pin) {
                m_TooltipCtl.UpdateTooltip(s_Pin.Caption);
            }
            else {
                m_TooltipCtl.UpdateTooltip("");
            }
        }
    }
}
