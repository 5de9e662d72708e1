/*
 * Holds the pane's interaction and selection state: the current mode, the graph, the first pin of
 * a connection in progress, the drag and selection-rectangle positions, and the graphics
 * properties that GraphControl edits. The node and connection selection lists are derived from one
 * mixed list each time they are read.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GraphLib
{
    partial class GraphPane
    {
        /// <summary>
        /// The pane is in one of these modes at a time; m_State starts at Idle, the enum's first
        /// value.
        /// </summary>
        private enum GraphPaneState
        {
            Idle,
            DraggingNodes,
            CreatingConnection,
            SelectingRect,
        };

        private GraphPaneState m_State;
        private Graph m_Graph = new Graph();
        private GraphPin m_FirstPin;

        // Drag and drop.
        private Point m_StartDragPosition = Point.Empty;

        /// <summary>
        /// Nodes and connections share one ordered list; SelectedNode looks only at its last entry.
        /// </summary>
        private List<GraphBaseElement> m_SelectedObjects = new List<GraphBaseElement>();
        public List<GraphNode> SelectedNodes
        {
            get
            {
                return m_SelectedObjects.OfType<GraphNode>().ToList();
            }
        }
        public GraphNode SelectedNode
        {
            get
            {
                return m_SelectedObjects.LastOrDefault() as GraphNode;
            }
        }
          
        public List<GraphNode> Nodes
        {
            get
            {
                return m_Graph.Nodes;
            }
        }

        public List<PinConnection> SelectedConnections
        {
            get
            {
                return m_SelectedObjects.OfType<PinConnection>().ToList();
            }
        }

        private Point m_CurrentPos = Point.Empty;
        private Rectangle m_SelectionRect = Rectangle.Empty;

        /// <summary>
        /// Internal, so GraphControl can set the style and colour directly before calling
        /// ApplyGfxProperties.
        /// </summary>
        internal GraphGraphicProperties m_GfxProperties = new GraphGraphicProperties();
    }
}
