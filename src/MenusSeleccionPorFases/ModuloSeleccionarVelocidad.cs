/*
 * One phase of the phased selection menu, where the player who joined earlier picks a game speed
 * from a vertical list. UpdateActivo reads only that player's pad. Up and down move the selection,
 * A stores the chosen multiplier in the shared DatosSeleccion and advances, and B goes back a
 * phase. Draw adds the speed list on top of the base panel.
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
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas;
#endregion

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    public class ModuloSeleccionarVelocidad : ModuloSeleccionBase
    {
        private DatosSeleccion datosSeleccion;
        private MenuSeleccionVelocidad menuVelocidad;
        DrawHelper drawHelper = Game1.drawHelper;

        public ModuloSeleccionarVelocidad(DatosSeleccion datosSeleccion)
            : base(datosSeleccion)
        {
            this.datosSeleccion = datosSeleccion;

            //Rellenamos el panel superior.
            List<string> lineas = new List<string>();
            lineas.Add(Strings.elegir01_selecciona);
            lineas.Add(Strings.elegir02_tu);
            lineas.Add(Strings.velocidad);

            foreach (String l in lineas)
                parrafo.AñadeEntrada(Game1.fuenteCartelicos, l, Color.Bisque);

            // The list sits at a fixed offset from the panel origin held in DatosSeleccion, so it
            // is placed relative to that panel.
            menuVelocidad = new MenuSeleccionVelocidad(Game1.fuenteCartelicos,
                Vector2.Add(datosSeleccion.coordenadaOrigenPanel, new Vector2(144, 384)),
                Menu.JustificacionTexto.Centro, 
                new TransicionMenu());
        }

        public override void Update(bool faseActiva)
        {
            base.Update(faseActiva);
        }

        public override void UpdateActivo()
        {
            base.UpdateActivo();

            EntradaHelper e = Game1.entrada;
            
            // Input comes only from the pad of datosSeleccion.jugador, which the join phase sets.
            // Each branch returns, so only one action is handled per update, checked in the order
            // up, down, A, then B.
            if (e.Arriba(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuVelocidad.SubeSeleccion();
                return;
            }

            if (e.Abajo(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuVelocidad.BajaSeleccion();
                return;
            }

            if (e.A(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
                // The multiplier is copied before FaseSiguiente, so it is already stored in
                // datosSeleccion when the phase changes.
                datosSeleccion.multiplicadorVelocidad = menuVelocidad.MultiplicadorVelocidad;
                datosSeleccion.FaseSiguiente();
                return;
            }

            if (e.B(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                datosSeleccion.FaseAnterior();
                return;
            }
        }

        public override void Draw(float visibilidadPantalla, Pantalla.EstadosPantalla estadoPantalla)
        {
            base.Draw(visibilidadPantalla, estadoPantalla);

            // The list is drawn with the base class's visibilidadNormalizada rather than the raw
            // visibilidadPantalla argument.
            menuVelocidad.Draw(visibilidadNormalizada, estadoPantalla);
        }
    }
}
