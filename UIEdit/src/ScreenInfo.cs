using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace UIEdit
{
    /// <summary>
    /// Shown in a property grid for the pane itself: its size and colour are read from and written
    /// to the owner, its picture's name is read from it.
    /// </summary>
    public class ScreenInfo 
    {
        internal Control m_Owner;

        [Category("Visual Layout"), DescriptionAttribute("Width")]
        public int Width
        {
            get { return m_Owner.Width; }

            set { m_Owner.Width = value; }
        }

        [Category("Visual Layout"), DescriptionAttribute("Height")]
        public int Height
        {
            get { return m_Owner.Height; }

            set { m_Owner.Height = value; }
        }

        [Category("Visual Layout"), DescriptionAttribute("Background color")]
        public Color BGColor
        {
            get { 
                return m_Owner.BackColor; 
            }

            set
            {
                m_Owner.BackColor = value;
            }
        }

        [Category("Visual Layout"), DescriptionAttribute("Background texture")]
        public string Texture
        {
            get 
            { 
                return ((MainPane)m_Owner).m_TextureName; 
            }
        }
    }
}
