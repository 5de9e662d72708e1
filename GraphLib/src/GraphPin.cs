using System;
using System.Linq;

using System.Drawing;


namespace GraphLib
{
    /// <summary>
    /// Represents a pin on a node
    /// </summary>
    public class GraphPin : GraphBaseElement
    {
        public string Caption { get; set; }

        public GraphPinOrientation Orientation { get; set; }

        internal GraphNode m_ParentNode;
        private GraphPin m_ConnectedPin;        

        /// <summary>
        /// Read only parent node
        /// </summary>
        public GraphNode ParentNode
        {
            get
            {
                return m_ParentNode;
            }
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="p_Caption">Pin caption</param>
        /// <param name="p_Oritentation">Pin Orientation. Acts as a merer hint (for now)</param>
        public GraphPin(string p_Caption, GraphPinOrientation p_Oritentation)
        {
            // Size is fixed at 11 by 11 here; GetCenter and Draw use it in parent-relative
            // coordinates.
            this.Caption = p_Caption;
            this.Width = 11;
            this.Height = 11;
            this.Orientation = p_Oritentation;
        }

        /// <summary>
        /// Returns in client coords
        /// </summary>
        public Point GetCenter()
        {
            // The pin's Left and Top are relative to its parent node and the parent offset is
            // added below. With Width 11, the shift gives 5, so the center is 5 pixels in.
            Point lv_Center = new Point(this.Left + (this.Width>>1), this.Top + (this.Height>>1));

            if (m_ParentNode != null)
                lv_Center.Offset(m_ParentNode.Left, m_ParentNode.Top);

            return lv_Center;
        }

        internal override void Draw(Graphics p_Gfx)
        {
            // An unparented pin has no client position, so it is not drawn and HitTest returns
            // false.
            if (m_ParentNode == null)
                return;

            Rectangle lv_Offset = new Rectangle(m_ParentNode.Left + this.Left, m_ParentNode.Top + this.Top, this.Width, this.Height);

            p_Gfx.FillEllipse(Brushes.Black, lv_Offset.Left, lv_Offset.Top, lv_Offset.Width, lv_Offset.Height);
            // The white fill is inset 2 pixels on each side, which leaves a 2-pixel black ring: an
            // 11-pixel pin has a 7-pixel core.
            p_Gfx.FillEllipse(Brushes.White, lv_Offset.Left + 2, lv_Offset.Top + 2, lv_Offset.Width - 4, lv_Offset.Height - 4);
        }

        /// <summary>
        /// Rejects only a connection to itself. It links both sides and replaces any earlier
        /// partner without unlinking that partner.
        /// </summary>
        internal bool ConnectTo(GraphPin p_Pin)
        {
            bool lv_Success = p_Pin != this;

            if (lv_Success)
            {
                m_ConnectedPin = p_Pin;
                p_Pin.m_ConnectedPin = this;
            }

            return lv_Success;
        }

        /// <summary>
        /// Disconnects the pin from whatever connected.
        /// </summary>
        internal void Disconnect()
        {
            // Clears both sides, unless the other pin has since been linked elsewhere.
            if (m_ConnectedPin != null)
            {
                if (m_ConnectedPin.m_ConnectedPin == this)
                    m_ConnectedPin.m_ConnectedPin = null;
                m_ConnectedPin = null;
            }
        }
        
        /// <summary>
        /// Returns the pin that is connected to this pin. Returns null if no pin is connected.
        /// </summary>
        public GraphPin GetConnectedPin()
        {
            return m_ConnectedPin;
        }
        
        internal override bool HitTest(Point p_Point)
        {
            bool lv_Hit = false;

            if (m_ParentNode != null)
            {
                Rectangle lv_Offset = new Rectangle(m_ParentNode.Left + this.Left, m_ParentNode.Top + this.Top, this.Width, this.Height);
                lv_Hit = lv_Offset.Contains(p_Point);
            }

            return lv_Hit;
        }


    }
}
