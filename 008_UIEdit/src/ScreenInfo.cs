using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace UIEdit
{
    /// <summary>
    /// Shown in a property grid. Every getter returns a constant and the setters keep nothing, so
    /// edits made there do not stick.
    /// </summary>
    public class ScreenInfo 
    {
        internal Control m_Owner;

        [Category("Visual Layout"), DescriptionAttribute("Width")]
        public int Width
        {
            get { return 0; }

            set { }
        }

        [Category("Visual Layout"), DescriptionAttribute("Height")]
        public int Height
        {
            get { return 0; }

            set { }
        }

        [Category("Visual Layout"), DescriptionAttribute("Background color")]
        public Color BGColor
        {
            get { 
                return Color.Black; 
            }

            set
            {
            }
        }

        [Category("Visual Layout"), DescriptionAttribute("Background texture")]
        public string Texture
        {
            get 
            { 
                return ""; 
            }
        }
    }
}
