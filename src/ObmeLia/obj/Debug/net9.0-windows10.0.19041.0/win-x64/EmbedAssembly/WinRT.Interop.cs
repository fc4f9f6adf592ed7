/*
 * Imports the native call that ensures the Windows App Runtime is loaded.
 */
namespace Microsoft.Windows.Foundation.UndockedRegFreeWinRTCS
{
    using global::System;
    using global::System.Runtime.InteropServices;

    internal static class NativeMethods
    {
        /// <summary>
        /// ExactSpelling looks up only this entry name, with no A or W suffix.
        /// </summary>
        [DllImport("Microsoft.WindowsAppRuntime.dll", EntryPoint = "WindowsAppRuntime_EnsureIsLoaded", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern int WindowsAppRuntime_EnsureIsLoaded();
    }
}
