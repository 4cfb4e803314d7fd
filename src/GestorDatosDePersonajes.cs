/*
 * Builds the fixed gameplay setup for each playable character and answers two rule lookups: the
 * default colour count for a match type and the number of blocks an attack type uses.
 * DatosSegunPersonaje fills a fresh DatosDePersonaje from a per-character table, while the two
 * static methods are plain switches that throw on any enum value they do not list. The class keeps
 * no state, so calls can happen in any order.
 */
using System;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE
{
    public class GestorDatosDePersonajes
    {
        /// <summary>
        /// Returns a new object on every call, so a caller can change the result without touching
        /// any other caller's copy. For a character not listed in the switch, only personaje is set
        /// and the counts stay at zero. For example, Gangster gets the one-block cursor,
        /// TresConectadas, encapsulated-piece attacks, 6 colours and 3 blocks per chain.
        /// </summary>
        public DatosDePersonaje DatosSegunPersonaje(Game1.Personajes personaje)
        {
            DatosDePersonaje datosDePersonaje = new DatosDePersonaje();

            datosDePersonaje.personaje = personaje;

            switch (personaje)
            {
                // In every case listed here, numeroColores equals what NumColoresPorDefecto
                // returns for the chosen tipoJuego, e.g. 4 for TresEnLinea and 6 for
                // TresConectadas.
                case Game1.Personajes.Cowboy:
                    datosDePersonaje.tipoCursor =  Cursor.tiposDeCursor.SeisBloques;
                    datosDePersonaje.tipoJuego = Game1.tiposDeJuego.TresEnLinea;
                    datosDePersonaje.tipoAtaque = Game1.tiposDeAtaque.Rocas;
                    datosDePersonaje.numeroColores = 4;
                    datosDePersonaje.bloquesPorCadena = 2;
                    break;
                case Game1.Personajes.Cyborg:
                    datosDePersonaje.tipoCursor = Cursor.tiposDeCursor.DosBloques;
                    datosDePersonaje.tipoJuego = Game1.tiposDeJuego.TresEnLinea;
                    datosDePersonaje.tipoAtaque = Game1.tiposDeAtaque.PiezasGrises;
                    datosDePersonaje.numeroColores = 4;
                    datosDePersonaje.bloquesPorCadena = 4; 
                    break;
                case Game1.Personajes.Gangster:
                    datosDePersonaje.tipoCursor = Cursor.tiposDeCursor.UnBloque;
                    datosDePersonaje.tipoJuego = Game1.tiposDeJuego.TresConectadas;
                    datosDePersonaje.tipoAtaque = Game1.tiposDeAtaque.PiezasEncapsuladas;
                    datosDePersonaje.numeroColores = 6;
                    datosDePersonaje.bloquesPorCadena = 3;
                    break;
                case Game1.Personajes.Ninja:
                    datosDePersonaje.tipoCursor = Cursor.tiposDeCursor.CuatroBloques;
                    datosDePersonaje.tipoJuego = Game1.tiposDeJuego.TresEnLinea;
                    datosDePersonaje.tipoAtaque = Game1.tiposDeAtaque.PiezasTemporizadas;
                    datosDePersonaje.numeroColores = 4;
                    datosDePersonaje.bloquesPorCadena = 3;
                    break;
                case Game1.Personajes.Pirata:
                    datosDePersonaje.tipoCursor = Cursor.tiposDeCursor.CuatroBloques;
                    datosDePersonaje.tipoJuego = Game1.tiposDeJuego.CuatroConectadas;
                    datosDePersonaje.tipoAtaque = Game1.tiposDeAtaque.RocasCongeladas;
                    datosDePersonaje.numeroColores = 4;
                    datosDePersonaje.bloquesPorCadena = 2;
                    break;
                case Game1.Personajes.Pacifista:
                    datosDePersonaje.tipoCursor = Cursor.tiposDeCursor.UnBloqueMovil;
                    datosDePersonaje.tipoJuego = Game1.tiposDeJuego.TresConectadas;
                    datosDePersonaje.tipoAtaque = Game1.tiposDeAtaque.RelojBomba;
                    datosDePersonaje.numeroColores = 6;
                    datosDePersonaje.bloquesPorCadena = 1;
                    break;
            }
            return datosDePersonaje;
        }

        /// <summary>
        /// Default number of colours for a game type. The fewer pieces a match needs, the more
        /// colours are used, for example 6 for two or three connected and 3 for six in a line.
        /// </summary>
        public static int NumColoresPorDefecto(Game1.tiposDeJuego tipoJuego)
        {
            switch (tipoJuego)
            {
                case Game1.tiposDeJuego.DosConnectadas:
                case Game1.tiposDeJuego.TresConectadas:
                    return 6;
                case Game1.tiposDeJuego.TresEnLinea:
                case Game1.tiposDeJuego.CuatroEnLinea:
                case Game1.tiposDeJuego.CuatroConectadas:
                case Game1.tiposDeJuego.DosPorDos:
                    return 4;
                case Game1.tiposDeJuego.CincoEnLinea:
                case Game1.tiposDeJuego.SeisEnLinea:
                case Game1.tiposDeJuego.CincoConectadas:
                    return 3;
                // Only the nine game types above are handled; any other value raises a plain
                // Exception rather than falling back to a count.
                default:
                    throw new Exception("tipo de juego no programado");

            }
        }

        /// <summary>
        /// Maps an attack type to a block count: 1 for the bomb clock, 3 for frozen rocks, timed
        /// pieces and encapsulated pieces, and 4 for rocks and grey pieces. Any other value,
        /// Diamante included, reaches the default branch and throws.
        /// </summary>
        public static int NumBloquesAtaque(Game1.tiposDeAtaque tipoAtaque)
        {
            switch (tipoAtaque)
            { 
                case Game1.tiposDeAtaque.RelojBomba:
                    return 1;
                case Game1.tiposDeAtaque.RocasCongeladas:
                case Game1.tiposDeAtaque.PiezasTemporizadas:
                case Game1.tiposDeAtaque.PiezasEncapsuladas:
                    return 3;
                case Game1.tiposDeAtaque.Rocas:
                case Game1.tiposDeAtaque.PiezasGrises:
                    return 4;
                default:
                    throw new Exception("tipo ataque no programado");
            }
        }

        /// <summary>
        /// Mutable record of one character's setup, with public fields set directly by
        /// DatosSegunPersonaje and handed by the selection screens to the game screen's
        /// constructor.
        /// </summary>
        public sealed class DatosDePersonaje
        {
            public Game1.Personajes personaje;
            public Cursor.tiposDeCursor tipoCursor;
            public Game1.tiposDeJuego tipoJuego;
            public Game1.tiposDeAtaque tipoAtaque;
            public int numeroColores;
            /// <summary>
            /// Set per character next to the colour count; the table's values run from 1 for
            /// Pacifista to 4 for Cyborg.
            /// </summary>
            public int bloquesPorCadena;

            public DatosDePersonaje()
            { 
                
            }
        }
    }
}
