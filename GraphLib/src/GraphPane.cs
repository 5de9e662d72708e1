/*
 * Editing surface for a node graph. The mouse handlers drive a small state machine: a left press
 * picks pin-to-pin connecting, dragging the selection or a rubber-band rectangle. Mouse moves
 * update that mode, and release commits it and returns to Idle. m_SelectedObjects and each
 * element's Selected flag are kept in step by every selection path. The pane resizes itself to fit
 * its nodes but never shrinks below its parent. Clicks and double clicks are forwarded as events
 * to the nearest enclosing GraphControl. OnPaint layers shading, lines, nodes and the rubber band.
 */
using GraphLib.Controls;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GraphLib
{
    internal partial class GraphPane : UserControl
    {
        /// <summary>
        /// Walks up the parent chain from the immediate parent and returns the first GraphControl
        /// found, or null when no ancestor is one.
        /// </summary>
        private GraphControl ParentGraphControl
        {
            get
            {
                GraphControl G = null;

                for (Control C = Parent;C != null;C = C.Parent)
                {
                    if ((G = C as GraphControl) != null)
                        break;
                }

                return G;
            }
        }

        public GraphPane()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The main graphics paint method. Here we draw everything.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            // The preview line is painted first, so connections and nodes cover it.
            if (m_State == GraphPaneState.CreatingConnection && m_FirstPin != null)
                e.Graphics.DrawLine(Pens.Green, m_FirstPin.GetCenter(), m_CurrentPos);

            // Drawing order sets the layering: all connection shading, then connections, then node
            // shading, then nodes. Nodes therefore sit above lines, every shadow sits under every
            // body, and the selection rectangle comes last.
            foreach(PinConnection C in m_Graph.Connections)
                    C.DrawShading(e.Graphics);

            foreach(PinConnection C in m_Graph.Connections)
                    C.Draw(e.Graphics);

            foreach (GraphNode N in m_Graph.Nodes)
                N.DrawShading(e.Graphics);

            foreach(GraphNode N in m_Graph.Nodes)
                N.Draw(e.Graphics);

            PaintSelectionRect(e.Graphics);
        }

        internal void AddNode(GraphNode p_Node)
        {
            m_Graph.AddNode(p_Node);
            UpdateSize();
            Refresh();
        }

        internal void RemoveNode(GraphNode p_Node)
        {
            // Removed from the selection first, so later drags and ClearSelection never touch an
            // element that has left the graph.
            m_SelectedObjects.Remove(p_Node);
            m_Graph.RemoveNode(p_Node);
            UpdateSize();
            Refresh();
        }

        internal void RemoveConnection(PinConnection p_PC)
        {
            m_SelectedObjects.Remove(p_PC);
            m_Graph.RemoveConnection(p_PC);
            Refresh();
        }

        internal void Clear()
        {
            m_Graph.Clear();
            Refresh();
        }

        private void UpdateSize()
        {
            // Fits the pane to the farthest node edges but never below the parent size minus 15.
            // Example: with a parent 400 wide and the farthest Right at 100, 115 < 400, so Width
            // becomes 385. With the farthest Right at 500, Width becomes 505.
            int MaxRight = 0;
            int MaxBottom = 0;

            foreach (GraphNode G in m_Graph.Nodes)
            {
                if (G.Right > MaxRight)
                    MaxRight = G.Right;

                if (G.Bottom > MaxBottom)
                    MaxBottom = G.Bottom;
            }

            if(MaxRight + 15 < Parent.Width)
                MaxRight = Parent.Width - 15;
            else
                MaxRight += 5;

            if (MaxBottom + 15 < Parent.Height)
                MaxBottom = Parent.Height - 15;
            else
                MaxBottom += 5;

            Width = MaxRight;
            Height = MaxBottom;
        }
        /// <summary>
        /// Grows the pane during a drag so the point stays inside. At or past the right or bottom
        /// edge, the size becomes the coordinate plus 5. A negative coordinate grows the size by 5
        /// minus it and moves the pane's own edge there. For example, p_X = -10 adds 15 to Width
        /// and sets Left to -10.
        /// </summary>
        private void AdjustSize(int p_X,int p_Y)
        {
            if (p_X >= Width)
                Width = p_X + 5;

            if (p_Y >= Height)
                Height = p_Y + 5;

            if (p_X < 0)
            {
                Width -= (p_X - 5);
                Left = p_X;
            }

            if (p_Y < 0)
            {
                Height -= (p_Y - 5);
                Top = p_Y;
            }
        }

        private void OnClick(object sender, System.EventArgs e)
        {
            // Acts only when the args are MouseEventArgs, which carry the click location.
            MouseEventArgs M = e as MouseEventArgs;

            if (M != null)
            {
                // Nodes take priority; the bitmap-based connection test runs only when no node is
                // under the point.
                GraphBaseElement GE = GetNodeAt(M.Location);

                if (GE == null)
                    GE = GetConnectionAt(M.Location);

                if (GE != null)
                {
                    GraphEventArgs G = new GraphEventArgs();
                    G.Items.Add(GE);

                    // Each event gets a GraphEventArgs holding just the clicked element.
                    if (GE is GraphNode)
                        ParentGraphControl.InvokeNodeClick(G);
                    else if (GE is PinConnection)
                        ParentGraphControl.InvokeConnectionClick(G);
                }
            }
        }

        private void OnDoubleClick(object sender,System.EventArgs e)
        {
            MouseEventArgs M = e as MouseEventArgs;

            if (M != null)
            {
                GraphNode Node = GetNodeAt(M.Location);
                GraphEventArgs G = new GraphEventArgs();

                // Connections are not tested here, so a double click on a line raises the
                // graph-level event with an empty item list.
                if (Node != null)
                {
                    G.Items.Add(Node);
                    ParentGraphControl.InvokeNodeDoubleClick(G);
                }
                else
                    ParentGraphControl.InvokeGraphDoubleClick(G);
            }
        }

        /// <summary>
        /// Test if there is a node below our pointer.
        /// </summary>
        private GraphNode GetNodeAt(Point p_Pos)
        {
            // Returns the first node in m_Graph.Nodes order whose HitTest accepts the point, or
            // null.
            GraphNode ret = null;

            foreach(GraphNode G in m_Graph.Nodes)
            {
                if(G.HitTest(p_Pos))
                {
                    ret = G;
                    break;
                }
            }

            return ret;
        }

        private void OnLoad(object sender, System.EventArgs e)
        {
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            bool bHit = false;
            bool bCtrl = Control.ModifierKeys.HasFlag(Keys.Control);

            // Remove the old selection if we're not holding down the Control key.
            if(!bCtrl)
                ClearSelection();

            // First see if we're over a node.
            foreach(GraphNode G in m_Graph.Nodes)
            {
                // bHit keeps the result for the last node tested. After the loop it is true only
                // if the loop broke on a hit. It is false for an empty node list, which sends
                // control to the connection test.
                bHit = G.HitTest(e.Location);

                if(bHit)
                {
                    // A press on a pin starts a connection instead of selecting the node.
                    // m_CurrentPos seeds the preview line drawn in OnPaint.
                    GraphPin GP = G.GetPinFromPosition(e.Location);

                    // Check if we're over a connection point.
                    if(GP != null)
                    {
                        m_FirstPin = GP;
                        m_State = GraphPaneState.CreatingConnection;
                        m_CurrentPos = e.Location;
                        break;
                    }

                    // If we're not hitting the pin then we're hitting the node.
                    if(bCtrl)
                        G.Selected = !G.Selected;
                    else
                        G.Selected = true;

                    // Add or remove the selected element from our collection.
                    if(G.Selected)
                        m_SelectedObjects.Add(G);
                    else
                        m_SelectedObjects.Remove(G);

                    break;
                }
            }

            if(!bHit)
            {
                PinConnection PC = GetConnectionAt(e.Location);

                if(PC != null)
                {
                    // Without Control the selection was cleared above, so Add cannot duplicate the
                    // element. With Control, the toggle keeps the list matching the Selected flag.
                    if(bCtrl)
                        PC.Selected = !PC.Selected;
                    else
                        PC.Selected = true;

                    if(PC.Selected)
                        m_SelectedObjects.Add(PC);
                    else
                        m_SelectedObjects.Remove(PC);
                }
            }

            // Unless a connection was started, any selection, connections included, is dragged as a
            // group from the press point. The rubber band starts only when nothing is selected and
            // no connection was started.
            if(m_State != GraphPaneState.CreatingConnection && m_SelectedObjects.Count >= 1)
            {
                // StartDrag runs on every selected element before any move, so each Drag call can
                // apply an offset measured from m_StartDragPosition.
                foreach(GraphBaseElement GBE in m_SelectedObjects)
                    GBE.StartDrag();

                m_State = GraphPaneState.DraggingNodes;
                m_StartDragPosition = e.Location;
            }
            else
                if(m_State == GraphPaneState.Idle)
                    OnCreateSelectionRect(e.Location);

            Refresh();
        }

        private PinConnection GetConnectionAt(Point p_Location)
        {
            PinConnection ret = null;

            // Hit-tests lines by rendering them. The pixel at the point is sampled on a blank
            // bitmap the pane's size. Then each connection is drawn 6 pixels wider onto that
            // bitmap and the pixel is sampled again. The first connection that changes it is
            // returned, and the extra width gives a click tolerance.
            Bitmap Bmp = new Bitmap(Width,Height);
            Graphics Gfx = Graphics.FromImage(Bmp);
            Color OrgColor = Bmp.GetPixel(p_Location.X,p_Location.Y);
            Color CurColor;

            foreach (PinConnection PC in m_Graph.Connections)
            {
                PC.LineWidth += 6;

                // Draw connection with larger Pen.
                PC.Draw(Gfx);

                // Width is restored right after drawing, so the visible lines keep their own
                // width.
                PC.LineWidth -= 6;

                CurColor = Bmp.GetPixel(p_Location.X,p_Location.Y);

                if(!CurColor.Equals(OrgColor))
                {
                    ret = PC;
                    break;
                }
            }

            Gfx.Dispose();
            Bmp.Dispose();
            return ret;
        }

        public void ClearSelection()
        {
            // Flags are reset before the list is emptied, so no element stays marked without being
            // listed.
            foreach (GraphBaseElement E in m_SelectedObjects)
                E.Selected = false;

            m_SelectedObjects.Clear();
        }

        /// <summary>
        /// The given nodes become the whole selection.
        /// </summary>
        internal void SelectNodes(List<GraphNode> p_Nodes)
        {
            // Without this, earlier selected elements would keep their flags and stay in the list
            // beside the new nodes.
            ClearSelection();

            foreach (GraphNode G in p_Nodes)
            {
                G.Selected = true;
                m_SelectedObjects.Add(G);
            }

            Refresh();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (m_State == GraphPaneState.DraggingNodes)
            {
                // Loc is the total offset from the press point, not from the previous move. For
                // example, a press at (100,100) and the cursor at (130,90) give (30,-10).
                Point Loc = e.Location;

                Loc.Offset(-m_StartDragPosition.X, -m_StartDragPosition.Y);

                foreach(GraphBaseElement GBE in m_SelectedObjects)
                {
                    GBE.Drag(Loc);
                    // Both corners go to AdjustSize, so the pane can grow right and down or extend
                    // past its left and top.
                    AdjustSize(GBE.Right,GBE.Bottom);
                    AdjustSize(GBE.Left,GBE.Top);
                }

                // Control points are recomputed only when the connection style is not Direct.
                UpdateConnections();

                Refresh();
            }
            else if (m_State == GraphPaneState.CreatingConnection)
            {
                m_CurrentPos = e.Location;
                Refresh();
            }
            else if (m_State == GraphPaneState.SelectingRect)
            {
                UpdateSelectionRect(e.Location);
                Refresh();
            }
            else
            {
                // When idle, hovering over a pin shows its caption. Anywhere else S stays empty,
                // which hides the tooltip.
                string S = "";
                Point Loc = PointToClient(Cursor.Position);
                GraphNode GN = GetNodeAt(Loc);

                if(GN != null)
                {
                    GraphPin GP = GN.GetPinFromPosition(Loc);

                    if(GP != null)
                        S = GP.Caption;
                }

                m_MainTooltip.UpdateTooltip(S);
            }
        }

        private void UpdateConnections()
        {
            if(m_GfxProperties.ConnectionStyle != ConnectionStyle.Direct)
            {
                foreach(PinConnection PC in m_Graph.Connections)
                    PC.UpdateControlPoints();
            }
        }

        private void OnCreateSelectionRect(Point p_Pos)
        {
            //Start the selection rectangle
            m_SelectionRect.Width = m_SelectionRect.Height = 0;
            // m_StartDragPosition also serves as the fixed corner of the rubber band.
            m_SelectionRect.Location = p_Pos;
            m_StartDragPosition = p_Pos;
            m_State = GraphPaneState.SelectingRect;
        }

        private void UpdateSelectionRect(Point p_Point)
        {
            // Normalizes the rectangle for any drag direction. For example, start (50,50) and
            // cursor (20,80) give X=20, Width=30, Y=50 and Height=30.
            if(p_Point.X > m_StartDragPosition.X)
            {
                m_SelectionRect.Width = p_Point.X - m_StartDragPosition.X;
                m_SelectionRect.X = m_StartDragPosition.X;
            }
            else
            {
                m_SelectionRect.Width = m_StartDragPosition.X - p_Point.X;
                m_SelectionRect.X = p_Point.X;
            }

            if (p_Point.Y > m_StartDragPosition.Y)
            {
                m_SelectionRect.Height = p_Point.Y - m_StartDragPosition.Y;
                m_SelectionRect.Y = m_StartDragPosition.Y;
            }
            else
            {
                m_SelectionRect.Height = m_StartDragPosition.Y - p_Point.Y;
                m_SelectionRect.Y = p_Point.Y;
            }
        }

        private void OnEndSelectingRect()
        {
            // Without Control the rectangle replaces the selection; with Control, each node it
            // touches toggles. Only nodes are tested, so connections cannot be rubber-band
            // selected.
            bool bCtrl = Control.ModifierKeys.HasFlag(Keys.Control);

            if(!bCtrl)
                ClearSelection();

            foreach(GraphNode G in m_Graph .Nodes)
            {
                if(G.HitTest(m_SelectionRect))
                {
                    if(bCtrl)
                        G.Selected = !G.Selected;
                    else
                        G.Selected = true;

                    if(G.Selected)
                        m_SelectedObjects.Add(G);
                    else
                        m_SelectedObjects.Remove(G);
                }
            }

            m_State = GraphPaneState.Idle;
        }

        private void PaintSelectionRect(Graphics p_Gfx)
        {
            if (m_State == GraphPaneState.SelectingRect)
                using (Pen l_Pen = new Pen(m_GfxProperties.SelectionColor))
                    p_Gfx.DrawRectangle(l_Pen, m_SelectionRect);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // EndDrag runs on each element. UpdateSize then recomputes from node extents, which
            // can shrink the pane that AdjustSize grew.
            if (m_State == GraphPaneState.DraggingNodes)
            {
                foreach(GraphBaseElement GBE in m_SelectedObjects)
                    GBE.EndDrag();

                m_State = GraphPaneState.Idle;

                UpdateSize();
            }
            else if (m_State == GraphPaneState.CreatingConnection)
            {
                // A connection is made only if the release lands on a pin. Either way the preview
                // ends and the state returns to Idle.
                foreach(GraphNode GN in m_Graph.Nodes)
                {
                    if (GN.HitTest(e.Location))
                    {
                        GraphPin GP = GN.GetPinFromPosition(e.Location);

                        if (GP != null)
                        {
                            ConnectPins(m_FirstPin, GP);
                            break;
                        }
                    }
                }

                m_FirstPin = null;
                m_State = GraphPaneState.Idle;
            }
            else if (m_State == GraphPaneState.SelectingRect)
                OnEndSelectingRect();

            Refresh();
        }

        internal PinConnection ConnectPins(GraphPin p_Pin1, GraphPin p_Pin2)
        {
            PinConnection PC = null;

            // A PinConnection is created, styled from the pane's properties and added only when
            // ConnectTo accepts the second pin. Otherwise null is returned.
            if(p_Pin1.ConnectTo(p_Pin2))
            {
                PC = new PinConnection(p_Pin1, p_Pin2);
                PC.GraphicProperties.CopyFrom(m_GfxProperties);

                m_Graph.Connections.Add(PC);
            }

            return PC;
        }

        /// <summary>
        /// Overwrites every node's and connection's graphic properties with the pane's own.
        /// </summary>
        internal void ApplyGfxProperties()
        {
            foreach(GraphNode GN in m_Graph.Nodes)
                GN.GraphicProperties.CopyFrom(m_GfxProperties);

            foreach(PinConnection PC in m_Graph.Connections)
                PC.GraphicProperties.CopyFrom(m_GfxProperties);

            Refresh();
        }

        /// <summary>
        /// Returns null when the point misses every node or lands on a node outside its pins.
        /// </summary>
        internal GraphPin GetElementAt(Point p_Point)
        {
            GraphNode GN = GetNodeAt(p_Point);
            GraphPin Ret = null;

            if(GN != null)
                Ret = GN.GetPinFromPosition(p_Point);

            return Ret;
        }
    }
}
