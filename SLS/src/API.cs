/*
 * Wraps a native licensing library for managed callers. Each public method copies its string
 * arguments into StringBuilder buffers, picks the 32-bit or 64-bit import by
 * Environment.Is64BitProcess, and forwards to the matching export, which both DLLs expose by
 * ordinal. The property and release calls take a UInt32 licence handle. Property text is read in
 * two steps, a size query followed by a fetch into a buffer sized from it, and request creation
 * follows a similar length-then-fill sequence. Result codes carry a level in bits 12 to 15, which
 * the SLSIS helpers decode.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SLS
{
    /// <summary>
    /// Every member is static, so the class holds no per-instance state. The Definitions region
    /// holds result codes and their level helpers, and the Functions region holds the interop
    /// declarations and their wrappers.
    /// </summary>
    public class API
    {
        #region Definitions

        // Log levels
        public static int SLSLOGLEVEL_INFO = 0;
        /// <summary>
        /// The warning level sits in bit 12 (0x1000). Warning codes below add offsets under 0x1000,
        /// so masking with 0xF000 still returns exactly this value.
        /// </summary>
        public static int SLSLOGLEVEL_WARNING = 0xFFF + 1; /* 0x1000 */
        /// <summary>
        /// The error level is 0x2000. Every error code adds an offset below 0x1000, so its masked
        /// top nibble stays 0x2000.
        /// </summary>
        public static int SLSLOGLEVEL_ERROR = 0x1FFF + 1; /* 0x2000 */

        // Properties
        public static string SLSPROP_PRODUCTID = "__ProductID";
        public static string SLSPROP_PRODUCTNAME = "__ProductName";
        public static string SLSPROP_DTL = "__DaysToLive";
        public static string SLSPROP_EXPIRATIONDATE = "__ExpirationDate";
        public static string SLSPROP_TEMPLATENAME = "__TemplateName";

        // Errors
        public static int SLSERR_LICENSE_BASE_NOT_WRITABLE = SLSLOGLEVEL_ERROR + 0x100;
        /// <summary>
        /// For example, 0x2000 + 0x200 = 0x2200, and 0x2200 &amp; 0xF000 = 0x2000, so SLSISERROR
        /// returns true.
        /// </summary>
        public static int SLSERR_INCONSISTANT_SYSTEM_TIME = SLSLOGLEVEL_ERROR + 0x200;
        /// <summary>
        /// Offsets from 0x001 upward give 0x2001 to 0x2007. These stay distinct from the 0x2100 and
        /// 0x2200 codes above.
        /// </summary>
        public static int SLSERR_EXPIRED_LICENSE = SLSLOGLEVEL_ERROR + 0x001;
        public static int SLSERR_DTL_EXPIRED = SLSLOGLEVEL_ERROR + 0x002;
        public static int SLSERR_INCOMPATIBLE_HID = SLSLOGLEVEL_ERROR + 0x003;
        public static int SLSERR_INCOMPATIBLE_PRODUCTID = SLSLOGLEVEL_ERROR + 0x004;
        public static int SLSERR_EXPIRED_CONTAINER = SLSLOGLEVEL_ERROR + 0x005;
        public static int SLSERR_LICENSE_NOT_AVAILABLE = SLSLOGLEVEL_ERROR + 0x006;
        public static int SLSERR_SLS_SIGNATURE = SLSLOGLEVEL_ERROR + 0x007;

        // Infos
        public static int SLSINFO_LICENSE_LOADED = SLSLOGLEVEL_INFO + 1;
        /// <summary>
        /// Info codes are 1 to 4. Masked with 0xF000 they give 0, which matches SLSLOGLEVEL_INFO.
        /// </summary>
        public static int SLSINFO_LICENSE_INSTALLED = SLSLOGLEVEL_INFO + 2;
        public static int SLSINFO_LICENSE_RETRIEVED = SLSLOGLEVEL_INFO + 3;
        public static int SLSINFO_LICENSE_RETRIEVED_FROM_DONGLE = SLSLOGLEVEL_INFO + 4;

        // Warnings
        public static int SLSWARNING_CANNOT_LOAD_INDEX = SLSLOGLEVEL_WARNING + 1;
        /// <summary>
        /// Warning codes run from 0x1001 to 0x1005, all inside the 0x1000 band.
        /// </summary>
        public static int SLSWARNING_DEBUGGER_ATTACHED = SLSLOGLEVEL_WARNING + 2;
        public static int SLSWARNING_CALLINGAPP_NOT_SIGNED = SLSLOGLEVEL_WARNING + 3;
        public static int SLSWARNING_CALLINGAPP_NOT_VERIFIED = SLSLOGLEVEL_WARNING + 4;
        public static int SLSWARNING_CALLINGAPP_DIGEST_ERROR = SLSLOGLEVEL_WARNING + 5;

        // Utilities
        public static bool SLSISERROR(int p_Code)
        {
            // Only bits 12 to 15 are compared, and higher bits are masked away as well. So 0x12001
            // & 0xF000 = 0x2000, and it still counts as an error.
            return (p_Code & 0xF000) == SLSLOGLEVEL_ERROR;
        }
        public static bool SLSISWARNING(int p_Code)
        {
            // A code whose masked bits equal 0x1000 is a warning. For example, 0x1003 & 0xF000 =
            // 0x1000.
            return (p_Code & 0xF000) == SLSLOGLEVEL_WARNING;
        }
        public static bool SLSISINFO(int p_Code)
        {
            // Zero counts as info, as does any code with bits 12 to 15 clear, for example 0x0FFF.
            return (p_Code & 0xF000) == SLSLOGLEVEL_INFO;
        }

        #endregion

        #region Functions

        /********************************/
        // Native calls
        /********************************/
        [DllImport("sls.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#16", SetLastError = false)]
        static extern int SLSGetPropertySizeW32(UInt32 p_Handle, StringBuilder p_Name);

        /// <summary>
        /// Each export is declared twice, once per DLL. Because P/Invoke loads a DLL on first call,
        /// only the DLL picked by Is64BitProcess is ever loaded. Entry points are bound by export
        /// ordinal, not by name.
        /// </summary>
        [DllImport("sls64.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#16", SetLastError = false)]
        static extern int SLSGetPropertySizeW64(UInt32 p_Handle, StringBuilder p_Name);

        /// <summary>
        /// CharSet.Unicode marshals both builders as UTF-16. The I1 return attribute maps a
        /// one-byte native boolean to bool.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#15", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSGetProperty32(UInt32 p_Handle, StringBuilder p_Name, StringBuilder p_Dest);

        [DllImport("sls64.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#15", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSGetProperty64(UInt32 p_Handle, StringBuilder p_Name, StringBuilder p_Dest);

        /// <summary>
        /// No string is passed here, so the Ansi charset has no effect on this call.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#1", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSRelease32(UInt32 p_Handle);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#1", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSRelease64(UInt32 p_Handle);

        /// <summary>
        /// The product id goes out as an Ansi string, while the property calls use Unicode. The
        /// wrappers hide this difference from callers.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#5", SetLastError = false)]
        static extern UInt32 SLSGetLicense32(StringBuilder p_ProductID);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#5", SetLastError = false)]
        static extern UInt32 SLSGetLicense64(StringBuilder p_ProductID);

        /// <summary>
        /// This variant takes the product id as four 32-bit values instead of a string.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#18", SetLastError = false)]
        static extern UInt32 SLSGetLicenseExt32(UInt32 p_ProductID1, UInt32 p_ProductID2, UInt32 p_ProductID3, UInt32 p_ProductID4);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#18", SetLastError = false)]
        static extern UInt32 SLSGetLicenseExt64(UInt32 p_ProductID1, UInt32 p_ProductID2, UInt32 p_ProductID3, UInt32 p_ProductID4);

        /// <summary>
        /// The caller supplies both the buffer and its size. SLSGetHardwareID passes the builder's
        /// capacity as that size.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#4", SetLastError = false)]
        static extern UInt32 SLSGetHardwareID32(StringBuilder p_HID, Int32 p_HIDSize);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#4", SetLastError = false)]
        static extern UInt32 SLSGetHardwareID64(StringBuilder p_HID, Int32 p_HIDSize);

        /// <summary>
        /// The force flag is marshalled as a single byte (I1), matching the bool return convention
        /// used elsewhere.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#14", SetLastError = false)]
        static extern UInt32 SLSInstall32(StringBuilder p_Path, StringBuilder p_Pass, [MarshalAs(UnmanagedType.I1)]bool p_Force);

        [DllImport("sls64.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#14", SetLastError = false)]
        static extern UInt32 SLSInstall64(StringBuilder p_Path, StringBuilder p_Pass, [MarshalAs(UnmanagedType.I1)]bool p_Force);
        
        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#17", SetLastError = false)]
        static extern UInt32 SLSInstallFromString32(StringBuilder p_license, StringBuilder p_Pass);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#17", SetLastError = false)]
        static extern UInt32 SLSInstallFromString64(StringBuilder p_license, StringBuilder p_Pass);

        /// <summary>
        /// The delegate is marshalled to a native function pointer. The caller must keep the
        /// delegate referenced while it is registered, because the pointer alone does not keep it
        /// alive for the garbage collector.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#11", SetLastError = false)]
        static extern UInt32 SLSRegisterNotificationHandler32([MarshalAs(UnmanagedType.FunctionPtr)] SLSNotificationCB p_CB);

        [DllImport("sls64.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#11", SetLastError = false)]
        static extern UInt32 SLSRegisterNotificationHandler64([MarshalAs(UnmanagedType.FunctionPtr)] SLSNotificationCB p_CB);

        [DllImport("sls.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#12", SetLastError = false)]
        static extern UInt32 SLSReleaseNotificationHandler32([MarshalAs(UnmanagedType.FunctionPtr)] SLSNotificationCB p_CB);

        [DllImport("sls64.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#12", SetLastError = false)]
        static extern UInt32 SLSReleaseNotificationHandler64([MarshalAs(UnmanagedType.FunctionPtr)] SLSNotificationCB p_CB);

        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#8", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSRevoke32(StringBuilder p_ProductID);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#8", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSRevoke64(StringBuilder p_ProductID);
        
        /// <summary>
        /// Dest may be null with DestSize 0. SLSCreateRequest relies on this to ask for the needed
        /// length before allocating.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#20", SetLastError = false)]
        static extern UInt32 SLSCreateRequest32(StringBuilder p_ProductID, StringBuilder p_Name, StringBuilder p_Email, StringBuilder p_Content, StringBuilder p_Dest, UInt32 p_DestSize, [MarshalAs(UnmanagedType.I1)]bool p_PostOnServer);

        [DllImport("sls64.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#20", SetLastError = false)]
        static extern UInt32 SLSCreateRequest64(StringBuilder p_ProductID, StringBuilder p_Name, StringBuilder p_Email, StringBuilder p_Content, StringBuilder p_Dest, UInt32 p_DestSize, [MarshalAs(UnmanagedType.I1)]bool p_PostOnServer);

        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#22", SetLastError = false)]
        static extern UInt32 SLSRetrieveLicense32(StringBuilder p_ProductID);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#22", SetLastError = false)]
        static extern UInt32 SLSRetrieveLicense64(StringBuilder p_ProductID);

        /// <summary>
        /// The flag and the result both cross as one-byte booleans.
        /// </summary>
        [DllImport("sls.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#25", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSGenerateMinidumpOnException32([MarshalAs(UnmanagedType.I1)]bool p_Generate);

        [DllImport("sls64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, EntryPoint = "#25", SetLastError = false)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SLSGenerateMinidumpOnException64([MarshalAs(UnmanagedType.I1)]bool p_Generate);
        /********************************/

        public static string SLSGetProperty(UInt32 p_Handle, string p_Name)
        {
            // This overload drops the success flag. It returns an empty string whenever the size
            // query is not positive.
            string l_Dest = "";
            SLSGetProperty(p_Handle, p_Name, out l_Dest);
            return l_Dest;
        }
        public static bool SLSGetProperty(UInt32 p_Handle, string p_Name, out string p_Dest)
        {
            bool l_Ret = false;
            p_Dest = "";
            // This builder is used only for the fetch. SLSGetPropertySizeW builds its own copy
            // from p_Name.
            StringBuilder l_Name = new StringBuilder(p_Name);
            // The size query runs first, and only a positive size leads to the fetch. On zero or a
            // negative size, p_Dest stays empty and the method returns false.
            int l_Size = SLSGetPropertySizeW(p_Handle, p_Name);
            if (l_Size > 0)
            {
                // Capacity is the reported size plus two spare characters. For example, a size of
                // 10 gives a capacity of 12.
                StringBuilder l_Dest = new StringBuilder(l_Size + 2);
                if (Environment.Is64BitProcess)
                    SLSGetProperty64(p_Handle, l_Name, l_Dest);
                else
                    SLSGetProperty32(p_Handle, l_Name, l_Dest);

                p_Dest = l_Dest.ToString();
                l_Ret = true;
            }
            return l_Ret;
        }


        public static string SLSGetHardwareID()
        {
            // The buffer is a fixed 256 characters, and its capacity is passed as the limit. The
            // native UInt32 result is not returned, so callers get only the text written into the
            // buffer.
            StringBuilder l_Dest = new StringBuilder(256);
            if (Environment.Is64BitProcess)
                SLSGetHardwareID64(l_Dest, l_Dest.Capacity);
            else
                SLSGetHardwareID32(l_Dest, l_Dest.Capacity);

            return l_Dest.ToString();
        }

        public static UInt32 SLSInstallFromString(string p_License)
        {
            // The password argument is always an empty builder here. SLSInstall is the form that
            // takes a password, along with a file path and a force flag.
            if (Environment.Is64BitProcess)
                return SLSInstallFromString64(new StringBuilder(p_License), new StringBuilder(""));
            else
                return SLSInstallFromString32(new StringBuilder(p_License), new StringBuilder(""));
        }
        public static int SLSGetPropertySizeW(UInt32 p_Handle, string p_Name)
        {
            // The name is marshalled as UTF-16 and the size comes back as a signed int.
            // SLSGetProperty treats only values above zero as present.
            StringBuilder l_Name = new StringBuilder(p_Name);
            if (Environment.Is64BitProcess)
                return SLSGetPropertySizeW64(p_Handle, l_Name);
            else
                return SLSGetPropertySizeW32(p_Handle, l_Name);
        }
        public static bool SLSRelease(UInt32 p_Handle)
        {
            // This returns the native success flag unchanged.
            if (Environment.Is64BitProcess)
                return SLSRelease64(p_Handle);
            else
                return SLSRelease32(p_Handle);
        }
        public static UInt32 SLSGetLicense(string p_ProductID)
        {
            // The product id is copied into an Ansi-marshalled builder, and the native UInt32
            // result is returned as is.
            StringBuilder l_ProductID = new StringBuilder(p_ProductID);
            if (Environment.Is64BitProcess)
                return SLSGetLicense64(l_ProductID);
            else
                return SLSGetLicense32(l_ProductID);
        }
        public static UInt32 SLSGetLicenseExt(UInt32 p_ProductID1, UInt32 p_ProductID2, UInt32 p_ProductID3, UInt32 p_ProductID4)
        {
            // The four parts are forwarded in order with no conversion.
            if (Environment.Is64BitProcess)
                return SLSGetLicenseExt64(p_ProductID1, p_ProductID2, p_ProductID3, p_ProductID4);
            else
                return SLSGetLicenseExt32(p_ProductID1, p_ProductID2, p_ProductID3, p_ProductID4);
        }
        public static UInt32 SLSInstall(string p_Path, string p_Pass, bool p_Force)
        {
            StringBuilder l_Path = new StringBuilder(p_Path);
            StringBuilder l_Pass = new StringBuilder(p_Pass);
            // The path and password are marshalled as UTF-16 and p_Force as one byte. The native
            // UInt32 result is returned directly.
            if (Environment.Is64BitProcess)
                return SLSInstall64(l_Path, l_Pass, p_Force);
            else
                return SLSInstall32(l_Path, l_Pass, p_Force);
        }
        public static UInt32 SLSRetrieveLicense(string p_ProductID)
        {
            // Same marshalling as SLSGetLicense: an Ansi product id and a raw UInt32 result.
            StringBuilder l_ProductID = new StringBuilder(p_ProductID);
            if (Environment.Is64BitProcess)
                return SLSRetrieveLicense64(l_ProductID);
            else
                return SLSRetrieveLicense32(l_ProductID);
        }
        public static bool SLSRevoke(string p_ProductID)
        {
            // The product id is marshalled as Ansi, and the native one-byte bool comes back as the
            // result.
            StringBuilder l_ProductID = new StringBuilder(p_ProductID);
            if (Environment.Is64BitProcess)
                return SLSRevoke64(l_ProductID);
            else
                return SLSRevoke32(l_ProductID);
        }
        public static UInt32 SLSRegisterNotificationHandler(SLSNotificationCB p_CB)
        {
            // The native status comes back unchanged. The delegate passed here must stay
            // referenced until SLSReleaseNotificationHandler is called with it.
            if (Environment.Is64BitProcess)
                return SLSRegisterNotificationHandler64(p_CB);
            else
                return SLSRegisterNotificationHandler32(p_CB);
        }
        public static UInt32 SLSReleaseNotificationHandler(SLSNotificationCB p_CB)
        {
            // The release call receives the delegate in the same way as registration and returns
            // the native status.
            if (Environment.Is64BitProcess)
                return SLSReleaseNotificationHandler64(p_CB);
            else
                return SLSReleaseNotificationHandler32(p_CB);
        }
        /// <summary>
        /// Builds a request. When p_PostOnServer is false, the generated text is returned through
        /// p_Dest, and the native result of the final call is the return value.
        /// </summary>
        public static UInt32 SLSCreateRequest(string p_ProductID, string p_Name, string p_Email, string p_Content, out string p_Dest, bool p_PostOnServer)
        {
            StringBuilder l_Name = new StringBuilder(p_Name);
            StringBuilder l_Email = new StringBuilder(p_Email);
            StringBuilder l_ProductID = new StringBuilder(p_ProductID);
            StringBuilder l_Content = new StringBuilder(p_Content);
            StringBuilder l_Dest = null;
            UInt32 l_Ret = 0;
            p_Dest = "";
            // In the receive case there are two calls. The first, with a null buffer and size 0,
            // returns the length required.
            if (!p_PostOnServer) // we want to receive the license
            {
                if (Environment.Is64BitProcess)
                    l_Ret = SLSCreateRequest64(l_ProductID, l_Name, l_Email, l_Content, null, 0, false);
                else
                    l_Ret = SLSCreateRequest32(l_ProductID, l_Name, l_Email, l_Content, null, 0, false);
                // The buffer holds the returned length plus one character. For example, 120 gives
                // a capacity of 121, while the second call still receives DestSize 120.
                l_Dest = new StringBuilder((int)l_Ret + 1);
            }
            // When posting, l_Dest is still null and l_Ret is still 0. So this single call goes
            // out with no buffer, size 0 and the post flag set.
            if (Environment.Is64BitProcess)
                l_Ret = SLSCreateRequest64(l_ProductID, l_Name, l_Email, l_Content, l_Dest, l_Ret, p_PostOnServer);
            else
                l_Ret = SLSCreateRequest32(l_ProductID, l_Name, l_Email, l_Content, l_Dest, l_Ret, p_PostOnServer);

            // Text is copied out only in the receive case. After posting, p_Dest stays empty.
            if (l_Dest != null)
                p_Dest = l_Dest.ToString();
            return l_Ret;
        }

        /********************************/
        // Native Callback
        /********************************/
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SLSNotificationCB(UInt32 p_Code, UInt32 p_LicHandle, StringBuilder p_Msg, UInt32 p_Tag);

        /// <summary>
        /// Forwards the flag to the matching DLL and returns its one-byte boolean result.
        /// </summary>
        public static bool SLSGenerateMinidumpOnException(bool p_Generate)
        {
            bool l_Ret = false;
            if (Environment.Is64BitProcess)
                l_Ret = SLSGenerateMinidumpOnException64(p_Generate);
            else
                l_Ret = SLSGenerateMinidumpOnException32(p_Generate);

            return l_Ret;
        }

        #endregion
    }
}
