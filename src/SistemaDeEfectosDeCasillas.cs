/*
 * Fixed pool of board-cell effects that move the position at which pieces are drawn. creaEfecto
 * puts a new effect in the first empty or inactive slot and refuses one that exactly repeats an
 * active effect. Update advances every active effect. The aplicaEfectos methods pass a piece's
 * coordinate through each active effect in slot order, optionally limited to one type.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Another_Puzzle_LIVE.Juego;

namespace Another_Puzzle_LIVE
{
    public class SistemaDeEfectosDeCasillas
    {
        public enum TiposDeEfectosDeCasillas
        { 
            Tembleque,
            InerciaDeCaida,
            OndaExpansiva
        }
        
        EfectoDeCasillas[] efectosDeCasillas;
        public SistemaDeEfectosDeCasillas(int numEfectos)
        {
            // Slots start as null; capacity stays at numEfectos, and a slot is reused once its
            // effect is no longer active.
            efectosDeCasillas = new EfectoDeCasillas[numEfectos];
        }

        public bool creaEfecto(int columna, int fila, TiposDeEfectosDeCasillas tipoDeEfecto, float intensidad, int duracion)
        {
            for (int i = 0; i < efectosDeCasillas.Length; i++)
            {
                // An active effect with the same type, origin cell and intensity (exact float
                // equality) makes the call return false and add nothing; the duration is not
                // compared.
                if (efectosDeCasillas[i] != null && efectosDeCasillas[i].activo)
                {
                    if (efectosDeCasillas[i].tipoDeEfecto == tipoDeEfecto
                        && efectosDeCasillas[i].columnaDeOrigen == columna
                        && efectosDeCasillas[i].filaDeOrigen == fila
                        && efectosDeCasillas[i].intensidad == intensidad
                        )
                    {
                        return false;
                    }
                }
            }
            // The first slot that is null or no longer active receives a new effect object.
            for (int i = 0; i < efectosDeCasillas.Length; i++)
            {
                if (efectosDeCasillas[i] == null || !efectosDeCasillas[i].activo)
                {
                     efectosDeCasillas[i] = new EfectoDeCasillas(columna, fila, tipoDeEfecto, intensidad, duracion);
                     break;
                }
            }
            return true;
        }

        public void Update()
        {
            for (int i = 0; i < efectosDeCasillas.Length; i++)
            {
                if (efectosDeCasillas[i] != null && efectosDeCasillas[i].activo)
                {
                     // Only active effects are advanced; inactive ones stay in their slots until
                     // creaEfecto overwrites them.
                     efectosDeCasillas[i].update();
                }
            }
        }

        public Vector2 aplicaEfectos(int x, int y, Vector2 coordenadaPieza)
        {
            // Each active effect receives the coordinate already moved by the ones before it, so
            // the offsets add up in slot order.
            for (int i = 0; i < efectosDeCasillas.Length; i++)
            {
                if (efectosDeCasillas[i] != null && efectosDeCasillas[i].activo)
                {
                    coordenadaPieza = efectosDeCasillas[i].aplicaEfecto(x, y, coordenadaPieza);
                }
            }
            return coordenadaPieza;
        }

        public Vector2 aplicaEfectos(int x, int y, Vector2 coordenadaPieza, TiposDeEfectosDeCasillas efecto)
        {
            for (int i = 0; i < efectosDeCasillas.Length; i++)
            {
                // Same chaining as the method above, but only effects of the given type take part.
                if (efectosDeCasillas[i] != null && efectosDeCasillas[i].activo && efectosDeCasillas[i].tipoDeEfecto == efecto)
                {
                    coordenadaPieza = efectosDeCasillas[i].aplicaEfecto(x, y, coordenadaPieza);
                }
            }
            return coordenadaPieza;
        }

        /// <summary>
        /// Gives the same result as the filtered aplicaEfectos called with
        /// TiposDeEfectosDeCasillas.OndaExpansiva.
        /// </summary>
        public Vector2 aplicaEfectoOndaExpansiva(int x, int y, Vector2 coordenadaPieza)
        {
            for (int i = 0; i < efectosDeCasillas.Length; i++)
            {
                if (efectosDeCasillas[i] != null && efectosDeCasillas[i].activo && efectosDeCasillas[i].tipoDeEfecto == TiposDeEfectosDeCasillas.OndaExpansiva)
                {
                    coordenadaPieza = efectosDeCasillas[i].aplicaEfecto(x, y, coordenadaPieza);
                }
            }
            return coordenadaPieza;
        }
    }
}
