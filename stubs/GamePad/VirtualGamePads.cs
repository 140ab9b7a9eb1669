// Stand-in for the Xbox 360 controller, a device these machines don't have: when no
// controller is connected at start, it attaches four virtual game controllers (PlayerIndex
// One to Four) to the SDL library that MonoGame loaded, so GamePad.GetState sees connected
// pads. Pads One and Two are driven from the keyboard (the maps below, listed in the README);
// tests press any pad through Set, SetStick and SetTrigger. It refreshes the pads in Draw,
// which runs every frame, since Game1.Update returns early on the title screen and while Start
// is held in the pause menu.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Infected.Stubs
{
    public class VirtualGamePads : DrawableGameComponent
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int NumJoysticks();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate IntPtr JoystickOpen(int deviceIndex);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        // SDL's game controller button order.
        static readonly Buttons[] sdlButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        static readonly Dictionary<Keys, Buttons>[] keyMaps =
        {
            new Dictionary<Keys, Buttons>
            {
                { Keys.W, Buttons.LeftThumbstickUp }, { Keys.A, Buttons.LeftThumbstickLeft },
                { Keys.S, Buttons.LeftThumbstickDown }, { Keys.D, Buttons.LeftThumbstickRight },
                { Keys.I, Buttons.RightThumbstickUp }, { Keys.J, Buttons.RightThumbstickLeft },
                { Keys.K, Buttons.RightThumbstickDown }, { Keys.L, Buttons.RightThumbstickRight },
                { Keys.E, Buttons.A }, { Keys.R, Buttons.B }, { Keys.F, Buttons.X }, { Keys.T, Buttons.Y },
                { Keys.Q, Buttons.LeftShoulder }, { Keys.O, Buttons.RightShoulder },
                { Keys.D1, Buttons.LeftTrigger }, { Keys.D2, Buttons.RightTrigger },
                { Keys.D3, Buttons.Start }, { Keys.D4, Buttons.Back },
                { Keys.F1, Buttons.DPadLeft }, { Keys.F2, Buttons.DPadRight },
                { Keys.F3, Buttons.DPadUp }, { Keys.F4, Buttons.DPadDown }
            },
            new Dictionary<Keys, Buttons>
            {
                { Keys.Home, Buttons.LeftThumbstickUp }, { Keys.Delete, Buttons.LeftThumbstickLeft },
                { Keys.End, Buttons.LeftThumbstickDown }, { Keys.PageDown, Buttons.LeftThumbstickRight },
                { Keys.F11, Buttons.RightThumbstickUp }, { Keys.F9, Buttons.RightThumbstickLeft },
                { Keys.F12, Buttons.RightThumbstickDown }, { Keys.F10, Buttons.RightThumbstickRight },
                { Keys.OemPeriod, Buttons.A }, { Keys.OemQuestion, Buttons.B },
                { Keys.OemSemicolon, Buttons.X }, { Keys.OemQuotes, Buttons.Y },
                { Keys.OemOpenBrackets, Buttons.LeftShoulder }, { Keys.OemCloseBrackets, Buttons.RightShoulder },
                { Keys.OemMinus, Buttons.LeftTrigger }, { Keys.OemPlus, Buttons.RightTrigger },
                { Keys.Insert, Buttons.Start }, { Keys.PageUp, Buttons.Back },
                { Keys.F5, Buttons.DPadLeft }, { Keys.F6, Buttons.DPadRight },
                { Keys.F7, Buttons.DPadUp }, { Keys.F8, Buttons.DPadDown }
            }
        };

        readonly IntPtr[] joysticks = new IntPtr[4];
        readonly Buttons[] pressed = new Buttons[4];
        readonly Vector2[,] sticks = new Vector2[4, 2];
        readonly float[,] triggers = new float[4, 2];
        JoystickSetVirtualButton setButton;
        JoystickSetVirtualAxis setAxis;

        // Joins the stand-in to the game, as Program.Main does; null when a real pad is connected.
        public static VirtualGamePads Join(Game game)
        {
            if (SdlLibrary.Function<NumJoysticks>("SDL_NumJoysticks")() > 0)
                return null;
            VirtualGamePads pads = new VirtualGamePads(game);
            game.Components.Add(pads);
            return pads;
        }

        VirtualGamePads(Game game)
            : base(game)
        {
            JoystickAttachVirtual attach = SdlLibrary.Function<JoystickAttachVirtual>("SDL_JoystickAttachVirtual");
            JoystickOpen open = SdlLibrary.Function<JoystickOpen>("SDL_JoystickOpen");
            setButton = SdlLibrary.Function<JoystickSetVirtualButton>("SDL_JoystickSetVirtualButton");
            setAxis = SdlLibrary.Function<JoystickSetVirtualAxis>("SDL_JoystickSetVirtualAxis");
            for (int i = 0; i < joysticks.Length; i++)
            {
                int device = attach(1, 6, sdlButtons.Length, 0);
                if (device < 0)
                    throw new InvalidOperationException("SDL could not attach a virtual game controller");
                joysticks[i] = open(device);
            }
        }

        // Holds (down) or releases the given buttons of a pad; sticks and triggers named in
        // Buttons (LeftThumbstickLeft, RightTrigger...) go fully over.
        public void Set(PlayerIndex player, Buttons buttons, bool down)
        {
            if (down)
                pressed[(int)player] |= buttons;
            else
                pressed[(int)player] &= ~buttons;
        }

        public void SetStick(PlayerIndex player, bool right, Vector2 value)
        {
            sticks[(int)player, right ? 1 : 0] = value;
        }

        public void SetTrigger(PlayerIndex player, bool right, float value)
        {
            triggers[(int)player, right ? 1 : 0] = value;
        }

        public override void Draw(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int pad = 0; pad < joysticks.Length; pad++)
            {
                Buttons buttons = pressed[pad];
                if (pad < keyMaps.Length)
                {
                    foreach (KeyValuePair<Keys, Buttons> key in keyMaps[pad])
                    {
                        if (keyboard.IsKeyDown(key.Key))
                            buttons |= key.Value;
                    }
                }

                for (int b = 0; b < sdlButtons.Length; b++)
                    setButton(joysticks[pad], b, (byte)((buttons & sdlButtons[b]) != 0 ? 1 : 0));

                Vector2 left = sticks[pad, 0] + Direction(buttons, Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight, Buttons.LeftThumbstickUp, Buttons.LeftThumbstickDown);
                Vector2 right = sticks[pad, 1] + Direction(buttons, Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight, Buttons.RightThumbstickUp, Buttons.RightThumbstickDown);
                // SDL's +Y is down.
                setAxis(joysticks[pad], 0, Axis(left.X));
                setAxis(joysticks[pad], 1, Axis(-left.Y));
                setAxis(joysticks[pad], 2, Axis(right.X));
                setAxis(joysticks[pad], 3, Axis(-right.Y));
                // A trigger's axis runs from -32768 (released) to 32767 (fully pressed).
                setAxis(joysticks[pad], 4, Axis((buttons & Buttons.LeftTrigger) != 0 ? 1f : triggers[pad, 0] * 2 - 1));
                setAxis(joysticks[pad], 5, Axis((buttons & Buttons.RightTrigger) != 0 ? 1f : triggers[pad, 1] * 2 - 1));
            }
        }

        static Vector2 Direction(Buttons buttons, Buttons left, Buttons right, Buttons up, Buttons down)
        {
            Vector2 direction = Vector2.Zero;
            if ((buttons & left) != 0) direction.X -= 1;
            if ((buttons & right) != 0) direction.X += 1;
            if ((buttons & up) != 0) direction.Y += 1;
            if ((buttons & down) != 0) direction.Y -= 1;
            return direction;
        }

        static short Axis(float value)
        {
            return (short)Math.Round(MathHelper.Clamp(value, -1f, 1f) * 32767.5f - 0.5f);
        }
    }
}
