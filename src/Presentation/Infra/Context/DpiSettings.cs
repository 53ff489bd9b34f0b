/*
 * Sets the process DPI awareness, choosing the Win32 call by the label that WindowsVersion.Name
 * derives from the OS version number. Windows 7 and 2008 use SetProcessDPIAware, 8 and 8.1 use the
 * SHCore SetProcessDpiAwareness with the unaware level, and every other version goes through
 * SetProcessDpiAwarenessContext. Any exception, such as a missing DLL entry point, is logged by
 * its message and swallowed, so the caller continues.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Presentation.Infra.Log;

namespace Presentation.Infra.Context
{
	public class DpiSettings
	{
        private static class DpiAwarenessContext
        {
            public const int Unaware = -1;
        }
        private static class DpiAwareness
        {
            public const int Unaware = 0;
        }

        #region ImportDLLMethods

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetProcessDPIAware();

        [DllImport("SHCore.dll", SetLastError = true)]
        private static extern bool SetProcessDpiAwareness(int awareness);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool SetProcessDpiAwarenessContext(IntPtr dpiFlag);

        #endregion

        public static void SetDpiAwareness()
        {
            try
            {
                // Name returns one of the five constants for any version, so one of these cases
                // always runs.
                switch (WindowsVersion.Name)
                {
                    case WindowsVersion.Windows7:
                    case WindowsVersion.Windows2008:
                        SetProcessDPIAware();
                        break;
                    case WindowsVersion.Windows8:
                    case WindowsVersion.Windows81:
                        SetProcessDpiAwareness(DpiAwareness.Unaware);
                        break;
                    case WindowsVersion.Windows10:
                        // The awareness context is a handle; -1 is the unaware context.
                        SetProcessDpiAwarenessContext(new IntPtr(DpiAwarenessContext.Unaware));
                        break;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex.Message);
            }
        }
	}
}
