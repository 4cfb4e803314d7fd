/*
 * Runs an arcade run for one player against a shuffled queue of six opponents' character data,
 * where the opponent at the front of the queue is the current one. The constructor fills the
 * queue, shuffles it and builds the first AI personality. AvanzaAlPersonajeSiguiente then drops
 * each beaten opponent and builds a stronger personality from the next player number. The chosen
 * difficulty shapes the nested PersonalidadAI, which turns player number and difficulty into a
 * pause between moves and a desired free percentage, and it can also slow the panel's scrolling.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;
using System.Linq;

namespace Another_Puzzle_LIVE
{
    public class GestorPartidaArcade
    {
        /// <summary>
        /// Remaining opponents; index 0 is the current one, and the list shrinks by one each time
        /// an opponent is beaten.
        /// </summary>
        List<GestorDatosDePersonajes.DatosDePersonaje> listaDatosEnemigos;

        /// <summary>
        /// Starts at Uno and climbs by one per opponent; it is used only to derive the
        /// personality's strength.
        /// </summary>
        private PersonalidadAI.NumeroJugador numeroJugador;
        private PersonalidadAI.Dificultad dificultad;
        private PersonalidadAI personalidadAI;
        /// <summary>
        /// Replaced, not added to, by ActualizaPuntos.
        /// </summary>
        private int puntosJugador;
        public int PuntosJugador { get { return puntosJugador; } }

        private Random ran = new Random();

        public GestorPartidaArcade(PersonalidadAI.Dificultad dificultad)
        {
            this.dificultad = dificultad;
            listaDatosEnemigos = new List<GestorDatosDePersonajes.DatosDePersonaje>();
            LlenaListaDeDatosDeEnemigos(listaDatosEnemigos);
            // The shuffle returns a new list and empties the one passed in, so the field has to be
            // reassigned here.
            listaDatosEnemigos = OrdenaListaAleatoriamente(listaDatosEnemigos);
            numeroJugador = PersonalidadAI.NumeroJugador.Uno;
            personalidadAI = new PersonalidadAI(numeroJugador, dificultad);
            puntosJugador = 0;
        }

        public void ActualizaPuntos(int puntos)
        {
            puntosJugador = puntos;
        }

        public GestorDatosDePersonajes.DatosDePersonaje DatosPersonajeActual()
        {
            // Requires a non-empty queue; once the last opponent has been removed, this index
            // throws.
            return listaDatosEnemigos[0];
        }

        public PersonalidadAI PersonalidadActual()
        {
            return personalidadAI;
        }

        public int NumeroEnemigoActual()
        {
            // With six opponents loaded, the first gives 7 - 6 = 1 and the last gives 7 - 1 = 6.
            return 7 - listaDatosEnemigos.Count();
        }

        /// <returns>True si hay un siguiente enemigo con el que enfrentarse, false si ya se han enfrentado a todos</returns>
        public bool AvanzaAlPersonajeSiguiente()
        {
            // The beaten opponent is removed first, so the count check sees only those still to
            // face.
            listaDatosEnemigos.RemoveAt(0);
            if (listaDatosEnemigos.Count == 0)
            {
                return false; //fin de la partida, ha ganado contra todos los enemigos
            }

            // With six opponents at most five advances get this far, which takes the number from
            // Uno (0) to Seis (5).
            if ((int)numeroJugador < PersonalidadAI.totalNumeroJugadores)
                numeroJugador++;
            // A fresh personality for each opponent, so pauses shrink and the desired free
            // percentage drops as the run goes on.
            personalidadAI = new PersonalidadAI(numeroJugador, dificultad);

            return true;
        }

        private void LlenaListaDeDatosDeEnemigos(List<GestorDatosDePersonajes.DatosDePersonaje> lista)
        {
            GestorDatosDePersonajes gestorDatos = new GestorDatosDePersonajes();
            // Loads the first six values of Game1.Personajes, cast from 0 to 5 in enum order.
            for (int i = 0; i < 6; i++) //la siguiente instrucción requiere que el orden en Game1.Personajes sea exactamente el descrito
            {
                lista.Add(gestorDatos.DatosSegunPersonaje((Game1.Personajes)i));
            }
        }

        private List<GestorDatosDePersonajes.DatosDePersonaje> OrdenaListaAleatoriamente(List<GestorDatosDePersonajes.DatosDePersonaje> listaOrdenada)
        {
            List<GestorDatosDePersonajes.DatosDePersonaje> listaOrdenadaAleatoriamente = new List<GestorDatosDePersonajes.DatosDePersonaje>();
            do
            {
                // Random.Next(n) returns 0 to n-1, so any remaining entry can be drawn; each draw
                // moves it out of the input list. An empty input would fail on the first pass,
                // because the body runs before the count is checked.
                int posicionAleatoria = ran.Next(listaOrdenada.Count); //en primer lugar, saco datos de un personaje aleatorio y lo colloco en la primera posición
                listaOrdenadaAleatoriamente.Add(listaOrdenada[posicionAleatoria]);
                listaOrdenada.RemoveAt(posicionAleatoria);

            } while (listaOrdenada.Count > 0);

            return listaOrdenadaAleatoriamente;
        }

        /// <summary>
        /// Only the two easiest levels change the panel. MuyFacil cuts scroll speed to a tenth (1.0
        /// becomes 0.1) and removes the per-frame speed increase, while Facil cuts both to 30%.
        /// Normal and harder levels leave the panel as it is.
        /// </summary>
        public void ModificaPanelSegunDificultad(PanelDePiezas panel)
        {
            switch(dificultad)
            {
                case PersonalidadAI.Dificultad.MuyFacil:
                    panel.velocidadEscrolVertical *= 0.1f;
                    panel.incrementoVelocidadEscrolHaciaArribaPorFotograma = 0f;
                    break;
                
                case PersonalidadAI.Dificultad.Facil:
                    panel.velocidadEscrolVertical *= 0.3f;
                    panel.incrementoVelocidadEscrolHaciaArribaPorFotograma *= 0.3f;
                    break;
            }
        }

        public sealed class PersonalidadAI
        {
            public static readonly int totalNumeroJugadores = 6;
            public enum NumeroJugador
            {
                Uno,
                Dos,
                Tres,
                Cuatro,
                Cinco,
                Seis
            }
            public enum Dificultad
            {
                MuyFacil,
                Facil,
                Normal,
                Dificil,
                Extremo
            }

            private NumeroJugador numeroJugadorAI; //por si se necesita saber luego 
            private Dificultad dificultadAI;
            private int pausaEntreMovimientos;
            private int porcentajeLibreDeseado;

            public Dificultad DificultadAI { get { return dificultadAI; } }
            public int PausaEntreMovimientos { get { return pausaEntreMovimientos; } }
            public int PorcentajeLibreDeseado { get { return porcentajeLibreDeseado; } }

            public PersonalidadAI(NumeroJugador numeroJugador, Dificultad dificultad)
            {
                dificultadAI = dificultad;
                numeroJugadorAI = numeroJugador;

                // Uno gives 1/6 ≈ 0.167 and Seis gives 6/6 = 1, so the lerps below move toward
                // their harder end as the player number rises.
                float factorNormalizadoDeJugadores = ((int)numeroJugador + 1) / (float)totalNumeroJugadores;

                //calculos de la personalidad: a mayor numeroJugador → cambio de posición cada vez en menos tiempo y hacia líneas con menos huecos libres
                pausaEntreMovimientos = (int)MathHelper.Lerp(30, 5, factorNormalizadoDeJugadores);
                // Uno gets a pause of 30 - 25 × 0.167 ≈ 25.8, truncated to 25, and a desired free
                // percentage of 91; Seis gets 5 and 50.
                porcentajeLibreDeseado = (int)MathHelper.Lerp(100, 50, factorNormalizadoDeJugadores);

                //aplica la dificultad
                float multiplicador = MultiplicadorPausaEntreMovimientosSegunDificultad(dificultad);
                // Normal keeps the pause as it is. Uno on MuyFacil gets 25 × 3 = 75 frames, while
                // Seis on Extremo gets 5 × 0.1 = 0.5, truncated to 0.
                pausaEntreMovimientos = (int)(pausaEntreMovimientos * multiplicador);

                // Only the two hardest levels lower the desired free percentage: Seis on Extremo
                // goes from 50 to 25, and on Dificil to 37.
                if (dificultad == Dificultad.Extremo)
                    porcentajeLibreDeseado = (int)(porcentajeLibreDeseado * 0.5f);
                if (dificultad == Dificultad.Dificil)
                    porcentajeLibreDeseado = (int)(porcentajeLibreDeseado * 0.75f);
            }

            /// <summary>
            /// Each of the five levels has its own factor, and any other enum value throws.
            /// </summary>
            private float MultiplicadorPausaEntreMovimientosSegunDificultad(Dificultad dificultad)
            {
                switch (dificultad)
                {
                    case Dificultad.MuyFacil:
                        return 3f;

                    case Dificultad.Facil:
                        return 2f;

                    case Dificultad.Normal: //valor por defecto
                        return 1f;

                    case Dificultad.Dificil:
                        return 0.5f;

                    case Dificultad.Extremo:
                        return 0.1f;

                    default:
                        throw new Exception("Nivel de dificultad no programado");
                }
            }

        }
    }
}
