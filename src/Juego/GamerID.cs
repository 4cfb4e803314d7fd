using System.Collections.Generic;
using System.Diagnostics;

namespace Another_Puzzle_LIVE.Juego
{
    /// <summary>
    /// Clase para gestionar gamerID por networking
    /// </summary>
    internal static class GamerID
    {
        //Lista  de los id de gamer que han usado los juegos.
        static List<byte> listaID = new List<byte>();
        /// <summary>
        /// Devuelve un gamerID no utilizado
        /// </summary>
        /// <returns>el gamerID</returns>
        public static byte gamerID()
        {
            // Returns the lowest free id; after 0, 1 and 2 are taken, the next call returns 3.
            byte numeroID = 0;
            while (listaID.Contains(numeroID))
            {
                numeroID++;
            }
            listaID.Add(numeroID);
            Trace.WriteLine("Añadido "+ numeroID.ToString());
            return numeroID;
        }
        /// <summary>
        /// Elimina el GamerID de la lista de existentes
        /// </summary>
        /// <param name="gamerID">El gamerID a eliminar</param>
        public static void EliminaGamerID(byte gamerID)
        {
            // Removing an id that is not in the list has no effect.
            listaID.Remove(gamerID);
            Trace.WriteLine("Eliminado "+ gamerID.ToString());
        }
        /// <summary>
        /// Solo se usa al salir del juego
        /// </summary>
        public static void LimpiaLista()
        {
            listaID.Clear();
            Trace.WriteLine("GamerID: lista limpia");
        }
    }
}
