using System;
using System.Runtime.InteropServices;

namespace Sweep
{
    internal class UnsafeNativeMethods
    {
        /// <summary>PlaySound's flag that names a sound file by its path.</summary>
        internal const int SND_FILENAME = 0x00020000;
        /// <summary>The winmm.dll PlaySound function.</summary>
        [DllImport("winmm.dll", EntryPoint = "PlaySound")]
        internal static extern int PlaySound(string fileName, IntPtr Module, int Flags);
        private UnsafeNativeMethods() { }
    }
}
