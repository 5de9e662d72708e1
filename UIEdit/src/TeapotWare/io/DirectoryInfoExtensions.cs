using System.IO;

namespace TeapotWare.io
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Copies the folder with its files and subfolders into p_Dest, created when missing.
        /// </summary>
        public static void CopyTo(this DirectoryInfo p_Source, string p_Dest, bool p_Overwrite)
        {
            DirectoryInfo dest = Directory.CreateDirectory(p_Dest);

            foreach (FileInfo file in p_Source.GetFiles())
            {
                file.CopyTo(Path.Combine(dest.FullName, file.Name), p_Overwrite);
            }

            foreach (DirectoryInfo dir in p_Source.GetDirectories())
            {
                dir.CopyTo(Path.Combine(dest.FullName, dir.Name), p_Overwrite);
            }
        }
    }
}
