/*
 * Turns keyboard and gamepad snapshots for four player slots into presses that fire once,
 * auto-repeating thumbstick directions, per-player idle counters and fading rumble. Update has to
 * run once per frame before the queries. It ages the idle counters, lowers and sends the vibration
 * levels, and moves the current states into the previous ones. It then reads fresh states and
 * counts down or clears the stick repeat delays. The queries compare the current and previous
 * states, and for players one and two they also accept a fixed keyboard key for each mapped pad
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Each query takes a PlayerIndex and casts it to int, so the per-player arrays are indexed 0
    /// to 3.
    /// </summary>
    public class EntradaHelper
    {
        /// <summary>
        /// Deflection a stick direction must pass on its axis, on top of reading as down, before a
        /// repeating press counts: Left.X = 0.8 fires LeftThumbstickRight, 0.5 does not.
        /// </summary>
        float zonaMuerta = 0.75f;
        /// <summary>
        /// Frames between repeats of a held stick direction: each accepted press sets its delay to
        /// this value and each Update lowers it by one, so a held stick fires every 10 frames.
        /// </summary>
        int tiempoRetardo = 10;

        /// <summary>
        /// A key counts as pressed only when it is down in this snapshot and up in
        /// estadoTecladoAnterior.
        /// </summary>
        KeyboardState estadoTeclado;
        KeyboardState estadoTecladoAnterior;
        /// <summary>
        /// The pad-state, delay and idle arrays are sized from this value, while leftMotor and
        /// rightMotor have a fixed size of 4.
        /// </summary>
        int maxNumPlayers = 4;
        /// <summary>
        /// One pad state per player slot, with the previous frame's copy in estadoMandosAnterior
        /// for edge detection.
        /// </summary>
        GamePadState[] estadoMandos;
        GamePadState[] estadoMandosAnterior;
        /// <summary>
        /// Buttons that repeat while held instead of firing once; a button's position here is the
        /// first index into retardo.
        /// </summary>
        List<Buttons> botonesConRepeticion;
        /// <summary>
        /// Indexed as [button position in botonesConRepeticion, player index].
        /// </summary>
        int[,] retardo;
        /// <summary>
        /// Dead-zone mode passed to every GamePad.GetState call in this class.
        /// </summary>
        GamePadDeadZone tipoDeZonaMuerta;
        /// <summary>
        /// Frames since each player's last recognised pad or mapped-key press, read through
        /// TiempoInactividad.
        /// </summary>
        int[] tiempoInactividad;

        /// <summary>
        /// Keyboard key that also counts as a given pad button for player one;
        /// mandoATeclasJSecundario does the same for player two.
        /// </summary>
        Dictionary<Buttons, Keys> mandoATeclasJPrincipal = new Dictionary<Buttons, Keys>();
        Dictionary<Buttons, Keys> mandoATeclasJSecundario = new Dictionary<Buttons, Keys>();

        /// <summary>
        /// Drop in each motor level per Update: a level of 1.0 falls to 0 after 20 frames.
        /// </summary>
        float velocidadDescensoVibracion = 0.05f;
        /// <summary>
        /// Rumble level per player slot in the range 0 to 1, raised by Vibra and lowered by
        /// UpdateVibracion.
        /// </summary>
        float[] leftMotor = new float[4];
        float[] rightMotor = new float[4];

        public EntradaHelper()
        {
            estadoMandos = new GamePadState[maxNumPlayers];
            estadoMandosAnterior = new GamePadState[maxNumPlayers];
            for (int i = 0; i < maxNumPlayers; i++)
            {
                // Reads a first state and copies it to the previous one, so both snapshots
                // describe the same moment before the first Update.
                estadoMandos[i] = GamePad.GetState((PlayerIndex)i, tipoDeZonaMuerta);
                estadoMandosAnterior[i] = estadoMandos[i];
            }
            botonesConRepeticion = new List<Buttons>();
            botonesConRepeticion.Add(Buttons.LeftThumbstickDown);
            botonesConRepeticion.Add(Buttons.LeftThumbstickLeft);
            botonesConRepeticion.Add(Buttons.LeftThumbstickRight);
            botonesConRepeticion.Add(Buttons.LeftThumbstickUp);
            botonesConRepeticion.Add(Buttons.RightThumbstickDown);
            botonesConRepeticion.Add(Buttons.RightThumbstickLeft);
            botonesConRepeticion.Add(Buttons.RightThumbstickRight);
            botonesConRepeticion.Add(Buttons.RightThumbstickUp);
            // Any button added to botonesConRepeticion must be added before this line, because the
            // array size is taken from the list count here.
            retardo = new int[botonesConRepeticion.Count, maxNumPlayers];
            tiempoInactividad = new int[maxNumPlayers];

            // Player one's keys: Enter and Backspace for Start and Back, the arrow keys for the
            // D-pad and numeric keypad keys for A, B, X and Y.
            mandoATeclasJPrincipal.Add(Buttons.Start, Keys.Enter);
            mandoATeclasJPrincipal.Add(Buttons.Back, Keys.Back);
            mandoATeclasJPrincipal.Add(Buttons.DPadUp, Keys.Up);
            mandoATeclasJPrincipal.Add(Buttons.DPadDown, Keys.Down);
            mandoATeclasJPrincipal.Add(Buttons.DPadLeft, Keys.Left);
            mandoATeclasJPrincipal.Add(Buttons.DPadRight, Keys.Right);
            mandoATeclasJPrincipal.Add(Buttons.A, Keys.NumPad5);
            mandoATeclasJPrincipal.Add(Buttons.B, Keys.NumPad6);
            mandoATeclasJPrincipal.Add(Buttons.X, Keys.NumPad4);
            mandoATeclasJPrincipal.Add(Buttons.Y, Keys.NumPad8);

            mandoATeclasJSecundario.Add(Buttons.Start, Keys.Space);
            mandoATeclasJSecundario.Add(Buttons.Back, Keys.Escape);
            mandoATeclasJSecundario.Add(Buttons.DPadUp, Keys.W);
            mandoATeclasJSecundario.Add(Buttons.DPadDown, Keys.S);
            mandoATeclasJSecundario.Add(Buttons.DPadLeft, Keys.A);
            mandoATeclasJSecundario.Add(Buttons.DPadRight, Keys.D);
            mandoATeclasJSecundario.Add(Buttons.A, Keys.K);
            mandoATeclasJSecundario.Add(Buttons.B, Keys.L);
            mandoATeclasJSecundario.Add(Buttons.X, Keys.J);
            mandoATeclasJSecundario.Add(Buttons.Y, Keys.I);
        }

        public void Update()
        {
            // These run before the new states are read, so the motor levels sent this frame are
            // already one step below what Vibra set.
            UpdateInactividad();
            UpdateVibracion();

            // The old current state always becomes the previous one. While the system Guide is
            // shown, no fresh state is read, so both snapshots match and no new key press can
            // begin.
            estadoTecladoAnterior = estadoTeclado;
            if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
            {
                estadoTeclado = Keyboard.GetState();
            }
            for (int i = 0; i < maxNumPlayers; i++)
            {
                estadoMandosAnterior[i] = estadoMandos[i];
                // The same Guide rule applies to the pads, which leaves current equal to previous
                // for every player while it is open.
                if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                {
                    estadoMandos[i] = GamePad.GetState((PlayerIndex)i, tipoDeZonaMuerta);
                }
                // Each player's repeat delays count down to zero here, one step per Update.
                for (int j = 0; j < botonesConRepeticion.Count; j++)
                {
                    if (retardo[j, i] > 0) retardo[j, i]--;
                    // Releasing a direction clears its delay, so the next push fires at once
                    // instead of waiting out the rest of the delay.
                    if (estadoMandos[i].IsButtonUp(botonesConRepeticion[j]))
                    {
                        retardo[j, i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Lowers both motor levels for every player by velocidadDescensoVibracion, clamped to
        /// 0..1. It sends them to the pad only when a menu profile with statistics exists and its
        /// vibracion flag is set. The decay happens either way.
        /// </summary>
        private void UpdateVibracion()
        {
            for (int i = 0; i < maxNumPlayers; i++)
            {
                leftMotor[i] = MathHelper.Clamp(leftMotor[i] - velocidadDescensoVibracion, 0f, 1f);
                rightMotor[i] = MathHelper.Clamp(rightMotor[i] - velocidadDescensoVibracion, 0f, 1f);
                if (Game1.profileManager != null) //En los test se ejecuta esta condición por no existir el profile
                {
                    Profile perfil = Game1.profileManager.ProfileMenus;
                    if (perfil != null && perfil.Estadisticas != null)
                    {
                        if (perfil.Estadisticas.vibracion)
                        {
                            GamePad.SetVibration((PlayerIndex)i, leftMotor[i], rightMotor[i]);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Raises a player's motor levels to the requested values but never lowers them, so
        /// overlapping requests keep the strongest until it fades. Example: left at 0.6, then
        /// Vibra(0.4, 0.9) leaves left at 0.6 and sets right to 0.9.
        /// </summary>
        public void Vibra(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            int index = (int)playerIndex;
            if (leftMotor > this.leftMotor[index])
            {
                this.leftMotor[index] = leftMotor;
            }
            if (rightMotor > this.rightMotor[index])
            {
                this.rightMotor[index] = rightMotor;
            }
        }

        #region Metodos comodos de entrada

        /// <summary>
        /// True when the D-pad or the left stick gives a new up press. Because of ||, the stick is
        /// not checked, and its delay is not set, on a frame when the D-pad already fired.
        /// </summary>
        public bool Arriba(PlayerIndex jugador)
        {
            if (PulsadoUnaVez(Buttons.DPadUp, jugador) || PulsadoUnaVez(Buttons.LeftThumbstickUp, jugador))
            {
                return true;
            }
            else return false;
        }

        public bool Abajo(PlayerIndex jugador)
        {
            if (PulsadoUnaVez(Buttons.DPadDown, jugador) || PulsadoUnaVez(Buttons.LeftThumbstickDown, jugador))
            {
                return true;
            }
            else return false;
        }

        public bool Izquierda(PlayerIndex jugador)
        {
            if (PulsadoUnaVez(Buttons.DPadLeft, jugador) || PulsadoUnaVez(Buttons.LeftThumbstickLeft, jugador))
            {
                return true;
            }
            else return false;
        }

        public bool Derecha(PlayerIndex jugador)
        {
            if (PulsadoUnaVez(Buttons.DPadRight, jugador) || PulsadoUnaVez(Buttons.LeftThumbstickRight, jugador))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Goes through PulsadoUnaVez, so for players one and two the mapped key also counts, and
        /// any press resets the idle counter.
        /// </summary>
        public bool A(PlayerIndex jugador)
        {
            if (PulsadoUnaVez(Buttons.A, jugador))
            {
                return true;
            }
            else return false;
        }

        public bool B(PlayerIndex jugador)
        {
            if (PulsadoUnaVez(Buttons.B, jugador))
            {
                return true;
            }
            else return false;
        }


        #endregion

        #region Pulsado solo una vez
        //Solo es true la primera vez despues de pulsado
        public bool PulsadoUnaVez(Buttons boton, PlayerIndex jugador)
        {
            // True for a new pad press, a due repeat of a stick direction, or a new press of the
            // player's mapped key. Any of these resets that player's idle counter.
            if (MandosHelper(estadoMandos[(int)jugador], estadoMandosAnterior[(int)jugador], boton, jugador) || TecladoDesdeMandos(boton, jugador))
            {
                ReseteaInactividad(jugador);
                return true;
            }
            else return false;
        }
        //Mientras continue pulsado es true siempre
        public bool PulsadoMantenido(Buttons boton, PlayerIndex jugador)
        {
            // Reads only the pad's current state, so it is true on every frame the button is held,
            // and keyboard mappings are ignored.
            if (estadoMandos[(int)jugador].IsButtonDown(boton))
            {
                ReseteaInactividad(jugador);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// A button outside botonesConRepeticion needs to be down now and up in the previous
        /// snapshot. A repeating button needs only to be down with a zero delay and its stick axis
        /// past zonaMuerta, and success sets the delay to tiempoRetardo. Example: Left.Y = -0.9
        /// with delay 0 returns true for LeftThumbstickDown and blocks it for 10 frames.
        /// </summary>
        bool MandosHelper(GamePadState estadoMandos, GamePadState estadoMandosAnterior, Buttons boton, PlayerIndex jugador)
        {
            int indiceBoton = botonesConRepeticion.IndexOf(boton);
            if (indiceBoton == -1)
            {
                if (estadoMandos.IsButtonDown(boton) && !estadoMandosAnterior.IsButtonDown(boton))
                {
                    return true;
                }
            }
            else
            {
                // A delay above zero blocks the press until Update has counted it down or the
                // direction has been released.
                if (retardo[indiceBoton, (int)jugador] == 0 && estadoMandos.IsButtonDown(boton))
                {
                    switch (boton)
                    {
                        #region Tecla con repeticion
                        case Buttons.LeftThumbstickDown:
                            // The button can read as down at less deflection than zonaMuerta. In
                            // that case false is returned and the delay stays at zero, so the test
                            // runs again next frame.
                            if (estadoMandos.ThumbSticks.Left.Y < -zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickLeft:
                            if (estadoMandos.ThumbSticks.Left.X < -zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickRight:
                            if (estadoMandos.ThumbSticks.Left.X > zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickUp:
                            if (estadoMandos.ThumbSticks.Left.Y > zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        case Buttons.RightThumbstickDown:
                            if (estadoMandos.ThumbSticks.Right.Y < -zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        case Buttons.RightThumbstickLeft:
                            if (estadoMandos.ThumbSticks.Right.X < -zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        case Buttons.RightThumbstickRight:
                            if (estadoMandos.ThumbSticks.Right.X > zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        case Buttons.RightThumbstickUp:
                            if (estadoMandos.ThumbSticks.Right.Y > zonaMuerta)
                            {
                                retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                                return true;
                            }
                            break;
                        #endregion
                        // Reached only by a button in botonesConRepeticion that has no axis case
                        // above, which then repeats on the delay alone.
                        default:
                            retardo[indiceBoton, (int)jugador] = tiempoRetardo;
                            return true;

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Keyboard-only press check for any key, not tied to a player, and it resets no idle
        /// counter.
        /// </summary>
        public bool PulsadoUnaVez(Keys tecla)
        {
            if (TecladoHelper(estadoTeclado, estadoTecladoAnterior, tecla))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Holding a key gives true on one frame only, the one where it goes from up to down.
        /// </summary>
        bool TecladoHelper(KeyboardState estadoTeclado, KeyboardState estadoTecladoAnterior, Keys tecla)
        {
            if (estadoTeclado.IsKeyDown(tecla) && !estadoTecladoAnterior.IsKeyDown(tecla))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up the key mapped to this pad button in the table for player one or player two,
        /// then tests that key for a new press.
        /// </summary>
        private bool TecladoDesdeMandos(Buttons boton, PlayerIndex playerIndex)
        {
            Keys teclaObjetivo = new Keys();
            if (playerIndex == PlayerIndex.One)
            {
                mandoATeclasJPrincipal.TryGetValue(boton, out teclaObjetivo);
            }
            if (playerIndex == PlayerIndex.Two)
            {
                mandoATeclasJSecundario.TryGetValue(boton, out teclaObjetivo);
            }
            if (TecladoHelper(estadoTeclado, estadoTecladoAnterior, teclaObjetivo))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Control de inactividad
        /// <summary>
        /// Runs at the start of every Update, so each counter equals the frames since that player's
        /// last reset.
        /// </summary>
        void UpdateInactividad()
        {
            for (int i = 0; i < tiempoInactividad.Length; i++)
            {
                tiempoInactividad[i]++;
            }
        }

        public void ReseteaInactividad(PlayerIndex playerIndex)
        {
            tiempoInactividad[(int)playerIndex] = 0;
        }

        /// <summary>
        /// Frames since this player's last recognised press. The cast index only fits the array for
        /// the four PlayerIndex values.
        /// </summary>
        public int TiempoInactividad(PlayerIndex playerIndex)
        {
            return tiempoInactividad[(int)playerIndex];
        }
        #endregion
    }
}
