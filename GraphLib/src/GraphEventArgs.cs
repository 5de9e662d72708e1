/*
 * Carries a list of graph elements with an event; the list starts empty and is filled through
 * Items.
 */
using System;
using System.Collections.Generic;

namespace GraphLib
{
    public class GraphEventArgs : EventArgs
    {
        public List<GraphBaseElement> Items
        {
            get { return m_Items; }
        }

        private List<GraphBaseElement> m_Items = new List<GraphBaseElement>();
    }    
}
