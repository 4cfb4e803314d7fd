// Stand-in for the console's controllers: where no gamepad is connected, two SDL virtual game
// controllers are attached (in the SDL2 library that MonoGame loads), so pads One and Two read as
// connected. A test presses their buttons; a person uses the keyboard maps of EntradaHelper.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    internal static class MandosVirtuales
    {
        const string sdl = "libSDL2-2.0.so.0";
        const int tipoGameController = 1;

        [DllImport(sdl)] static extern int SDL_NumJoysticks();
        [DllImport(sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        static readonly List<IntPtr> mandos = new List<IntPtr>();

        // SDL's own button order for a virtual game controller.
        static readonly Buttons[] botones = {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };

        internal static void Conecta()
        {
            if (mandos.Count > 0 || SDL_NumJoysticks() > 0) return;
            for (int i = 0; i < 2; i++)
            {
                mandos.Add(SDL_JoystickOpen(SDL_JoystickAttachVirtual(tipoGameController, 6, botones.Length, 0)));
            }
        }

        /// <summary>
        /// Holds a button of a virtual pad down or lets it go; MonoGame reads it on its next frame.
        /// </summary>
        internal static void Pulsa(PlayerIndex mando, Buttons boton, bool pulsado)
        {
            SDL_JoystickSetVirtualButton(mandos[(int)mando], Array.IndexOf(botones, boton), (byte)(pulsado ? 1 : 0));
        }
    }
}
