using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    /* clase base de el método de transición general, para ser derivada en clases concretas */
    public class TransicionBase
    {
        /*variables */
        protected float transicionNormalizada;
        protected Pantalla.EstadosPantalla estadoPantalla;

        //el método base de aplica transición favorece un parrafo creciendo a partir de la coordenada X indicada
        public List<Another_Puzzle_LIVE.Menu.EntradaMenu> AplicaTransicion(List<Another_Puzzle_LIVE.Menu.EntradaMenu> entradasMenu, float transicionNormalizada,
            Pantalla.EstadosPantalla estadoPantalla)
        {
            this.transicionNormalizada = transicionNormalizada;
            this.estadoPantalla = estadoPantalla;

            /*el método aplica las transiciones normalizadas que se calculan inmediatamente y se aplican a las entradas */
            float delay = 0.2f;
            // Example: 5 entries give 1.0, so the last row starts moving as the first finishes.
            float duracion = delay * entradasMenu.Count;            //transición normalizada se ve afectada por el numero de entradas

            for (int i = 0; i < entradasMenu.Count; i++)
            {
                Another_Puzzle_LIVE.Menu.EntradaMenu entrada = entradasMenu[i];

                /* posición del renglon */
                int renglon = estadoPantalla == Pantalla.EstadosPantalla.Activo ? i : entradasMenu.Count - i;

                // The delay of each row shifts its own start; clamping to 0..1 keeps rows that
                // have not started or have finished still.
                float transicionNormalizadaEntrada = 
                    MathHelper.Lerp(0f, duracion, transicionNormalizada) +
                    transicionNormalizada - renglon * delay;
                transicionNormalizadaEntrada = MathHelper.Clamp(transicionNormalizadaEntrada, 0, 1);
                transicionNormalizadaEntrada = MathHelper.SmoothStep(0, 1, transicionNormalizadaEntrada);

                // Entries are rebuilt before the effects are applied, so the effects work on a
                // fresh copy of each entry.
                entrada = new Another_Puzzle_LIVE.Menu.EntradaMenu(entrada.Texto, entrada.Color, entrada.Posicion, entrada.Centro, entrada.Escala, entrada.Rotacion);
                // The entry the effects return is the one stored.
                entrada = AplicaEfectosAEntrada(entrada, transicionNormalizadaEntrada);

                entradasMenu[i] = entrada;
            }

            return entradasMenu;

        }

        /*aqui se puede añadir cualquier efecto (mantener entrada, cambiar color, posicion, tamaño,...) */

        virtual protected Another_Puzzle_LIVE.Menu.EntradaMenu AplicaEfectosAEntrada(Another_Puzzle_LIVE.Menu.EntradaMenu miEntradaMenu, float transicionNormalizadaEntrada)
        {
            return miEntradaMenu; //normal
        }
    }
}
