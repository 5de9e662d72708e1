using System;
using System.Linq;
using System.Drawing;

namespace GraphLib
{
    public class GraphBaseElement
    {
        /// <summary>
        /// A new GUID string per instance gives each element a distinct ID by default; the field is
        /// public and can be overwritten.
        /// </summary>
        public string ID = Guid.NewGuid().ToString();

        /// <summary>
        /// Reference to any data (for whatever you plan to do). The data is not freed by the library.
        /// </summary>
        public object Tag;

        /// <summary>
        /// Reference to the visual properties
        /// </summary>
        public GraphGraphicProperties GraphicProperties
        {
            get
            {
                return m_GfxProperties;
            }
        }

        /// <summary>
        /// Selection state
        /// </summary>
        public bool Selected { get; set; }               

        /// <summary>
        /// Top coordinate (in client space)
        /// </summary>
        public int Top
        {
            get
            {
                return m_Position.Y;
            }

            set
            {
                m_Position.Y = value;
            }
        }

        /// <summary>
        /// Left coordinate (in client space)
        /// </summary>
        public int Left
        {
            get
            {
                return m_Position.X;
            }

            set
            {
                m_Position.X = value;
            }
        }

        /// <summary>
        /// Right coordinate (in client space)
        /// </summary>
        public int Right
        {
            get
            {
                return m_Position.Right;
            }
        }

        /// <summary>
        /// Bottom coordinate (in client space)
        /// </summary>
        public int Bottom
        {
            get
            {
                return m_Position.Bottom;
            }
        }

        /// <summary>
        /// Node width
        /// </summary>
        public int Width
        {
            get
            {
                return m_Position.Width;
            }

            set
            {
                m_Position.Width = value;
            }
        }

        /// <summary>
        /// Node hieight
        /// </summary>
        public int Height
        {
            get
            {
                return m_Position.Height;
            }

            set
            {
                m_Position.Height = value;
            }
        }

        Rectangle m_Position = new Rectangle();
        GraphGraphicProperties m_GfxProperties = new GraphGraphicProperties();
        /// <summary>
        /// Holds the position from StartDrag so that each Drag offset is applied to it rather than
        /// stacked on top of earlier ones.
        /// </summary>
        Point m_StartDragPosition;

        internal virtual void DrawShading(Graphics p_Gfx)
        {
        }

        internal virtual void Draw(Graphics p_Gfx)
        {
        }

        internal virtual void StartDrag()
        {
            m_StartDragPosition = m_Position.Location;
        }

        /// <summary>
        /// The offset is the total since StartDrag: start (10,10) with offset (5,3) gives (15,13)
        /// each time. Calling this without StartDrag uses the default origin.
        /// </summary>
        internal virtual void Drag(Point p_Offset)
        {
            m_Position.Location = m_StartDragPosition;
            m_Position.X += p_Offset.X;
            m_Position.Y += p_Offset.Y;
        }

        internal virtual void EndDrag()
        {
        }

        internal virtual bool HitTest(Point p_Point)
        {
            // Rectangle.Contains excludes the right and bottom edges.
            return m_Position.Contains(p_Point);
        }

        /// <summary>
        /// Selects only when the element lies wholly inside the rectangle; a partial overlap does
        /// not count.
        /// </summary>
        internal virtual bool HitTest(Rectangle p_Rect)
        {
            return p_Rect.Contains(m_Position);
        }      
    }
}
