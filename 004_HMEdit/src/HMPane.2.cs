using System;
using System.Windows.Forms;
using System.Drawing;

namespace HMEdit
{
    public class HMPane : PictureBox
    {
        /// <summary>
        /// Clamps a pane location so the zoomed image covers the pane. At image 128, zoom 8, width
        /// 473, X stays within -551 to 0.
        /// </summary>
        public Point CheckLocation(Point p)
        {
            int width = Image.Width * MainFrame.Instance.ZoomFactor;
            int height = Image.Height * MainFrame.Instance.ZoomFactor;
            if (-p.X + Width > width)
            {
                p.X = Width - width;
            }
            if (-p.Y + Height > height)
            {
                p.Y = Height - height;
            }
            // Applied last, so 0 wins when the zoomed image is smaller than the pane.
            p.X = Math.Min(0, p.X);
            p.Y = Math.Min(0, p.Y);
            return p;
        }
    }
}
