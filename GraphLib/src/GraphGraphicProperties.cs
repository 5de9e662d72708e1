/*
 * Bundles the colours and connection style used to draw graph elements; CopyFrom overwrites all
 * four values from another instance, and ConnectionStyle starts as Direct.
 */
using System.Drawing;


namespace GraphLib
{
    public class GraphGraphicProperties
    {
        public Color ForeColor = Color.DarkGray;
        public Color BackColor = Color.White;
        public Color SelectionColor = Color.LightBlue;
        public ConnectionStyle ConnectionStyle;

        internal void CopyFrom(GraphGraphicProperties p_Props)
        {
            ForeColor = p_Props.ForeColor;
            BackColor = p_Props.BackColor;
            SelectionColor = p_Props.SelectionColor;
            ConnectionStyle = p_Props.ConnectionStyle;
        }
    }
}
