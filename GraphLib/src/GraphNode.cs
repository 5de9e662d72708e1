/*
 * Models a drawable graph node: a captioned box that owns pins laid out along its four edges. Each
 * AddPin links the pin back to the node and lays out all pins again, so positions follow insertion
 * order within each side. Lookups by index, side, ID or point return null when nothing matches.
 * Drawing paints the box before its pins.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;


namespace GraphLib
{
    public class GraphNode : GraphBaseElement
    {
        public string Caption { get; set; }
        public string Subtitle { get; set; }

        private List<GraphPin> m_Pins = new List<GraphPin>();

        public GraphNode(string p_Caption, string p_Subtitle)
        {
            Caption = p_Caption;
            Subtitle = p_Subtitle;
            // Pin layout reads these sizes, and it runs only from AddPin.
            Width = 200;
            Height = 50;
        }

        public void AddPin(GraphPin p_Pin)
        {
            p_Pin.m_ParentNode = this;
            m_Pins.Add(p_Pin);
            UpdatePinsPositions();
        }

        private void UpdatePinsPositions()
        {
            // top pins
            int i = 1;
            List<GraphPin> pins =  m_Pins.Where(pin => pin.Orientation == GraphPinOrientation.Top).ToList();
            // Pins are spaced evenly using integer division: with Width 200 and three top pins,
            // step is 200/4 = 50, giving Lefts of 50, 100 and 150. A side with no pins skips its
            // loop.
            int step = Width / (pins.Count+1);
            foreach (var pin in pins)
            {
                pin.Top = 0;
                pin.Left = i * step;
                i++;
            }

            // bottom pins
            i = 1;
            pins = m_Pins.Where(pin => pin.Orientation == GraphPinOrientation.Bottom).ToList();
            step = Width / (pins.Count + 1);
            foreach (var pin in pins)
            {
                // Bottom pins are inset by their own height so they sit inside the lower edge;
                // right pins below are inset by their width in the same way.
                pin.Top = Height - pin.Height;
                pin.Left = i * step;
                i++;
            }

            // left pins
            i = 1;
            pins = m_Pins.Where(pin => pin.Orientation == GraphPinOrientation.Left).ToList();
            // Left and right sides divide Height instead: with Height 50 and two pins, step is
            // 50/3 = 16, so the Tops are 16 and 32.
            step = Height / (pins.Count + 1);
            foreach (var pin in pins)
            {
                pin.Left = 0;
                pin.Top = i * step;
                i++;
            }

            // right pins
            i = 1;
            pins = m_Pins.Where(pin => pin.Orientation == GraphPinOrientation.Right).ToList();
            step = Height / (pins.Count + 1);
            foreach (var pin in pins)
            {
                pin.Left = Width - pin.Width;
                pin.Top = i * step;
                i++;
            }
        }

        public int GetPinCount(GraphPinOrientation p_Orientation)
        {
            return m_Pins.Where(pin => pin.Orientation == p_Orientation).Count();
        }
        public int GetPinCount()
        {
            return m_Pins.Count;
        }

        public GraphPin GetPin(int p_Index)
        {
            if (p_Index >= m_Pins.Count || p_Index < 0)
                return null;
            return m_Pins[p_Index];
        }

        /// <summary>
        /// p_Index counts only pins on the given side, in the order they were added, which is the
        /// same order UpdatePinsPositions uses to place them.
        /// </summary>
        public GraphPin GetPin(GraphPinOrientation p_Orientation, int p_Index)
        {
            List<GraphPin> pins = m_Pins.Where(pin => pin.Orientation == p_Orientation).ToList();
            if (p_Index >= pins.Count || p_Index < 0)
                return null;
            return pins[p_Index];
        }

        public GraphPin GetPin(string p_ID)
        {
            List<GraphPin> pins = m_Pins.Where(pin => pin.ID == p_ID).ToList();
            if (pins.Count > 0)
                return pins[0];
            return null;
        }

        public GraphPin GetPinFromPosition(Point p_Pos)
        {
            GraphPin res = null;
            // Pins are tested in insertion order and the first hit is returned, so where pins
            // overlap, the earlier-added pin takes the point.
            foreach (var pin in m_Pins)
            {
                if (pin.HitTest(p_Pos))
                {
                    res = pin;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Disconnect all pins connected to this node
        /// </summary>
        internal void ClearConnections()
        {
            // Graph.RemoveNode calls this before removing the node and sweeping invalid
            // connections.
            foreach (var pin in m_Pins)
            {
                pin.Disconnect();
            }
        }

        internal override void Draw(Graphics p_Gfx)
        {
            var myPen = new Pen(Selected ? GraphicProperties.SelectionColor : GraphicProperties.ForeColor);
            Font normal = new Font("Arial", 8, FontStyle.Bold);
            Font small = new Font("Arial", 8);
            // The box is inset 5 pixels on every side. The caption is drawn 10 pixels in from the
            // corner and the subtitle 20 pixels below it, each on one unwrapped line.
            Rectangle rect = new Rectangle(Left+5, Top+5, Width - 10, Height - 10);
           

            StringFormat f = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit);
            using (SolidBrush back = new SolidBrush(GraphicProperties.BackColor))
                p_Gfx.FillRectangle(back, rect);
            p_Gfx.DrawRectangle(myPen, rect);
            p_Gfx.DrawString(Caption, normal, Brushes.Black, Left+10, Top+10, f);
            p_Gfx.DrawString(Subtitle, small, Brushes.Black, Left + 10, Top + 30, f);
            myPen.Dispose();
            normal.Dispose();
            small.Dispose();
            f.Dispose();
            
            // Pins are drawn after the box so they appear on top of it.
            foreach (var pin in m_Pins)
            {
                pin.Draw(p_Gfx);
            }
        }

        internal override void DrawShading(Graphics p_Gfx)
        {
            foreach (var pin in m_Pins)
            {
                pin.DrawShading(p_Gfx);
            }
        }

        internal void AutoAlignStep(Graph p_Graph, float p_Step)
        {
            float dirX = 0;
            float dirY = 0;
            GraphPin otherPin;
            GraphPin pin;

            int i = 0;
            // Walks the top pins by index until GetPin returns null past the last one, fetching
            // each pin's connected pin. The direction is then scaled by p_Step and truncated to
            // whole pixels when the node is moved.
            pin = GetPin(GraphPinOrientation.Top, i);
            i++;
            while (pin != null)
            {
                otherPin = pin.GetConnectedPin();
               
                                     
                pin =GetPin(GraphPinOrientation.Top, i);
                i++;
            }
            dirX *= p_Step;
            dirY *= p_Step;
            Left += (int)dirX;
            Top += (int)dirY;
        }



    }
}
