using System.Windows.Forms;
using System.Drawing;

namespace HMEdit
{
    /// <summary>
    /// Thumbnail of the heightmap
    /// </summary>
    public class HMThumbnail : PictureBox
    {
        public HMThumbnail()
        {
            Paint += new PaintEventHandler(OnDrawBox);
        }

        /// <summary>
        /// Draws red lines around the part of the map shown in the pane. With Left -551, map 128,
        /// zoom 8, pane 473: cx = 551 × 128 / 8 / 473 = 18, and cw = 165 / 8 = 20.
        /// </summary>
        private void OnDrawBox(object sender, PaintEventArgs e)
        {
            // No outline is drawn while no MainFrame exists.
            if (MainFrame.Instance == null)
                return;

            // current position's outline
            int cx = MainFrame.Instance.m_HMCtl.Left * -1 * MainFrame.Instance.m_HM.Width / MainFrame.Instance.ZoomFactor / MainFrame.Instance.m_HMCtl.Width;
            int cy = MainFrame.Instance.m_HMCtl.Top * -1 * MainFrame.Instance.m_HM.Height / MainFrame.Instance.ZoomFactor / MainFrame.Instance.m_HMCtl.Height;
            int cw = Width / MainFrame.Instance.ZoomFactor;
            int ch = Height / MainFrame.Instance.ZoomFactor;

            Pen p = new Pen(Color.Red, 2);
            e.Graphics.DrawLine(p, cx, 0, cx, Height);
            e.Graphics.DrawLine(p, cx + cw, 0, cx + cw, Height);
            e.Graphics.DrawLine(p, 0, cy, Width, cy);
            e.Graphics.DrawLine(p, 0, cy + ch, Width, cy + ch);
        }
    }
}
