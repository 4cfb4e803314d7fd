using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    /// <summary>
    /// Esta clase te indica cuándo puedes empezar a jugar.
    /// </summary>
    public class ModuloPreparado : ModuloSeleccionBase
    {
        /// <summary>
        /// Los datos de selección, sin mucho uso pero usados.
        /// </summary>
        DatosSeleccion datosSeleccion;

        /// <summary>
        /// Constructor del módulos de selccción preprado, requiere de los datos de selección.
        /// </summary>
        /// <param name="datosSeleccion">Datos de selección</param>
        public ModuloPreparado(DatosSeleccion datosSeleccion)
            : base(datosSeleccion)
        {
            this.datosSeleccion = datosSeleccion;

            #region nombres de las Fases
            List<string> textosPreparado = new List<string>();

            textosPreparado.Add(Strings.Preparado);
            #endregion

            #region Creación parrafo
            foreach (string texto in textosPreparado)
            {
                parrafo.AñadeEntrada(Game1.fuenteCartelicos, texto, Microsoft.Xna.Framework.Color.Bisque);
            }
            #endregion
        }

        /// <summary>
        /// Update del módulo, incluye opción para retroceder a la anterior fase.
        /// </summary>
        public override void UpdateActivo()
        {
            // hemosTerminado stays true for as long as this phase is active and is cleared only on
            // B.
            datosSeleccion.hemosTerminado = true;
            base.UpdateActivo();

            EntradaHelper entrada = Game1.entrada;
            #region RETROCEDER
            // Going back must clear hemosTerminado too, or the ready flag would outlive this
            // phase.
            if (entrada.B(datosSeleccion.jugador.gamer.PlayerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                datosSeleccion.hemosTerminado = false;
                datosSeleccion.FaseAnterior();
            }
            #endregion
        }
    }
}
