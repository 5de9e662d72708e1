/*
 * Wraps one GraphPane in an auto-scrolling UserControl and forwards almost every member straight
 * to it, so the graph, the selection and the drawing settings all live in the pane. Graphics
 * settings are written into the pane's m_GfxProperties and then ApplyGfxProperties is called. Code
 * in the same assembly raises the public click events through the internal Invoke methods, with
 * the control as sender. The resize handler keeps the pane at least as large as the visible client
 * area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GraphLib
{
    /// <summary>
    /// The control an application places: it holds one GraphPane and scrolls it. The pane covers
    /// the control, so its mouse and drag events are raised as the control's own, in pane
    /// coordinates.
    /// </summary>
    public class GraphControl : UserControl
    {
        /// <summary>
        /// Created with the control and never reassigned, so every forwarding member below reaches
        /// the same graph.
        /// </summary>
        private GraphPane m_Pane = new GraphPane();

        /// <summary>
        /// The Invoke methods below pass a GraphEventArgs typed as EventArgs, so a handler has to
        /// cast e to read its details.
        /// </summary>
        public event EventHandler NodeClick;
        public event EventHandler ConnectionClick;
        public event EventHandler NodeDoubleClick;
        public event EventHandler GraphDoubleClick;

        public GraphControl()
        {
            // Scroll bars appear once the pane grows past the client area; the pane sits at the
            // origin, so the scrolled area starts at its top left corner.
            AutoScroll = true;
            m_Pane.Location = Point.Empty;
            // The pane covers the control, so the control never gets these events itself; the
            // argument objects are re-raised unchanged through the control's own On methods, which
            // fire its public events.
            m_Pane.MouseMove += (s, e) => OnMouseMove(e);
            m_Pane.DragEnter += (s, e) => OnDragEnter(e);
            m_Pane.DragOver += (s, e) => OnDragOver(e);
            m_Pane.DragDrop += (s, e) => OnDragDrop(e);
            Controls.Add(m_Pane);
        }

        public List<GraphNode> Nodes
        {
            get { return m_Pane.Nodes; }
        }

        /// <summary>
        /// SelectedNodes and SelectedConnections build a new list from the pane's selection on each
        /// read, so changing the returned list leaves the selection as it was; SelectNodes is the
        /// way to change it.
        /// </summary>
        public List<GraphNode> SelectedNodes
        {
            get { return m_Pane.SelectedNodes; }
        }

        /// <summary>
        /// Null whenever the last selected object is a connection, even when nodes are also
        /// selected.
        /// </summary>
        public GraphNode SelectedNode
        {
            get { return m_Pane.SelectedNode; }
        }

        public List<PinConnection> SelectedConnections
        {
            get { return m_Pane.SelectedConnections; }
        }

        /// <summary>
        /// Each setter writes into the pane's shared properties and then calls ApplyGfxProperties,
        /// so the pane takes up the change.
        /// </summary>
        public ConnectionStyle ConnectionStyle
        {
            get { return m_Pane.m_GfxProperties.ConnectionStyle; }
            set
            {
                m_Pane.m_GfxProperties.ConnectionStyle = value;
                m_Pane.ApplyGfxProperties();
            }
        }

        public Color SelectionColor
        {
            get { return m_Pane.m_GfxProperties.SelectionColor; }
            set
            {
                m_Pane.m_GfxProperties.SelectionColor = value;
                m_Pane.ApplyGfxProperties();
            }
        }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            // Drops land on the pane, which covers the control; without the same flag on the pane
            // it would refuse them, and the forwarded Drag events would never fire.
            set { base.AllowDrop = m_Pane.AllowDrop = value; }
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            // Right clicks also land on the pane, so the menu has to be set there as well.
            set { base.ContextMenuStrip = m_Pane.ContextMenuStrip = value; }
        }

        public void AddNode(GraphNode p_Node)
        {
            m_Pane.AddNode(p_Node);
        }

        public void RemoveNode(GraphNode p_Node)
        {
            m_Pane.RemoveNode(p_Node);
        }

        public void RemoveConnection(PinConnection p_PC)
        {
            m_Pane.RemoveConnection(p_PC);
        }

        public void Clear()
        {
            // The selection is cleared first, then the content.
            m_Pane.ClearSelection();
            m_Pane.Clear();
        }

        /// <summary>
        /// The given nodes become the whole selection.
        /// </summary>
        public void SelectNodes(List<GraphNode> p_Nodes)
        {
            m_Pane.SelectNodes(p_Nodes);
        }

        public PinConnection ConnectPins(GraphPin p_Pin1, GraphPin p_Pin2)
        {
            return m_Pane.ConnectPins(p_Pin1, p_Pin2);
        }

        /// <summary>
        /// The pin at a point of the pane, null when there is none.
        /// </summary>
        public GraphPin GetElementAt(Point p_Point)
        {
            return m_Pane.GetElementAt(p_Point);
        }

        internal void InvokeNodeClick(GraphEventArgs p_Args)
        {
            // With no subscriber, nothing happens.
            if (NodeClick != null)
                NodeClick(this, p_Args);
        }

        internal void InvokeConnectionClick(GraphEventArgs p_Args)
        {
            if (ConnectionClick != null)
                ConnectionClick(this, p_Args);
        }

        internal void InvokeNodeDoubleClick(GraphEventArgs p_Args)
        {
            if (NodeDoubleClick != null)
                NodeDoubleClick(this, p_Args);
        }

        internal void InvokeGraphDoubleClick(GraphEventArgs p_Args)
        {
            if (GraphDoubleClick != null)
                GraphDoubleClick(this, p_Args);
        }

        /// <summary>
        /// The pane fills at least the visible part of the control.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The pane is kept 15 pixels smaller than the client area on each axis: a 300 by 200
            // client gives a minimum of 285 by 185, and Math.Max stops a client narrower than 15
            // pixels from giving a negative size.
            m_Pane.MinimumSize = new Size(Math.Max(ClientSize.Width - 15, 0), Math.Max(ClientSize.Height - 15, 0));
        }
    }
}
