/*
 * Draws the link between two pins and later tears it down. Draw chooses the pen colour from the
 * selection state. In Rect style it rebuilds a right-angled polyline through UpdateControlPoints;
 * otherwise it draws one straight line between the pin centres. ClearConnection disconnects both
 * pins and drops the references, so afterwards Draw does nothing and IsConnectionValid returns
 * false.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GraphLib
{
    /// <summary>
    /// Represents a connection between two pins
    /// </summary>
    public class PinConnection : GraphBaseElement
    {
        private GraphPin m_StartPin;
        private GraphPin m_EndPin;

        /// <summary>
        /// Pen width in pixels, used for both the normal and the selection colour.
        /// </summary>
        internal float LineWidth = 2;

        /// <summary>
        /// Holds the start point, zero or two bend points, and the end point, in that order.
        /// </summary>
        private List<Point> m_ControlPoints = new List<Point>();

        public PinConnection(GraphPin p_Pin1, GraphPin p_Pin2)
        {
            m_StartPin = p_Pin1;
            m_EndPin = p_Pin2;

            this.GraphicProperties.ForeColor = Color.Green;
            this.GraphicProperties.SelectionColor = Color.OrangeRed;            
        }

        internal override void Draw(Graphics p_Gfx)
        {
            // Both pins become null after ClearConnection, so a cleared connection draws nothing.
            if (m_EndPin == null || m_StartPin == null)
                return;

            Pen l_Pen = null;

            if (this.Selected)
                l_Pen = new Pen(this.GraphicProperties.SelectionColor, LineWidth);
            else
                l_Pen = new Pen(this.GraphicProperties.ForeColor, LineWidth);

            if (this.GraphicProperties.ConnectionStyle == ConnectionStyle.Rect)
            {
                // The points are recomputed on every draw so the line follows nodes that have
                // moved.
                this.UpdateControlPoints();

                for (int i = 1; i < m_ControlPoints.Count; i++)
                    p_Gfx.DrawLine(l_Pen, m_ControlPoints[i - 1], m_ControlPoints[i]);                               
            }
            else
                p_Gfx.DrawLine(l_Pen, m_StartPin.GetCenter(), m_EndPin.GetCenter());

            // A new pen is created on each draw, so it is disposed here.
            l_Pen.Dispose();
        }

        internal void ClearConnection()
        {
            if (m_StartPin != null)
            {
                // Disconnect clears the other pin's link only if that pin still points back at
                // this one.
                m_StartPin.Disconnect();
                m_StartPin = null;
            }

            if (m_EndPin != null)
            {
                m_EndPin.Disconnect();
                m_EndPin = null;
            }
        }

        internal bool IsConnectionValid()
        {
            bool lv_IsValid = (m_StartPin != null && m_EndPin != null);

            // This checks only that each pin has some connected pin, not that the two pins point
            // at each other.
            if (lv_IsValid)
                lv_IsValid = m_StartPin.GetConnectedPin() != null;

            if(lv_IsValid)
                lv_IsValid = m_EndPin.GetConnectedPin() != null;

            return lv_IsValid;
        }

        /// <summary>
        /// Both pins are dereferenced, so this must not run after ClearConnection.
        /// </summary>
        internal void UpdateControlPoints()
        {
            m_ControlPoints.Clear();

            Point l_StartPoint = m_StartPin.GetCenter();
            Point l_EndPoint = m_EndPin.GetCenter();

            m_ControlPoints.Add(l_StartPoint);

            // Bottom pin (10,20) to top pin (50,80): (20+80)>>1 = 50, so the bends are (10,50) and
            // (50,50), giving a vertical, horizontal, vertical path.
            if (m_StartPin.Orientation == GraphPinOrientation.Bottom && m_EndPin.Orientation == GraphPinOrientation.Top && l_StartPoint.Y < l_EndPoint.Y )
            {
                Point lv_Bend = new Point(l_StartPoint.X, (l_StartPoint.Y + l_EndPoint.Y) >> 1);
                m_ControlPoints.Add(lv_Bend);
                lv_Bend.X = l_EndPoint.X;
                m_ControlPoints.Add(lv_Bend);
            }
            else if (m_StartPin.Orientation == GraphPinOrientation.Top && m_EndPin.Orientation == GraphPinOrientation.Bottom && l_StartPoint.Y > l_EndPoint.Y)
            {
                Point lv_Bend = new Point(l_StartPoint.X, (l_StartPoint.Y + l_EndPoint.Y) >> 1);
                m_ControlPoints.Add(lv_Bend);
                lv_Bend.X = l_EndPoint.X;
                m_ControlPoints.Add(lv_Bend);
            }

            else if (m_StartPin.Orientation == GraphPinOrientation.Right && m_EndPin.Orientation == GraphPinOrientation.Left && l_StartPoint.X < l_EndPoint.X)
            {
                // Same idea sideways: the bends sit at the horizontal midpoint, first at the start
                // Y, then at the end Y.
                Point lv_Bend = new Point((l_StartPoint.X + l_EndPoint.X) >> 1, l_StartPoint.Y);                
                m_ControlPoints.Add(lv_Bend);
                lv_Bend.Y = l_EndPoint.Y;
                m_ControlPoints.Add(lv_Bend);                
            }
            else if (m_StartPin.Orientation == GraphPinOrientation.Left && m_EndPin.Orientation == GraphPinOrientation.Right && l_StartPoint.X > l_EndPoint.X)
            {
                Point lv_Bend = new Point((l_StartPoint.X + l_EndPoint.X) >> 1, l_StartPoint.Y);
                m_ControlPoints.Add(lv_Bend);
                lv_Bend.Y = l_EndPoint.Y;
                m_ControlPoints.Add(lv_Bend);
            }
           

           

            // If no case matched, the list holds only the start and end, so even Rect style draws
            // one straight segment.
            m_ControlPoints.Add(l_EndPoint);
        }
     

    }
}
