// WndProcHook: hands a hooked window's message to the stored handler.
using System.Windows.Forms;

namespace AssemblyMetadata
{
    internal sealed partial class WndProcHook
    {
        /// <summary>The stored handler's answer, or 0 (pass the message on) when none is set.</summary>
        private int CallWndProcHandler(ref Message m)
        {
            if (m_AppProcHandler == null)
            {
                return 0;
            }
            return m_AppProcHandler(ref m);
        }
    }
}
