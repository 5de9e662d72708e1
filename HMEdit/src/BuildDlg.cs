using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace HMEdit
{
    /// <summary>
    /// Builds the map into an XNA asset with AssetsBuilder and runs it in WorldPlayer, as Action
    /// says. Its work files live in tmp/hmedit under the start folder. OK means the asset was
    /// built.
    /// </summary>
    public class BuildDlg : Form
    {
        public BuildDlgAction Action = BuildDlgAction.BuildAndRun;

        private TextBox m_LogCtl = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private string m_WorkPath = Path.Combine(Application.StartupPath, "tmp", "hmedit");

        public BuildDlg()
        {
            Text = "Build and run";
            ClientSize = new Size(480, 240);
            m_LogCtl.SetBounds(10, 10, 460, 190);
            Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(395, 208) };
            Controls.AddRange(new Control[] { m_LogCtl, close });
            CancelButton = close;
            Shown += new EventHandler(OnShown);
        }

        private void OnShown(object sender, EventArgs e)
        {
            Refresh();
            bool built = File.Exists(Path.Combine(m_WorkPath, "content", "hm.png.xnb"));
            if ((Action & BuildDlgAction.Build) != 0)
            {
                built = Build();
            }
            if (built && (Action & BuildDlgAction.Run) != 0)
            {
                Run();
            }
            if (built)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Saves the map's heights as hm.png and builds content/hm.png.xnb from it.
        /// </summary>
        private bool Build()
        {
            string content = Path.Combine(m_WorkPath, "content");
            if (Directory.Exists(content))
            {
                Directory.Delete(content, true);
            }
            Directory.CreateDirectory(m_WorkPath);
            string png = Path.Combine(m_WorkPath, "hm.png");
            MainFrame.Instance.m_HM.SaveToFile(png);

            Log("Building " + png);
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(Application.StartupPath, "AssetsBuilder.exe"),
                "-output_dir \"" + content + "\" \"" + png + "\"");
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            try
            {
                using (Process builder = Process.Start(info))
                {
                    // Both pipes are drained at once, so a full one cannot stall the builder.
                    System.Threading.Tasks.Task<string> errors = builder.StandardError.ReadToEndAsync();
                    Log(builder.StandardOutput.ReadToEnd() + errors.Result);
                    builder.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }

            bool built = File.Exists(Path.Combine(content, "hm.png.xnb"));
            Log(built ? "Built hm.png.xnb" : "The map could not be built.");
            return built;
        }

        /// <summary>
        /// Writes the world file of the built map and starts WorldPlayer on it.
        /// </summary>
        private void Run()
        {
            string world = Path.Combine(m_WorkPath, "world.xml");
            File.WriteAllText(world, string.Format("<world map=\"content/hm.png.xnb\" water_level=\"{0}\" controller=\"{1}\" />",
                MainFrame.Instance.m_HM.WaterLevel, MainFrame.Instance.m_PropHandler.ControllerType));
            Log("Running " + world);
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(Application.StartupPath, "WorldPlayer.exe"), "\"" + world + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = m_WorkPath;
            Process.Start(info);
        }

        private void Log(string p_Text)
        {
            m_LogCtl.AppendText(p_Text.Trim() + Environment.NewLine);
        }
    }
}
