/*
 * Keeps copied editor objects in an in-memory dictionary keyed by string, shared through one
 * static instance. SetData adds or replaces the entry for a key and also puts string values on the
 * Windows clipboard. GetData returns null for a missing key.
 */
using System;
using System.Collections.Generic;
using NoScriptEd.Controls;
using System.Windows.Forms;

namespace NoScriptEd.Base
{
    class NSEClipboardManager
    {
        public void Clear()
        {
            m_InternalClipboard.Clear();
        }

        public bool Contains(string p_Key)
        {
            return m_InternalClipboard.ContainsKey(p_Key);
        }

        public Object GetData(string p_Key)
        {
            Object lReturnValue = null;
            if (m_InternalClipboard.ContainsKey(p_Key))
            {
                lReturnValue = m_InternalClipboard[p_Key];
            }
            return lReturnValue;
        }

        public void SetData(string p_Key, Object p_Obj)
        {
            m_InternalClipboard[p_Key] = p_Obj;
            // The type must be exactly string for the value to reach the OS clipboard. A null
            // p_Obj throws here, after it has already been stored under the key.
            if (p_Obj.GetType().Equals(typeof(string)))
            {
                //We copy strings to the OS Clipboard so we pasting in external text editors
                Clipboard.SetText(p_Obj as string);
            }
        }

        internal static NSEClipboardManager Instance = new NSEClipboardManager();

        Dictionary<string, Object> m_InternalClipboard = new Dictionary<string, object>();
    }
}
