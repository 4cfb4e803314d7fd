using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    /// <summary>
    /// Esta clase selecciona el cursor con el que jugarás.
    /// </summary>
    public class ModuloSeleccionarCursor : ModuloSeleccionBase
    {
        /// <summary>
        /// Los datos de selección.
        /// </summary>
        DatosSeleccion datosSeleccion;
        /// <summary>
        /// es el marcador con está seleccionado.
        /// </summary>
        Marcadores marcador;
        /// <summary>
        /// Nombre de los bloques .
        /// </summary>
        Dictionary<Cursor.tiposDeCursor, string> diccionarioNombres;
        DrawHelper drawHelper = Game1.drawHelper;

        /// <summary>
        /// Menú de selección de cursor.
        /// </summary>
        MenuSeleccionCursor menuCursor = new MenuSeleccionCursor(1f);

        /// <summary>
        /// constructor del módulo de selección de cursor, requiere de datos de selección.
        /// </summary>
        /// <param name="datosSeleccion">Datos de selección.</param>
        public ModuloSeleccionarCursor(DatosSeleccion datosSeleccion)
            : base(datosSeleccion)
        {
            this.datosSeleccion = datosSeleccion;
            #region nombres de las Fases
            List<string> textosSeleccionarCursor = new List<string>();
            textosSeleccionarCursor.Add(Strings.elegir01_selecciona);
            textosSeleccionarCursor.Add(Strings.elegir02_tu);
            textosSeleccionarCursor.Add(Strings.cursor);
            #endregion

            #region Creación parrafo
            foreach (string texto in textosSeleccionarCursor)
            {
                parrafo.AñadeEntrada(Game1.fuenteCartelicos, texto, Microsoft.Xna.Framework.Color.Bisque);
            }
            #endregion

            marcador = new Marcadores(Marcadores.Justificacion.Izquierda,
                drawHelper.TexturaSegunCursor(datosSeleccion.datosPersonaje.tipoCursor),
                datosSeleccion.datosPersonaje.tipoJuego,
                datosSeleccion.datosPersonaje.tipoAtaque,
                0);

            diccionarioNombres = new Dictionary<Cursor.tiposDeCursor, string>();
            diccionarioNombres.Add(Cursor.tiposDeCursor.UnBloque, Strings.unBloque);
            diccionarioNombres.Add(Cursor.tiposDeCursor.UnBloqueMovil, Strings.unBloqueMovil);
            diccionarioNombres.Add(Cursor.tiposDeCursor.DosBloques, Strings.dosBloques);
            diccionarioNombres.Add(Cursor.tiposDeCursor.CuatroBloques, Strings.cuatroBloques);
            diccionarioNombres.Add(Cursor.tiposDeCursor.SeisBloques, Strings.seisBloques);
        }

        /// <summary>
        /// Update específico de este módulo.
        /// </summary>
        /// <param name="faseActiva">Indica si la fase es la activa</param>
        public override void Update(bool faseActiva)
        {
            // Runs whether or not the phase is active, so the chosen cursor always follows the
            // menu selection.
            base.Update(faseActiva);

            menuCursor.Update();
            // Writes the selection straight into datosPersonaje, which is what the game is later
            // built from.
            datosSeleccion.datosPersonaje.tipoCursor = menuCursor.listaCursores[menuCursor.Seleccion];
        }

        /// <summary>
        /// Update para la fase activa.
        /// </summary>
        public override void UpdateActivo()
        {
            base.UpdateActivo();
            EntradaHelper entrada = Game1.entrada;
            #region MOVIMIENTO VERTICAL
            // Each branch returns, so only one input is handled per frame and up takes priority.
            if (entrada.Arriba(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuCursor.HaPulsadoArriba();
                marcador.CreaFundido();
                return;
            }

            if (entrada.Abajo(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuCursor.HaPulsadoAbajo();
                marcador.CreaFundido();
                return;
            }
            #endregion
            #region SELECCIONAR
            if (entrada.A(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);

                datosSeleccion.FaseSiguiente();
                return;
            }

            if (entrada.B(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                datosSeleccion.FaseAnterior();
            }
            #endregion
        }

        /// <summary>
        /// Draw.
        /// </summary>
        /// <param name="visibilidadPantalla">Grado de visibilidad de la acción actual de la pantalla menú al que pertenece</param>
        /// <param name="estadoPantalla"></param>
        public override void Draw(float visibilidadPantalla, Pantalla.EstadosPantalla estadoPantalla)
        {
            base.Draw(visibilidadPantalla, estadoPantalla);

            SpriteBatch spriteBatch = Game1.spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // The menu is placed 3 cells right and 8 cells down from the panel origin, on a
            // 48-pixel grid, which gives an offset of (144, 384).
            menuCursor.Draw(spriteBatch, Vector2.Add(datosSeleccion.coordenadaOrigenPanel, new Vector2(48 * 3, 48 * 8)), visibilidadNormalizada);
            spriteBatch.End();

            string nombreCursor;
            // A cursor type missing from diccionarioNombres leaves nombreCursor null, so the marker
            // shows no name.
            diccionarioNombres.TryGetValue(menuCursor.listaCursores[menuCursor.Seleccion], out nombreCursor);

            marcador.textoEnLugarDePuntos = nombreCursor;

            // The marker is refreshed from the selection data every frame, so changes made in
            // other phases show at once.
            marcador.tipoDeAtaque = datosSeleccion.datosPersonaje.tipoAtaque;
            marcador.tipoDeJuego = datosSeleccion.datosPersonaje.tipoJuego;
            marcador.texturaPersonaje = drawHelper.TexturaSegunCursor(datosSeleccion.datosPersonaje.tipoCursor);
            marcador.Draw(datosSeleccion.coordenadaOrigenMarcador,
                visibilidadNormalizada);
        }
    }
}
