/*
 * Turns NoScriptAPI script objects into GraphLib nodes for the editor canvas and keeps each node
 * linked to its object through Tag. Action nodes get one pin per flow and a subtitle that sums up
 * their input parameter values. Comment nodes get their text and size. Copying a node rebuilds it
 * from a copy of its tagged object. CreateScript starts a new script with a default reference and
 * begin and end calls already placed on the canvas.
 */
using System.Windows.Forms;
using GraphLib;
using NoScriptAPI;
using NoScriptEd.Controls;

namespace NoScriptEd.Controls
{
    class NSUIHelper
    {
        /// <summary>
        /// Node position comes from the action's stored UI coordinates. The Tag link is what lets
        /// UpdateGraphNodeUIFromAction and CreateGraphNodeFromGraphNode find the action again.
        /// </summary>
        internal static GraphNode CreateGraphNodeFromAction(NSFunctionCall p_Action)
        {
            GraphNode lNode = new GraphNode(p_Action.Name, "");
            lNode.Left = p_Action.UIInfos.X;
            lNode.Top = p_Action.UIInfos.Y;
            lNode.Tag = p_Action;

            GraphPinOrientation lPinOrientation;
            GraphPin lPin;

            foreach (NSFunctionCodeFlow lFlow in p_Action.Flows)
            {
                // An explicit "left" or "right" orientation wins. Otherwise input flows go on top
                // and every other flow goes on the bottom.
                lPinOrientation =  GraphPinOrientation.Bottom;
                if (lFlow.Orientation == "left")
                {
                    lPinOrientation = GraphPinOrientation.Left;
                }
                else if (lFlow.Orientation == "right")
                {
                    lPinOrientation = GraphPinOrientation.Right;
                }
                else if (lFlow.IsInput())
                {
                    lPinOrientation = GraphPinOrientation.Top;
                }

                lPin = new GraphPin(lFlow.Name, lPinOrientation);
                // The pin ID is the flow name, so two flows with the same name on one action get
                // the same ID.
                lPin.ID = lFlow.Name;
                lPin.Tag = lFlow;

                lNode.AddPin(lPin);
            }

            UpdateGraphNodeUIFromAction(lNode);

            return lNode;
        }

        /// <summary>
        /// Rebuilds the subtitle as a comma-separated list of the input values that can be shown. A
        /// node whose Tag is not an action keeps its current subtitle.
        /// </summary>
        internal static void UpdateGraphNodeUIFromAction(GraphNode p_Node)
        {
            NSFunctionCall lAction = p_Node.Tag as NSFunctionCall;
            if (lAction != null)
            {
                string lSub = "";
                string lValue;
                foreach (NSFunctionParam lParam in lAction.Parameters)
                {
                    lValue = "";
                    // A parameter is shown only if it is an input, has a non-empty init value, and
                    // that value is Const or Undef. All other parameters add nothing.
                    if (lParam.IsInputParam() && lParam.InitValue != "")
                    {
                        if (lParam.InitType == NSVariableInitType.Const ||
                            lParam.InitType == NSVariableInitType.Undef)
                        {
                            switch (lParam.EditType)
                            {
                                // Password values are never shown: lValue stays empty, so the
                                // parameter is skipped below.
                                case "Password":
                                    break;
                                case "Path":
                                    // Only the file name is shown, e.g. C:\data\in.csv is shown as
                                    // in.csv.
                                    lValue = System.IO.Path.GetFileName(lParam.InitValue);
                                    break;
                                default:
                                    lValue = lParam.InitValue;
                                    break;
                            }
                        }
                    }

                    if (lValue != "")
                    {
                        // A separator goes only between shown values. For example, params A="1", a
                        // password B and C="x" give "1, x".
                        if (lSub != "")
                        {
                            lSub += ", ";
                        }
                        lSub += lValue;
                    }
                }

                p_Node.Subtitle = lSub;

            }

        }

        /// <summary>
        /// Returns null when the original node is tagged with neither an action nor a comment.
        /// The copy stands 5 pixels from where the original stands.
        /// </summary>
        internal static GraphNode CreateGraphNodeFromGraphNode(GraphNode p_Org)
        {
            GraphNode lNewNode = null;
            NSFunctionCall lAction = p_Org.Tag as NSFunctionCall;
            NSComment lComment = p_Org.Tag as NSComment;
            if (lAction != null)
            {
                // The new node is built from the clone, not from lAction. Its position from the
                // clone's UIInfos is then replaced below by an offset from the original node.
                NSFunctionCall lNewAction = lAction.Clone();
                lNewNode = CreateGraphNodeFromAction(lNewAction);
            }
            else if (lComment != null)
            {
                // Only the text and size go into the new comment. The colours are copied from the
                // original node's graphic properties, and the position comes from the original
                // node below.
                NSComment lNewComment = new NSComment();
                lNewComment.Comment = lComment.Comment;
                lNewComment.UIInfos.Width = lComment.UIInfos.Width;
                lNewComment.UIInfos.Height = lComment.UIInfos.Height;
                lNewNode = CreateGraphNodeFromComment(lNewComment);
                lNewNode.GraphicProperties.BackColor = p_Org.GraphicProperties.BackColor;
                lNewNode.GraphicProperties.ForeColor = p_Org.GraphicProperties.ForeColor;
            }

            if (lNewNode != null)
            {
                // This moves the node, not the tagged UIInfos. An original at (100, 40) gives a
                // copy at (105, 45).
                lNewNode.Left = p_Org.Left + 5;
                lNewNode.Top = p_Org.Top + 5;
            }

            return lNewNode;
        }

        /// <summary>
        /// Comment nodes always have the title "Comment" with the text as subtitle. Unlike action
        /// nodes, they also take width and height from UIInfos.
        /// </summary>
        internal static GraphNode CreateGraphNodeFromComment(NSComment p_Com)
        {
            GraphNode lNode = new GraphNode("Comment", p_Com.Comment);
            lNode.Left = p_Com.UIInfos.X;
            lNode.Top = p_Com.UIInfos.Y;
            lNode.Width = p_Com.UIInfos.Width;
            lNode.Height = p_Com.UIInfos.Height;

            lNode.Tag = p_Com;

            return lNode;
        }

        /// <summary>
        /// Registers the "default" reference to the startup folder first, then asks for
        /// BEGIN_PROGRAM and END_PROGRAM. Each call is added only when CreateFunctionCall returns
        /// non-null.
        /// </summary>
        internal static NSScript CreateScript(NSScript p_ParentScript)
        {
            NSScript lScript = new NSScript(p_ParentScript);
            lScript.AddReference("default", Application.StartupPath);

            NSFunctionCall lBegin = lScript.CreateFunctionCall("BEGIN_PROGRAM");
            if (lBegin != null)
            {
                // Both calls use X = 300, with begin at Y = 20 and end at Y = 600, so they stand
                // in one column.
                lBegin.UIInfos.Y = 20;
                lBegin.UIInfos.X = 300;
                lScript.Functions.Add(lBegin);
            }

            NSFunctionCall lEnd = lScript.CreateFunctionCall("END_PROGRAM");
            if (lEnd != null)
            {
                lEnd.UIInfos.Y = 600;
                lEnd.UIInfos.X = 300;
                lScript.Functions.Add(lEnd);
            }

            return lScript;
        }

    }
}
