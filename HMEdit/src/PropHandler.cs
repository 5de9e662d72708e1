/*
 * Exposes editor settings as properties tagged with System.ComponentModel Description and Category
 * attributes, which a property grid uses for help text and grouping. Most properties hold no state
 * here and forward reads and writes to objects on MainFrame.Instance. ControllerType is the
 * exception and is stored in this object. The WaterLevel and ZoomFactor setters redraw the
 * heightmap after storing the new value.
 */
using System.ComponentModel;

namespace HMEdit
{
    public class PropHandler
    {
        [Description("Defines how the brush will affect the heightmap (left click)"), Category("Brush")]
        public PencilMode Mode
        {
            get { return MainFrame.Instance.m_Pencil.Mode; }
            set { MainFrame.Instance.m_Pencil.Mode = value; }
        }

        [Description("Defines how the brush will affect the heightmap (right click)"), Category("Brush")]
        public PencilMode ModeAlt
        {
            // Right-click mode goes to m_AltPencil, while Strength, Size and Attenuation below
            // write only to m_Pencil.
            get { return MainFrame.Instance.m_AltPencil.Mode; }
            set { MainFrame.Instance.m_AltPencil.Mode = value; }
        }

        [Description("Strength of the strokes"), Category("Brush")]
        public int Strength
        {
            get { return MainFrame.Instance.m_Pencil.Strength; }
            set { MainFrame.Instance.m_Pencil.Strength = value; }
        }

        [Description("Size of the brush. You can also use the mousewheel to modify this value"), Category("Brush")]
        public int Size
        {
            get { return MainFrame.Instance.m_Pencil.Size; }
            set { MainFrame.Instance.m_Pencil.Size = value; }
        }

        [Description("Attenuation of the brush"), Category("Brush")]
        public int Attenuation
        {
            get { return MainFrame.Instance.m_Pencil.Attenuation; }
            set { MainFrame.Instance.m_Pencil.Attenuation = value; }
        }

        [Description("Level of the water. 0 to disable water."), Category("Water")]
        public int WaterLevel
        {
            get { return MainFrame.Instance.m_HM.WaterLevel; }
            set
            {
                MainFrame.Instance.m_HM.WaterLevel = value;
                // The refresh runs after the store, so the redraw sees the new water level.
                MainFrame.Instance.RefreshHM();
            }
        }

        [Description("How to control the camera in the player"), Category("Player")]
        public HMControllerType ControllerType { get; set; }

        [Description("Zoom factor. Ctrl+MouseWheel to change this value"), Category("Editor")]
        public ZoomFactorValue ZoomFactor
        {
            // A stored int with no matching member still casts: 3 becomes ZoomFactorValue 3 with
            // no name.
            get { return (ZoomFactorValue)MainFrame.Instance.ZoomFactor; }
            set
            {
                // Each member's value is the multiplier itself, so x8 stores 8.
                MainFrame.Instance.ZoomFactor = (int)value;
                MainFrame.Instance.RefreshHM();
            }
        }
    }
}
