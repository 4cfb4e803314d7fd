/*
 * Runs the character-selection phase where a player picks an attack type. Each Update advances the
 * menu and copies the highlighted type into the shared selection data, whether or not the phase is
 * active. UpdateActivo reads that player's pad and acts on at most one input per frame: up or down
 * moves the menu, A goes to the next phase and B goes back. Draw renders the menu, then refreshes
 * the marker from the shared data and draws it with the attack's display name.
 */
#region Using statements.

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Collections.Generic;
using Another_Puzzle_LIVE.Pantallas;

#endregion

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    /// <summary>
    /// Módulo para seleccionar tipo de ataque.
    /// </summary>
    public class ModuloSeleccionarAtaque : ModuloSeleccionBase
    {
        #region Campos privados

        /// <summary>
        /// The menu keeps listaTiposAtaque and the Seleccion index into it, and Update reads the
        /// chosen type from there.
        /// </summary>
        MenuSeleccionTipoAtaque menuAtaque = new MenuSeleccionTipoAtaque(1.0f);
        /// <summary>
        /// Shared with the base class and the other phases; this module writes tipoAtaque into it
        /// and reads the cursor and game type from it.
        /// </summary>
        DatosSeleccion datosSeleccion;
        /// <summary>
        /// Built once here, but Draw overwrites its texture, type and text every frame, so the
        /// constructor values only matter before the first Draw.
        /// </summary>
        Marcadores marcador;
        //
        // Nombres de los tipos de ataques.
        Dictionary<Game1.tiposDeAtaque, string> diccionarioNombres;

        //
        // Ayudante para los Draw
        DrawHelper drawHelper = Game1.drawHelper;

        #endregion

        #region Constructores

        public ModuloSeleccionarAtaque(DatosSeleccion datosSeleccion)
            : base(datosSeleccion)
        {
            this.datosSeleccion = datosSeleccion;
            // Las frases para elegir ataque
            List<string> frases = new List<string>();
            frases.Add(Strings.elegir01_selecciona);
            frases.Add(Strings.elegir02_tu);
            frases.Add(Strings.ataque);
            foreach (String frase in frases)
            {
                // Each phrase becomes its own entry in the base paragraph, in the order added, all
                // in the same font and colour.
                parrafo.AñadeEntrada(Game1.fuenteCartelicos, frase, Color.Bisque);
            }

            // El marcador con la cara del personaje.
            this.marcador = new Marcadores(Marcadores.Justificacion.Izquierda,  drawHelper.TexturaSegunCursor(datosSeleccion.datosPersonaje.tipoCursor), 
                datosSeleccion.datosPersonaje.tipoJuego, datosSeleccion.datosPersonaje.tipoAtaque, 0);

            // Diccionario de nombres.
            diccionarioNombres = new Dictionary<Game1.tiposDeAtaque,string>();
            // Los nombres que aparecen
            diccionarioNombres.Add(Game1.tiposDeAtaque.Diamante, Strings.diamantes);
            // Dictionary.Add throws on a duplicate key, so each attack type may be listed only
            // once. A type left out makes Draw's lookup fail.
            diccionarioNombres.Add(Game1.tiposDeAtaque.PiezasEncapsuladas, Strings.piezasEncapsuladas);
            diccionarioNombres.Add(Game1.tiposDeAtaque.PiezasGrises, Strings.piezasGrises);
            diccionarioNombres.Add(Game1.tiposDeAtaque.PiezasTemporizadas, Strings.piezasTemporizadas);

            diccionarioNombres.Add(Game1.tiposDeAtaque.RelojBomba, Strings.relojBomba);
            diccionarioNombres.Add(Game1.tiposDeAtaque.Rocas, Strings.rocas);
            diccionarioNombres.Add(Game1.tiposDeAtaque.RocasCongeladas, Strings.rocasCongeladas);
        }

        #endregion

        #region Métodos

        public override void Update(Boolean faseActiva)
        {
            base.Update(faseActiva);
            // This runs even when faseActiva is false, so tipoAtaque always follows the menu's
            // current selection.
            menuAtaque.Update();
            // Actualizamos el tipo de ataque seleccionado.
            datosSeleccion.datosPersonaje.tipoAtaque = menuAtaque.listaTiposAtaque[menuAtaque.Seleccion];
        }

        public override void UpdateActivo()
        {
            base.UpdateActivo();
            //
            // Compruebo indicaciones del jugador
            //
            EntradaHelper entrada = Game1.entrada;

            // Up is checked first, then down, A and B, and each branch returns, so pressing up and
            // A together only moves the menu.
            if (entrada.Arriba(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuAtaque.HaPulsadoArriba();
                // The marker's fade starts on every move, including when the menu does not change
                // its selection.
                marcador.CreaFundido();
                return;
            }

            if (entrada.Abajo(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuAtaque.HaPulsadoAbajo();
                marcador.CreaFundido();
                return;
            }

            if (entrada.A(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
                // Confirming hands control to the next phase; the attack type is already stored by
                // Update.
                datosSeleccion.FaseSiguiente();
                return;
            }

            if (entrada.B(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                datosSeleccion.FaseAnterior();
            }
        }


        public override void Draw(float visibilidadPantalla, Pantalla.EstadosPantalla estadoPantalla)
        {
            base.Draw(visibilidadPantalla, estadoPantalla);
            SpriteBatch spriteBatch = Game1.spriteBatch;
            // The batch wraps only the menu; marker.Draw is called after End and is given no
            // sprite batch.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // Dibujo el menú
            menuAtaque.Draw(spriteBatch, Vector2.Add(datosSeleccion.coordenadaOrigenPanel, 
                new Vector2(32 * 4.5f, 32 * 12)), visibilidadNormalizada);

            spriteBatch.End();

            // El texto/cara de personaje
            String texto;
            // If the type is not in the dictionary, TryGetValue leaves texto null, and the marker
            // gets null text.
            diccionarioNombres.TryGetValue(datosSeleccion.datosPersonaje.tipoAtaque, out texto);
            marcador.textoEnLugarDePuntos = texto;
            marcador.tipoDeAtaque = datosSeleccion.datosPersonaje.tipoAtaque;
            marcador.tipoDeJuego = datosSeleccion.datosPersonaje.tipoJuego;
            // Refreshed each frame, so a cursor changed in another phase shows here without
            // rebuilding the marker.
            marcador.texturaPersonaje = drawHelper.TexturaSegunCursor(datosSeleccion.datosPersonaje.tipoCursor);
            marcador.Draw(datosSeleccion.coordenadaOrigenMarcador, visibilidadNormalizada);
        }
        #endregion
    }
}
