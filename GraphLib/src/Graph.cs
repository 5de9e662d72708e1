/*
 * Holds a graph's nodes and pin connections in two lists that callers can reach directly through
 * the properties, and keeps them consistent when things are removed. Removing a node first
 * disconnects its pins, then drops the node, then sweeps out every connection that no longer
 * reports itself valid. Removing a single connection clears it before dropping it from the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GraphLib
{
    public enum ConnectionStyle { Direct, Rect }

    public enum GraphPinOrientation { Top, Bottom, Left, Right }

    public class Graph
    {
        private List<GraphNode> m_Nodes = new List<GraphNode>();
        private List<PinConnection> m_Connections = new List<PinConnection>();

        public List<GraphNode> Nodes
        {
            get { return m_Nodes; }
        }

        public List<PinConnection> Connections
        {
            get { return m_Connections; }
        }

        /// <summary>
        /// Adds a node to the graph
        /// </summary>
        public void AddNode(GraphNode p_Node)
        {
            m_Nodes.Add(p_Node);
        }

        /// <summary>
        /// Remove a node from the graph
        /// </summary>
        public void RemoveNode(GraphNode p_Node)
        {
            p_Node.ClearConnections();
            m_Nodes.Remove(p_Node);
            CleanupConnections();
        }

        /// <summary>
        /// Remove invalid connections from graph
        /// </summary>
        private void CleanupConnections()
        {
            // Invalid connections are gathered first and removed in a second pass, because
            // removing from a List while a foreach walks it throws InvalidOperationException.
            List<PinConnection> connToRemove = new List<PinConnection>();
            foreach (var conn in m_Connections)
            {
                if (!conn.IsConnectionValid())
                    connToRemove.Add(conn);
            }

            foreach (var conn in connToRemove)
            {
                m_Connections.Remove(conn);
            }
        }

        /// <summary>
        /// Removes a connection from graph
        /// </summary>
        public void RemoveConnection(PinConnection p_PC)
        {
            p_PC.ClearConnection();
            m_Connections.Remove(p_PC);

        }

        /// <summary>
        /// Clears graph
        /// </summary>
        public void Clear()
        {
            // Only the two lists are emptied; unlike RemoveNode, pins are not disconnected here.
            m_Nodes.Clear();
            m_Connections.Clear();
        }

     
    }
}
