/*
 * Shows a small text box near the mouse cursor inside its parent. It starts hidden, appears when
 * UpdateTooltip gets non-empty text and hides on an empty string. Text is measured to size the
 * box, which is placed just below and right of the pointer.
 */
using System.Windows.Forms;

namespace GraphLib.Controls
{
    public partial class GraphPaneTooltip : UserControl
    {
        private string m_CurValue = "";

        public GraphPaneTooltip()
        {
            InitializeComponent();
            Visible = false;
        }

        public void UpdateTooltip(string p_Content)
        {
            // Unchanged text returns early, so the box does not follow the cursor until the text
            // changes.
            if (m_CurValue == p_Content)
                return;

            m_CurValue = p_Content;

            if (m_CurValue == "")
            {
                Hide();
                return;
            }

            m_TextCtl.Text = m_CurValue;

            UpdateSize();
            UpdatePosition();
            Show();
        }

        private void UpdateSize()
        {
            // Adds 10 pixels of padding to each measured dimension.
            var TextSize = TextRenderer.MeasureText(m_CurValue,m_TextCtl.Font);
            Width = TextSize.Width + 10;
            Height = TextSize.Height + 10;
        }

        private void UpdatePosition()
        {
            // Cursor.Position is in screen coordinates, so it is converted to the parent's client
            // space first.
            var Loc = Parent.PointToClient(Cursor.Position);
            Loc.Offset(5,5);

            Location = Loc;
        }
    }
}
