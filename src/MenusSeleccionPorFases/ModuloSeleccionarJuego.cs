/*
 * One phase of a selection menu where the player picks the game type. Each Update copies the
 * menu's current choice into the shared selection data, so the type is stored before the player
 * confirms. UpdateActivo reads this player's input to move the choice, advance to the next phase
 * or go back. Draw renders the list and a scoreboard-style preview whose text is the localized
 * name of the highlighted type.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    public class ModuloSeleccionarJuego : ModuloSeleccionBase
    {
        DatosSeleccion datosSeleccion;

        DrawHelper drawHelper = Game1.drawHelper;

        /// <summary>
        /// Its Seleccion indexes listaTiposJuego; Update and Draw both read that pair.
        /// </summary>
        MenuSeleccionTipoJuego menuJuego = new MenuSeleccionTipoJuego(1f);
        Marcadores marcador;

        /// <summary>
        /// Maps nine game types to display names; for a type missing here, TryGetValue in Draw sets
        /// the preview text to null.
        /// </summary>
        Dictionary<Game1.tiposDeJuego, String> diccionarioNombres;

        public ModuloSeleccionarJuego(DatosSeleccion datosSeleccion)
            : base(datosSeleccion)
        {
            this.datosSeleccion = datosSeleccion;
            // The three header lines are added, in this order, to parrafo from the base class.
            List<string> textos = new List<string>();
            textos.Add(Strings.elegir01_selecciona);
            textos.Add(Strings.elegir02_tu);
            textos.Add(Strings.tipoDeJuego);
            foreach (String s in textos)
            {
                parrafo.AñadeEntrada(Game1.fuenteCartelicos, s, Color.Bisque);
            }
            // The preview starts from the character's cursor texture, game type and attack type;
            // Draw overwrites all of them each frame.
            marcador = new Marcadores(Marcadores.Justificacion.Izquierda, drawHelper.TexturaSegunCursor(datosSeleccion.datosPersonaje.tipoCursor), datosSeleccion.datosPersonaje.tipoJuego, datosSeleccion.datosPersonaje.tipoAtaque, 0);

            diccionarioNombres = new Dictionary<Game1.tiposDeJuego, string>();
            diccionarioNombres.Add(Game1.tiposDeJuego.DosConnectadas, Strings.dosConectadas);
            diccionarioNombres.Add(Game1.tiposDeJuego.DosPorDos, Strings.dosPorDos);
            diccionarioNombres.Add(Game1.tiposDeJuego.TresConectadas, Strings.tresConectadas);
            diccionarioNombres.Add(Game1.tiposDeJuego.TresEnLinea, Strings.tresEnLinea);
            diccionarioNombres.Add(Game1.tiposDeJuego.CuatroConectadas, Strings.cuatroConectadas);
            diccionarioNombres.Add(Game1.tiposDeJuego.CuatroEnLinea, Strings.cuatroEnLinea);
            diccionarioNombres.Add(Game1.tiposDeJuego.CincoConectadas, Strings.cincoConectadas);
            diccionarioNombres.Add(Game1.tiposDeJuego.CincoEnLinea, Strings.cincoEnLinea);
            diccionarioNombres.Add(Game1.tiposDeJuego.SeisEnLinea, Strings.seisEnLinea);
        }

        public override void Update(bool faseActiva)
        {
            base.Update(faseActiva);
            menuJuego.Update();
            // Runs on every Update, active or not, so the stored game type follows the highlighted
            // entry.
            datosSeleccion.datosPersonaje.tipoJuego = menuJuego.listaTiposJuego[menuJuego.Seleccion];
        }

        public override void UpdateActivo()
        {
            base.UpdateActivo();
            EntradaHelper entrada = Game1.entrada;
            // Only one input is handled per frame, checked as up, down, A, then B; moving the
            // choice also starts a fade on the preview.
            if (entrada.Arriba(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuJuego.HaPulsadoArriba();
                marcador.CreaFundido();
            }
            else if (entrada.Abajo(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuJuego.HaPulsadoAbajo();
                marcador.CreaFundido();
            }
            else if (entrada.A(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
                // Leaving by A or B relies on the selection data to switch phase; this module only
                // plays the sound and asks.
                datosSeleccion.FaseSiguiente();
            }
            else if (entrada.B(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                datosSeleccion.FaseAnterior();
            }
        }

        public override void Draw(float visibilidadPantalla, Pantalla.EstadosPantalla estadoPantalla)
        {
            base.Draw(visibilidadPantalla, estadoPantalla);
            SpriteBatch spriteBatch = Game1.spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // The list sits at a fixed offset of 144, 384 from the panel origin.
            menuJuego.Draw(spriteBatch, datosSeleccion.coordenadaOrigenPanel + new Vector2(144f, 384f), visibilidadNormalizada);
            spriteBatch.End();
            String nombreTipoJuego;
            // Reads the name of the highlighted type, not the stored one, though Update keeps them
            // equal.
            diccionarioNombres.TryGetValue(menuJuego.listaTiposJuego[menuJuego.Seleccion], out nombreTipoJuego);
            marcador.textoEnLugarDePuntos = nombreTipoJuego;
            marcador.tipoDeAtaque = datosSeleccion.datosPersonaje.tipoAtaque;
            marcador.tipoDeJuego = datosSeleccion.datosPersonaje.tipoJuego;
            marcador.texturaPersonaje = drawHelper.TexturaSegunCursor(datosSeleccion.datosPersonaje.tipoCursor);
            marcador.Draw(datosSeleccion.coordenadaOrigenMarcador, visibilidadNormalizada);
        }
    }
}
