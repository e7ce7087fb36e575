using System;
using System.Runtime.InteropServices;

namespace Sweep
{
    internal class UnsafeNativeMethods
    {
        /// <summary>The winmm.dll PlaySound function.</summary>
        [DllImport("winmm.dll", EntryPoint = "PlaySound")]
        internal static extern short PlaySound(string fileName, short Module, short Flags);
        private UnsafeNativeMethods() { }
    }
}
