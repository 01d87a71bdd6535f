// Stand-in for the product's framework namespace Telbeno.Zalsatia.Helper, which can't be had: the
// user32 imports and the user's preferences.
namespace Telbeno.Zalsatia.Helper
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Window functions of user32.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
    }

    /// <summary>
    /// The user's preferences.
    /// </summary>
    public class Preferences
    {
        private static readonly Preferences current = new Preferences();

        /// <summary>
        /// Gets the current preferences.
        /// </summary>
        public static Preferences Current
        {
            get { return current; }
        }

        /// <summary>
        /// Gets the id of the current user: the login name.
        /// </summary>
        public string CurrentTelbenoUserId
        {
            get { return Environment.UserName; }
        }
    }
}
