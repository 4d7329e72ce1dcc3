// Test helper: presses controller buttons in-process through SDL's virtual joystick, which
// MonoGame then reports as the connected GamePad for PlayerIndex.One.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AvatarCashDash.Tests
{
    public enum PadButton
    {
        A, B, X, Y, Back, Guide, Start, LeftStick, RightStick,
        LeftShoulder, RightShoulder, DPadUp, DPadDown, DPadLeft, DPadRight
    }

    public enum PadAxis
    {
        LeftX, LeftY, RightX, RightY, LeftTrigger, RightTrigger
    }

    public class VirtualPad
    {
        const string Sdl = "libSDL2-2.0.so.0";

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern Guid SDL_JoystickGetDeviceGUID(int deviceIndex);
        [DllImport(Sdl)] static extern void SDL_JoystickGetGUIDString(Guid guid, byte[] text, int length);
        [DllImport(Sdl)] static extern int SDL_GameControllerAddMapping(string mapping);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();

        readonly IntPtr joystick;

        /// <summary>
        /// Attaches the pad; SDL must already be initialised (a Game has been created).
        /// </summary>
        public VirtualPad()
        {
            int index = SDL_JoystickAttachVirtual(2, 6, 15, 0);
            if (index < 0)
                throw new InvalidOperationException("SDL could not attach a virtual joystick");
            byte[] text = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), text, text.Length);
            string guid = Encoding.ASCII.GetString(text).TrimEnd('\0');
            SDL_GameControllerAddMapping(guid + ",Virtual Pad,a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8,leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14,leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5,");
            joystick = SDL_JoystickOpen(index);
            Set(PadAxis.LeftTrigger, 0);
            Set(PadAxis.RightTrigger, 0);
        }

        public void Set(PadButton button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, (int)button, (byte)(down ? 1 : 0));
            // Game.RunOneFrame pumps no SDL events, so the new state is read in here.
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// value from -1 to 1 (SDL's Y axes point down); triggers from 0 to 1.
        /// </summary>
        public void Set(PadAxis axis, float value)
        {
            // A trigger's whole raw range, -1 to 1, maps to released .. fully pulled.
            if (axis >= PadAxis.LeftTrigger)
                value = value * 2 - 1;
            SDL_JoystickSetVirtualAxis(joystick, (int)axis, (short)(value * short.MaxValue));
            SDL_JoystickUpdate();
        }
    }
}
