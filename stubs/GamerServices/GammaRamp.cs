// Stand-in for XNA 3.1's gamma ramp (GammaRamp, GraphicsDevice.GetGammaRamp/SetGammaRamp),
// which MonoGame lacks: the ramp is applied to the game's window through SDL.
using System;
using System.Runtime.InteropServices;
using Infected.Stubs;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Gets and sets the current OpenGL window's gamma ramp through SDL, one 256-entry array per
    /// channel.
    /// </summary>
    public class GammaRamp
    {
        internal readonly ushort[] Red = new ushort[256];
        internal readonly ushort[] Green = new ushort[256];
        internal readonly ushort[] Blue = new ushort[256];

        public void SetRed(short[] values) { Copy(values, Red); }
        public void SetGreen(short[] values) { Copy(values, Green); }
        public void SetBlue(short[] values) { Copy(values, Blue); }

        static void Copy(short[] from, ushort[] to)
        {
            for (int i = 0; i < to.Length; i++)
                to[i] = (ushort)from[i];
        }
    }

    public static class GammaRampExtensions
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate IntPtr GetCurrentWindow();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int WindowGammaRamp(IntPtr window, ushort[] red, ushort[] green, ushort[] blue);

        public static GammaRamp GetGammaRamp(this GraphicsDevice device)
        {
            GammaRamp ramp = new GammaRamp();
            SdlLibrary.Function<WindowGammaRamp>("SDL_GetWindowGammaRamp")(Window(), ramp.Red, ramp.Green, ramp.Blue);
            return ramp;
        }

        public static void SetGammaRamp(this GraphicsDevice device, bool calibrate, GammaRamp ramp)
        {
            // Both the device and calibrate are ignored here, unlike XNA, which applies
            // calibration when calibrate is true.
            SdlLibrary.Function<WindowGammaRamp>("SDL_SetWindowGammaRamp")(Window(), ramp.Red, ramp.Green, ramp.Blue);
        }

        static IntPtr Window()
        {
            return SdlLibrary.Function<GetCurrentWindow>("SDL_GL_GetCurrentWindow")();
        }
    }
}
