using System;
using System.Collections.Generic;
using Another_Puzzle_LIVE.Juego.Network;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Sistema para gestionar los diferentes ataques en los juegos
    /// </summary>
    public class SistemaDeAtaques
    {
        //lista de todos los ataques
        public static List<Ataque> ataques = new List<Ataque>();
        //lista de los ataques que están en preparación (contadorParaAtaque > 0)
        private static List<Ataque> ataquesEnPreparacion = new List<Ataque>();

        //El total de colores que se lanzarán en los ataques en función de la dificultad
        private int totalColores;

        //necesario para comprobar los ataques en preparación
        private PanelDePiezas panel;

        private Random ran;

        /// <summary>
        /// constructor de la clase
        /// </summary>
        /// <param name="maxNumColores">Número máximo de colores</param>
        /// <param name="ataqueEnPreparacion">si estamos usando netowrkina necesitamos saber si otro ataque lo penaliza</param>
        /// <param name="seedRandom">seed para sacar piezas o rocas estáticas random</param>
        /// <param name="panel">Panel que aplica los ataques (no lo envía)</param>
        public SistemaDeAtaques(int maxNumColores, Ataque ataqueEnPreparacion, int seedRandom, PanelDePiezas panel)
        {
            ataques.Clear();
            totalColores = maxNumColores;
            ran = new Random(seedRandom);
            this.panel = panel;
            
            //limpiamos la lista de ataquesEnPreparacion
            for (int i = 0; i < ataquesEnPreparacion.Count; i++)
            {
                // After a removal the scan restarts: i++ then runs, so index 0 is checked again.
                if (ataquesEnPreparacion[i].deQuien == panel.gamerID)
                {
                    ataquesEnPreparacion.RemoveAt(i);
                    i = -1;
                }
            }
            // The panel's pending attack is registered so other players' CuentaBloquesEntrantes
            // counts it.
            ataquesEnPreparacion.Add(panel.ataqueEnPreparacion);
        }

        /// <summary>
        /// No llamar. Uso obligatorio con los combos del GestorDeCombos
        /// </summary>
        public void Dispose()
        {
            ataques.Clear();
            ataquesEnPreparacion.Clear();
        }

        /// <summary>
        /// Función para encolar un ataque en este sistema.
        /// </summary>
        /// <param name="deQuien">Indica de qué gamerID proviene</param>
        /// <param name="numBloques">Num de rocas</param>
        /// <param name="numCadenas">Num de cadenas</param>
        /// <param name="tipoDeAtaque">el tipo de ataque</param>
        /// <param name="multiplicadorAtaque">multiplicador del  ataque</param>
        public void encolaAtaque(
            byte deQuien,
            int numBloques, int numCadenas,
            Game1.tiposDeAtaque tipoDeAtaque,
            int multiplicadorAtaque)
        {
            int totalBloques = calculaTotalBloques(numBloques, numCadenas, multiplicadorAtaque, tipoDeAtaque);

            var ataque = new Ataque(deQuien, totalBloques, numBloques, numCadenas, tipoDeAtaque);

            //Si estamos en red no encolamos el ataque ahora, lo haremos con su recepción
            if (panel.tipoJugador == PanelDePiezas.TipoJugador.NetworkLocal)
            {
                panel.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.Ataque, deQuien, numBloques, numCadenas, tipoDeAtaque, multiplicadorAtaque);
            }
            else
            {
                ataques.Add(ataque);
            }
        }

        //Se usa tanto en panelde piezas (antes de encolar el ataque) y en encolar ataque (cuando vienen por red
        /// <summary>
        /// Función para calcular los bloques totales mandados en un ataque
        /// </summary>
        /// <param name="numBloques">Num de rocas</param>
        /// <param name="numCadenas">Num de cadenas</param>
        /// <param name="multiplicadorAtaque">multiplicador del  ataque</param>
        /// <param name="tipoDeAtaque">el tipo de ataque</param>
        /// <returns>entero con el total de bloques que caerán después</returns>
        public int calculaTotalBloques(int numBloques, int numCadenas, int multiplicadorAtaque, Game1.tiposDeAtaque tipoDeAtaque)
        {
            int totalBloques;
            //Con diamantes y relojes no cuentan los bloques, solo las cadenas
            switch (tipoDeAtaque)
            {
                case Game1.tiposDeAtaque.Diamante:
                case Game1.tiposDeAtaque.RelojBomba:
                    numBloques = 0;
                    break;
            }

            // The first chain adds nothing: 3 chains with a multiplier of 2 and 4 blocks give
            // (3-1)*2 + 4 = 8.
            totalBloques = (numCadenas - 1) * multiplicadorAtaque; //la primera cadena vale 0 puntos
            totalBloques += numBloques;

            // Clamped to at least 1, so every attack places at least one piece and can finish.
            if (totalBloques < 1)
            {
                //A veces no saca ni el bloque con lo que no se puede continuar (bloques = 0);
                totalBloques = 1;
            }
            return totalBloques;
        }

        /// <summary>
        /// Función que lanza los ataques cuando le toca al tablero de ataques
        /// </summary>
        /// <param name="casillas">Las casillas de la cuenca donde van a caer</param>
        /// <param name="gamerID">Para saber a donde va el ataque y evitar que afecte a los del mismo jugador</param>
        /// <param name="columnas">num de columnas</param>
        /// <param name="filas">número de filas</param>
        /// <param name="casillasDeArriba">Es la cuenca de la fila de arriba del todo de la casilla de arriba</param>
        public void LanzaAtaque(byte gamerID, Pieza[,] casillasDeArriba, Pieza[,] casillas, int columnas, int filas)
        {
            // Iterates over a copy because lanzaAtaqueHelper removes finished attacks from
            // ataques.
            var listaAtaques = new List<Ataque>(ataques);
            foreach (Ataque miAtaque in listaAtaques)
            {
                // Attacks from the same gamerID never land on their own board.
                if (miAtaque.deQuien != gamerID)
                {
                    lanzaAtaqueHelper(miAtaque, casillasDeArriba, casillas, columnas, filas);
                }
            }
        }

        /// <summary>
        /// Función helper para lanzar un ataque
        /// </summary>
        /// <param name="casillasDeArriba">Las casillas de la cuenca donde van a caer</param>
        /// <param name="miAtaque">el ataque en concreto</param>
        /// <param name="columnas">num de columnas</param>
        /// <param name="filas">número de filas</param>
        private void lanzaAtaqueHelper(Ataque miAtaque, Pieza[,] casillasDeArriba, Pieza[,] casillas, int columnas, int filas)
        {
            //Lanzamos las piezas en orden inverso (de abajo hacia arriba)
            for (int y = filas - 1; y >= 0; y--)
            {
                for (int x = 0; x < columnas; x++)
                {
                    if (casillas[x, y].tipoPieza == Pieza.tiposDePieza.Vacio &&
                        casillasDeArriba[x, y].tipoPieza == Pieza.tiposDePieza.Vacio)
                    {
                        //Elegimos el tipo de ataque
                        switch (miAtaque.tipoDeAtaque)
                        {
                            case Game1.tiposDeAtaque.Rocas:
                                casillasDeArriba[x, y].Vacia();
                                casillasDeArriba[x, y].tipoPieza =Pieza.tiposDePieza.RocaNormal;
                                miAtaque.totalBloques--;
                                break;
                            case Game1.tiposDeAtaque.RocasCongeladas:
                                casillasDeArriba[x, y].Vacia();
                                casillasDeArriba[x, y].tipoPieza = Pieza.tiposDePieza.RocaHielo;
                                miAtaque.totalBloques--;
                                break;
                            case Game1.tiposDeAtaque.Diamante:
                                // Diamonds and bomb clocks go into a random column of the current
                                // row; if that cell is occupied nothing is placed and no count is
                                // used.
                                int ranColumna = ran.Next(0, columnas);
                                if (casillas[ranColumna, y].tipoPieza == Pieza.tiposDePieza.Vacio &&
                                    casillasDeArriba[ranColumna, y].tipoPieza == Pieza.tiposDePieza.Vacio)
                                {
                                    casillasDeArriba[ranColumna, y].Vacia();
                                    casillasDeArriba[ranColumna, y].tipoPieza =
                                        Pieza.tiposDePieza.Diamante;
                                    miAtaque.totalBloques--;
                                }
                                break;
                            case Game1.tiposDeAtaque.PiezasGrises:
                                //de momento cae una pieza gris, pero lo puedo modificar facilmente...
                                casillasDeArriba[x, y].Vacia();
                                for (int i = 0; i < 3; i++) //creo que solo se cae una, pero por si acaso son tres...
                                {
                                    casillasDeArriba[x, y].tipoPieza =
                                        TipoPiezaDistinto(x, y, filas, columnas, casillas, casillasDeArriba);
                                    // The grey timer grows with the chain count: 60 to 119 frames
                                    // times numCadenas times 2.
                                    casillasDeArriba[x, y].contadorPiezaGris = ran.Next(60, 120) * miAtaque.numCadenas * 2;
                                }
                                miAtaque.totalBloques--;
                                break;
                            case Game1.tiposDeAtaque.PiezasEncapsuladas:
                                casillasDeArriba[x, y].Vacia();
                                //las piezas encapsuladas empiezan en el tipo 8
                                casillasDeArriba[x, y].tipoPieza = (Pieza.tiposDePieza)(y % totalColores + (int)Pieza.tiposDePieza.VerdeEncapsulada);
                                miAtaque.totalBloques--;
                                break;
                            case Game1.tiposDeAtaque.PiezasTemporizadas:
                                int contador = miAtaque.numCadenas - 1;
                                casillasDeArriba[x, y].Vacia();
                                //las piezas temporizadas empiezan en el tipo 14
                                casillasDeArriba[x, y].tipoPieza = (Pieza.tiposDePieza)(y % totalColores + (int)Pieza.tiposDePieza.VerdeTemporizada);
                                casillasDeArriba[x, y].numeroDePiezaTemporizada = contador;
                                // The counter is at least 1 even for single-chain attacks.
                                if (casillasDeArriba[x, y].numeroDePiezaTemporizada < 1)
                                {
                                    casillasDeArriba[x, y].numeroDePiezaTemporizada = 1;
                                }

                                miAtaque.totalBloques--;
                                break;
                            case Game1.tiposDeAtaque.RelojBomba:
                                int columnaReloj = ran.Next(0, columnas);
                                if (casillas[columnaReloj, y].tipoPieza == Pieza.tiposDePieza.Vacio &&
                                    casillasDeArriba[columnaReloj, y].tipoPieza == Pieza.tiposDePieza.Vacio)
                                {
                                    casillasDeArriba[columnaReloj, y].Vacia();
                                    casillasDeArriba[columnaReloj, y].tipoPieza =Pieza.tiposDePieza.RelojBomba;
                                    miAtaque.totalBloques--;
                                }
                                break;
                            default:
                                throw new NotImplementedException(miAtaque.tipoDeAtaque.ToString());
                        }

                        //Si el ataque se lanza correctamente lo quitamos de la lista
                        if (miAtaque.totalBloques == 0)
                        {
                            ataques.Remove(miAtaque);
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Función para saber si he activado un ataque ya y el bloque aparece en pantalla
        /// </summary>
        /// <param name="gamerID"></param>
        /// <returns></returns>
        public int CuentaBloquesEntrantes(byte gamerID)
        {
            int totalBloques = 0;

            foreach (Ataque ataque in ataquesEnPreparacion)
            {
                if (ataque.deQuien != gamerID)
                {
                    totalBloques += ataque.totalBloques;
                }
            }

            foreach (Ataque ataque in ataques)
            {
                if (ataque.deQuien != gamerID)
                {
                    totalBloques += ataque.totalBloques;
                }
            }
            return totalBloques;
        }

        /// <summary>
        /// Función para obtener un Tipo de Pieza distinto de los adyacentes, así no se crean combos!
        /// </summary>
        /// <param name="filas"></param>
        /// <param name="columnas"></param>
        /// <param name="Casillas"></param>
        /// <param name="CasillasDeArriba"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private Pieza.tiposDePieza TipoPiezaDistinto(
            int x, int y, int filas, int columnas, Pieza[,] Casillas, Pieza[,] CasillasDeArriba)
        {
            var piezaEncontrada = Pieza.tiposDePieza.Vacio;
            const int numeroIntentos = 10;
            for (int indice = 0; indice < numeroIntentos; indice++)
            {
                // Colours are 1..totalColores; after 10 failed tries the last pick is used even if
                // it matches a neighbour.
                piezaEncontrada = (Pieza.tiposDePieza)(ran.Next(totalColores)+1);
                if (!PiezaSeRepite(piezaEncontrada, x, y, filas, columnas, Casillas)
                    && !PiezaSeRepite(piezaEncontrada, x, y, filas, columnas, CasillasDeArriba))
                {
                    break;
                }
            }
            return piezaEncontrada;
        }

        /// <summary>
        /// Función para saber si una pieza se repite en la caída
        /// </summary>
        /// <param name="tipoPieza"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="filas"></param>
        /// <param name="columnas"></param>
        /// <param name="Casillas"></param>
        /// <returns></returns>
        private bool PiezaSeRepite(Pieza.tiposDePieza tipoPieza, int x, int y, int filas, int columnas,
            Pieza[,] Casillas)
        {
            //comprobamos el lado izquierdo
            if (x > 0 && Casillas[x - 1, y].tipoPieza == tipoPieza) return true;
            //comprobamos el lado de arriba
            if (y > 0 && Casillas[x, y - 1].tipoPieza == tipoPieza) return true;
            //comprobamos el lado derecho
            if (x < columnas - 1 && Casillas[x + 1, y].tipoPieza == tipoPieza) return true;
            //comprobamos el lado de abajo
            if (y < filas - 1 && Casillas[x, y + 1].tipoPieza == tipoPieza) return true;

            return false;
        }
    }
}
