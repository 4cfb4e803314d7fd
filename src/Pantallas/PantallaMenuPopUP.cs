/*
 * A modal accept/cancel confirmation that one player's pad controls. The constructor stacks a
 * title and a blank line above a two-entry menu and frames them with a translucent black band
 * across the 1280-pixel width. It can also mark the game paused in the screen manager. Choosing an
 * option, or pressing B, lifts that pause if this popup set it, starts the closing transition and
 * raises the matching event.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework; 
using Microsoft.Xna.Framework.Audio; 
using Microsoft.Xna.Framework.Content; 
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Another_Puzzle_LIVE.Utils;
#endregion

namespace Another_Puzzle_LIVE.Pantallas
{
    public class PantallaMenuPopUP : Pantalla
    {
        #region Fields
        List<string> entradasMenu;
        Menu menu;
        Parrafo parrafoTitulo;
        Profile jugador;
        
        SpriteFont fuente = Game1.fuenteCartelicos;
        /// <summary>
        /// The title starts here and is centred horizontally within the 1280-wide frame.
        /// </summary>
        Vector2 coordenadaOrigen = new Vector2(640, 360);
        Color color = Color.Bisque;
        EntradaHelper entrada = Game1.entrada;
        bool pausarJuego;
        #endregion

        #region Events
        public event EventHandler<EventArgs> EventoAceptar;
        public event EventHandler<EventArgs> EventoCancelar;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public PantallaMenuPopUP(bool pausarJuego, Profile jugador, String titulo, GestorPantallas gestorPantallas)
            : base(true, false, gestorPantallas)
        {
            this.jugador = jugador;
            totalFotogramasTransicion = 30;
            
            //Creamos las entradas
            entradasMenu = new List<string>();
            entradasMenu.Add(Strings.aceptar);
            entradasMenu.Add(Strings.cancelar);

            parrafoTitulo = new Parrafo(fuente, coordenadaOrigen, Menu.JustificacionTexto.Centro,
                new TransicionOpacidad());
            parrafoTitulo.AñadeEntrada(fuente, titulo, color);
            // The empty entry leaves a blank line between the title and the options.
            // AlturaDelParrafo counts that line when the menu is placed below the title.
            parrafoTitulo.AñadeEntrada(fuente, "", color);

            menu = new Menu(fuente, new Vector2(coordenadaOrigen.X, coordenadaOrigen.Y +
                parrafoTitulo.AlturaDelParrafo()), Menu.JustificacionTexto.Centro,
                 new TransicionOpacidad());

            foreach (string entrada in entradasMenu)
                menu.AñadeEntrada(fuente, entrada, color);

            // The band starts half a line above the title and spans LineSpacing times four lines:
            // title, blank line and both options. For example, a LineSpacing of 40 gives y = 340
            // and a height of 160.
            menu.AñadirMarco(new Rectangle(0, (int)(coordenadaOrigen.Y -
                Game1.fuenteCartelicos.LineSpacing / 2), 1280, 
                Game1.fuenteCartelicos.LineSpacing * (entradasMenu.Count + 2)), 
                new Color(Color.Black, 0.4f));

            this.pausarJuego = pausarJuego;
            // The pause takes effect as soon as the popup is constructed, not when it first
            // becomes active.
            this.gestorPantallas.juegoPausado = pausarJuego;
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Gestiona los controles.
        /// </summary>
        public override void PantallaActiva()
        {
            base.PantallaActiva();

            // Only this profile's pad is read, so jugador and its gamer must be set.
            PlayerIndex playerIndex = jugador.gamer.PlayerIndex;

            if (entrada.Abajo(playerIndex))
            {
                menu.BajaSeleccion();
                return;
            }

            if (entrada.Arriba(playerIndex))
            {
                menu.SubeSeleccion();
                return;
            }

            if (entrada.B(playerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                Cancelar();
                return;
            }

            if (entrada.A(playerIndex))
            {      
                Menu.ReproduceSonido(Menu.Sonidos.A);
                
                // Index 0 is Aceptar because it was added first, and any other index cancels.
                switch (menu.SeleccionMenu)
                {
                    case 0:
                        Aceptar();
                        break;

                    case 1:
                    default:
                        Cancelar();
                        break;
                }
            }

        }

        void Aceptar()
        {
            if (pausarJuego)
                this.gestorPantallas.juegoPausado = false;

            // The closing state is set before the event is raised, so handlers already see the
            // screen transitioning off.
            estadoPantalla = EstadosPantalla.TransicionOFF;
            if (EventoAceptar != null)
                EventoAceptar(this, EventArgs.Empty);
        }

        void Cancelar()
        {
            // Only a popup created with pausarJuego unpauses the game, so one created without it
            // leaves an existing pause in place.
            if (pausarJuego)
                this.gestorPantallas.juegoPausado = false;

            estadoPantalla = EstadosPantalla.TransicionOFF;

            if (EventoCancelar != null)
                EventoCancelar(this, EventArgs.Empty);
        }

        /// <summary>
        /// Se dibujan los controles.
        /// </summary>
        public override void Draw()
        {
            base.Draw();

            menu.Draw(TransicionNormalizada, estadoPantalla);
            parrafoTitulo.Draw(TransicionNormalizada, estadoPantalla);
        }
        #endregion
    }
}
