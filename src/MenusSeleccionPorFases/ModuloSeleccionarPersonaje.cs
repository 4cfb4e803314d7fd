/*
 * Character-selection phase: it shows a three-line prompt, a menu over six characters, and a
 * marker panel describing the highlighted character. Every Update, active or not, copies the
 * highlighted character's data into the shared DatosSeleccion, so the choice is already stored
 * when the phase changes. Once the panel is fully active, up and down move the menu and refresh
 * the marker with a fade, while A and B ask DatosSeleccion to go to the next or previous phase.
 */
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje;
using Another_Puzzle_LIVE.Pantallas;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    public class ModuloSeleccionarPersonaje : ModuloSeleccionBase
    {
        DrawHelper drawHelper = Game1.drawHelper;
        DatosSeleccion datosSeleccion;

        /// <summary>
        /// There are exactly six slots, indexed by the menu's Seleccion.
        /// </summary>
        GestorDatosDePersonajes.DatosDePersonaje[] datos = new GestorDatosDePersonajes.DatosDePersonaje[6];
        MenuSeleccionPersonaje menuPersonaje;
        Marcadores marcador;

        public ModuloSeleccionarPersonaje(DatosSeleccion datosSeleccion)
            : base(datosSeleccion)
        {
            this.datosSeleccion = datosSeleccion;

            {
                System.Collections.Generic.List<string> textos = new System.Collections.Generic.List<string>();
                textos.Add(Strings.elegir01_selecciona);
                textos.Add(Strings.elegir02_tu);
                textos.Add(Strings.elegir03_personaje);

                // Each string becomes its own line of the paragraph.
                foreach (string texto in textos) { parrafo.AñadeEntrada(Game1.fuenteCartelicos, texto, Microsoft.Xna.Framework.Color.Bisque); }

            }

            // preparando datos del menú
            {
                GestorDatosDePersonajes gestorDatos = new GestorDatosDePersonajes();
                // rellenamos el array de personajes
                for (int i = 0; i < 6; i++)
                {
                    // Indices 0 to 5 are cast to Game1.Personajes, so the array follows the enum's
                    // numeric order.
                    datos[i] = gestorDatos.DatosSegunPersonaje((Game1.Personajes)i);
                }

                // preparamos el menu de personaje
                menuPersonaje = new MenuSeleccionPersonaje(
                    datos,
                    1f);

                // el marcador
                marcador = new Marcadores(
                    Marcadores.Justificacion.Izquierda,
                    drawHelper.TexturaSegunCursor(datos[0].tipoCursor),
                    datos[0].tipoJuego,
                    datos[0].tipoAtaque,
                    0);
            }
        }

        public override void Update(bool faseActiva)
        {
            base.Update(faseActiva);
            // The menu keeps animating even when this phase is inactive; only input is gated by
            // UpdateActivo.
            menuPersonaje.Update();

            // Seleccion indexes datos directly.
            datosSeleccion.datosPersonaje = datos[menuPersonaje.Seleccion];
        }

        public override void UpdateActivo()
        {
            base.UpdateActivo();

            EntradaHelper entrada = Game1.entrada;

            // The else-if chain handles one action per frame, checked in the order up, down, A, B.
            if (entrada.Arriba(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuPersonaje.HaPulsadoArriba();
                marcador.CreaFundido();
            }
            else if (entrada.Abajo(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                menuPersonaje.HaPulsadoAbajo();
                marcador.CreaFundido();
            }
            else if (entrada.A(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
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

            // dibujamos el menu de personaje
            Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch = Game1.spriteBatch;
            {
                // The menu is drawn inside its own Begin/End pair at offset (144,384) from the
                // panel origin, using only the phase visibility rather than the screen visibility
                // as well.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                menuPersonaje.Draw(spriteBatch,
                    Microsoft.Xna.Framework.Vector2.Add(datosSeleccion.coordenadaOrigenPanel, new Microsoft.Xna.Framework.Vector2(144, 384)),
                    visibilidadNormalizada);

                spriteBatch.End();
            }

            // Before each draw the marker is refreshed from the highlighted character, with empty
            // text in place of points.
            marcador.textoEnLugarDePuntos = "";
            marcador.tipoDeAtaque = datos[menuPersonaje.Seleccion].tipoAtaque;
            marcador.tipoDeJuego = datos[menuPersonaje.Seleccion].tipoJuego;
            marcador.texturaPersonaje = drawHelper.TexturaSegunCursor(datos[menuPersonaje.Seleccion].tipoCursor);

            marcador.Draw(datosSeleccion.coordenadaOrigenMarcador, visibilidadNormalizada);
        }
    }
}
