using System.Windows.Forms;

namespace GTCore
{
    /// <summary>
    /// The suite's licence check, through the licence service (SLS).
    /// </summary>
    public static class GTHelper
    {
        /// <summary>
        /// The product whose licence is asked for: the running program.
        /// </summary>
        public static string ProductID
        {
            get { return Application.ProductName; }
        }

        /// <summary>
        /// Asks SLS for the product's licence; true when one was granted.
        /// </summary>
        public static bool LoadAndCheckLicense()
        {
            return SLS.API.SLSGetLicense(ProductID) != 0;
        }

        /// <summary>
        /// The text of an SLS result code, for messages.
        /// </summary>
        internal static string CodeText(uint p_Code)
        {
            return string.Format("SLS error 0x{0:X4}", p_Code);
        }
    }
}
