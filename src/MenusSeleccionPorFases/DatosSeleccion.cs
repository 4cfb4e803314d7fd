using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    /// <summary>
    /// Clase que almacena los datos de seleccon de módulos. Se pasan por valor y al final alimentan a la clase juego.
    /// </summary>
    public class DatosSeleccion
    {

        #region Inicialización

        /// <summary>
        /// el profile del jugador
        /// </summary>
        public Profile jugador;
        /// <summary>
        /// Este atributo es el más importante, representa la fase actual en el menú de selección de personaje.
        /// </summary>
        int faseActual;
        /// <summary>
        /// Pos. origen del menú
        /// </summary>
        public Vector2 coordenadaOrigenPanel;
        /// <summary>
        /// Pos. origen del marcador
        /// </summary>
        public Vector2 coordenadaOrigenMarcador;
        /// <summary>
        /// Datos de personaje.
        /// </summary>
        public GestorDatosDePersonajes.DatosDePersonaje datosPersonaje;
        /// <summary>
        /// Este atributo te indica si puedes empezar a jugar.
        /// </summary>
        public bool hemosTerminado;

        /// <summary>
        /// Para recibir la fase actual
        /// </summary>
        public int FaseActual
        {
            get { return faseActual; }
        }
        /// <summary>
        /// multiplicador de velocidad de scroll del menú, no usado.
        /// </summary>
        public float multiplicadorVelocidad = 1;

        /// <summary>
        /// Crea los datos de selección del jugador.
        /// </summary>
        /// <param name="coordenadaOrigenPanel">Coordenada de origen del panel</param>
        public DatosSeleccion(Vector2 coordenadaOrigenPanel, Vector2 coordenadaOrigenMarcador)
        {
            this.coordenadaOrigenPanel = coordenadaOrigenPanel;
            this.coordenadaOrigenMarcador = coordenadaOrigenMarcador;
            datosPersonaje = new GestorDatosDePersonajes.DatosDePersonaje();
        }

        #endregion

        /// <summary>
        /// Avanza a la siguiente fase
        /// </summary>
        public void FaseSiguiente()
        {
            // There is no upper bound here; the menu must stop advancing past its last phase.
            faseActual++;
        }

        /// <summary>
        /// Retrocede a la anterior fase
        /// </summary>
        public void FaseAnterior()
        {
            // Phase never drops below zero, so B on the first phase has no effect.
            if (faseActual > 0)
            {
                faseActual--;
            }
        }
    }
}
