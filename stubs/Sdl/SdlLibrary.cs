// Stand-in support: reaches the SDL2 library that MonoGame itself loaded (its internal type
// Sdl keeps the handle in the static field NativeLibrary), so the stand-ins for the Xbox 360
// controller and XNA's gamma ramp act on the same SDL that MonoGame runs.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;

namespace Infected.Stubs
{
    static class SdlLibrary
    {
        static IntPtr handle;

        public static IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero)
                {
                    Type sdl = typeof(Game).Assembly.GetType("Sdl", true);
                    handle = (IntPtr)sdl.GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
                }
                return handle;
            }
        }

        public static T Function<T>(string name) where T : Delegate
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(Handle, name));
        }
    }
}
