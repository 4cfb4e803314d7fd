using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// One board cell: its type, its animation state and its timers. An empty cell is Vacio in
    /// Reposo.
    /// </summary>
    public class Pieza : IComparable
    {
        /// <summary>
        /// The comments and the code compare these states by name; check both if the order of this
        /// enum changes.
        /// </summary>
        public enum estadosDePieza { Reposo, MoviendoAbajo, MoviendoIzquierda, MoviendoDerecha, MoviendoseArriba, Desapareciendo, CaidaLibre };
        public enum tiposDePieza
        {
            Vacio, Verde, Roja, Azul, Amarilla, Cian, Rosa, RocaNormal,
            VerdeEncapsulada, RojaEncapsulada, AzulEncapsulada, AmarillaEncapsulada, CianEncapsulada, RosaEncapsulada,
            VerdeTemporizada, RojaTemporizada, AzulTemporizada, AmarillaTemporizada, CianTemporizada, RosaTemporizada,
            RocaHielo, Diamante,RelojBomba
        };

        //enumerado order
        //0.-Reposo, 1.-MoviendoAbajo, 2.-MoviendoIzquierda, 3.-MoviendoDerecha, 4.-MoviendoseArriba, 5.-Desapareciendo, 6.-CaidaLibre

        public bool seleccionada;   // se utiliza para indicar si una pieza han sido seleccionada por el cursor del jugador
        public bool candidataACadena;   // se utiliza para indicar si una pieza es candidata de ser seleccionada de manera automática
        public estadosDePieza estadoPieza;
        public estadosDePieza estadoPiezaAnterior;
        public tiposDePieza tipoPieza;
        public tiposDePieza tipoPiezaAnterior;
        public int contadorEstadoDePieza;    // se utilizará para temporizar el estado de desaparición de una pieza
        public int numeroDePiezaTemporizada;
        public float velocidadDeCaida;  // se utiliza en CaidaLibre
        public int contadorRelojBomba;  //Escala de 0 a tiempoRelojBomba
        public int tiempoRelojBomba;    //Corresponde a los segundos que quedan para explotar
        /// <summary>
        /// Frames of the Desapareciendo phase; PanelDePiezas ends it on reaching this count.
        /// </summary>
        public const int tiempoFaseDesaparecimiento = 64;
        public const int tiempoParaAvanzarReloj = 38;   //Corresponde a los segundos reales de explosión (38)
        public int contadorPiezaGris;   // se utiliza para la animación de la pieza gris

        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public Pieza()
        {
            estadoPieza = estadosDePieza.Reposo;
            estadoPiezaAnterior = estadosDePieza.Reposo;
            tipoPieza = tiposDePieza.Vacio;
            tipoPiezaAnterior = tiposDePieza.Vacio;
            contadorEstadoDePieza = 0;
            seleccionada = false;
            candidataACadena = false;
            velocidadDeCaida = 0;
            numeroDePiezaTemporizada = 0;
            tiempoRelojBomba = 0;
            contadorRelojBomba = 0;
            contadorPiezaGris = 0;
        }

        /// <summary>
        /// Constructor de copia
        /// </summary>
        /// <param name="otraPieza">Pieza de la que copiaremos todos los datos</param>
        public Pieza(Pieza otraPieza)
        {
            // Copia assigns every field, so the copy needs no default initialisation first.
            Copia(otraPieza);
        }

        /// <summary>
        /// Metodo que permite realizar un copiado a la pieza de quien nmbro el método
        /// </summary>
        /// <param name="otraPieza">Pieza de la que se copiaran los datos</param>
        public void Copia(Pieza otraPieza)
        {
            candidataACadena = otraPieza.candidataACadena;
            contadorEstadoDePieza = otraPieza.contadorEstadoDePieza;
            estadoPieza = otraPieza.estadoPieza;
            estadoPiezaAnterior = otraPieza.estadoPiezaAnterior;
            seleccionada = otraPieza.seleccionada;
            numeroDePiezaTemporizada = otraPieza.numeroDePiezaTemporizada;
            tipoPieza = otraPieza.tipoPieza;
            tipoPiezaAnterior = otraPieza.tipoPiezaAnterior;
            velocidadDeCaida = otraPieza.velocidadDeCaida;
            contadorRelojBomba = otraPieza.contadorRelojBomba;
            tiempoRelojBomba = otraPieza.tiempoRelojBomba;
            contadorPiezaGris = otraPieza.contadorPiezaGris;
        }

        /// <summary>
        /// Metodo que permite dejar la pieza en estado vacio
        /// </summary>
        public void Vacia()
        {
            candidataACadena = false;
            contadorEstadoDePieza = 0;
            estadoPieza = estadosDePieza.Reposo;
            estadoPiezaAnterior = estadosDePieza.Reposo;
            seleccionada = false;
            numeroDePiezaTemporizada = 0;
            tipoPieza = tiposDePieza.Vacio;
            tipoPiezaAnterior = tiposDePieza.Vacio;
            velocidadDeCaida = 0;
            contadorRelojBomba = 0;
            tiempoRelojBomba = 0;
            contadorPiezaGris = 0;
        }

        /// <summary>
        /// Metodo que indica si la casilla de una pieza se encuentra bloqueda o no
        /// </summary>
        /// <param name="x">Pieza en la coordenada x</param>
        /// <param name="y">Pieza en la coordenada y</param>
        /// <param name="casillas">Array de piezas donde se contiene la pieza</param>
        /// <param name="panel">panel donde se encuentra</param>
        /// <returns>Retorna si la pieza se encuentra bloqueada o no</returns>
        public static bool CasillaBloqueada(int x, int y, Pieza[,] casillas, PanelDePiezas panel)
        {
            // tiene que estar en estado de reposo
            if ((casillas[x, y].estadoPieza != estadosDePieza.Reposo)) { return true; }
            // no esta bloqueada por la izquierda por una pieza en movimiento hacia la derecha
            if ((x > 0) && (casillas[x - 1, y].estadoPieza == estadosDePieza.MoviendoDerecha)) { return true; }
            // no esta bloqueada por la derecha por una pieza en movimiento hacia la izquierda
            if ((x < panel.columnas - 1) && (casillas[x + 1, y].estadoPieza == estadosDePieza.MoviendoIzquierda)) { return true; }
            // no esta bloqueada por arriba por una pieza en movimiento hacia abajo
            if ((y > 0) && ((casillas[x, y - 1].estadoPieza == estadosDePieza.MoviendoAbajo) || (casillas[x, y - 1].estadoPieza == estadosDePieza.CaidaLibre))) { return true; }
            // no esta bloqueada por abajo por una pieza en movimiento hacia arriba
            if ((y < panel.filas - 1) && (casillas[x, y + 1].estadoPieza == estadosDePieza.MoviendoseArriba)) { return true; }
            //no está bloqueda por los dos bordes derecho e izquierdo
            if ((x == 0) && (casillas[(x + panel.columnas - 1), y].estadoPieza == estadosDePieza.MoviendoDerecha)) { return true; }
            if ((x == panel.columnas - 1) && (casillas[0, y].estadoPieza == estadosDePieza.MoviendoIzquierda)) { return true; }
            return false;
        }

        /// <summary>
        /// Metodo que actualiza en la pieza de los estados de piezas anteriores
        /// </summary>
        public void ActualizaAnteriores()
        {
            // Stores the current state and type so the next frame can detect a change against
            // them.
            estadoPiezaAnterior = estadoPieza;
            tipoPiezaAnterior = tipoPieza;
        }

        /// <summary>
        /// Comparador usado por el method overloding para ordenar a las piezas
        /// </summary>
        /// <param name="obj">Pieza a comparar</param>
        /// <returns>1 si son diferentes, 0 si son iguales</returns>
        public int CompareTo(Object obj)
        {
            if (obj is Pieza)
            {
                Pieza objetoAComparar = obj as Pieza;

                // Only the type, state, timed-piece number and bomb time are compared exactly;
                // selection, chain candidacy and fall speed are ignored.
                if (tipoPieza != objetoAComparar.tipoPieza)
                    return 1;

                if (estadoPieza != objetoAComparar.estadoPieza)
                    return 1;

                if (numeroDePiezaTemporizada != objetoAComparar.numeroDePiezaTemporizada)
                    return 1;

                if (tiempoRelojBomba != objetoAComparar.tiempoRelojBomba)
                    return 1;

                //para que si la primera es 0 y la otra no también sean diferentes y lo cuente todo
                if (contadorPiezaGris == 0 && objetoAComparar.contadorPiezaGris != 0)
                    return 1;
                if (contadorPiezaGris != 0 && objetoAComparar.contadorPiezaGris == 0)
                    return 1;


                // The state counter only matters when this one is ahead: with 5 against 3 the
                // result is 1, with 3 against 5 it is 0.
                if (contadorEstadoDePieza > objetoAComparar.contadorEstadoDePieza)
                    return 1;

                return 0;
            }
            else
            {
                // Comparing with anything that is not a Pieza, null included, throws.
                throw new ArgumentException();
            }
        }
    }
}
