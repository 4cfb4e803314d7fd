/*
 * Serializable record of a player's statistics and settings: games started and won, play time,
 * points, best score and per-type tallies of chains and combos. The Añade and Aumenta methods
 * update it during play, and AumentaPuntos lifts record whenever puntos passes it.
 * CombinaOtraEstadistica merges another record into this one. After every change, both tally lists
 * are sorted by tipo from highest to lowest, and the Total properties sum their counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Another_Puzzle_LIVE
{
    ///<summary>
    ///<para>Clase que guarda las estadísticas del jugador.</para>
    ///<para>La clase puede ser serializada.</para>
    ///</summary>
    [Serializable()]
    public class Estadisticas
    {
        public int juegosEmpezados;
        public int juegosGanados;
        /// <summary>
        /// One entry per chain tipo with its count; AñadeCadena and CombinaTabla keep tipos unique
        /// within the list.
        /// </summary>
        public List<TablaCantidades> cantidadesCadenas;
        public List<TablaCantidades> cantidadesCombos;
        /// <summary>
        /// Length in seconds of the latest session, replaced each time rather than summed.
        /// </summary>
        public int ultimoSegundosJugados;
        public int totalSegundosJugado;
        public int record;
        public int puntos;

        /// <summary>
        /// Sum of cantidad over all chain entries: entries {tipo 2: 3, tipo 4: 1} give 4.
        /// </summary>
        public int TotalCadenas
        {
            get { return TotalDeLista(cantidadesCadenas); }
        }

        public int TotalCombos
        {
            get { return TotalDeLista(cantidadesCombos); }
        }

        /// <summary>
        /// Player settings stored with the statistics; EntradaHelper checks vibracion before it
        /// sends rumble to a pad.
        /// </summary>
        public int volumenFX = 100;
        public int volumenMusica = 100;
        public bool vibracion = true;


        public Estadisticas()
        {
            cantidadesCadenas = new List<TablaCantidades>();
            cantidadesCombos = new List<TablaCantidades>();
        }

        /// <summary>
        /// Combina los datos de entrada.
        /// </summary>
        /// <param name="estadistica">Informacion a combinar en los datos actuales.</param>
        public void CombinaOtraEstadistica(Estadisticas estadistica)
        {
            // Game counts and total time are added, the last session time and puntos are taken
            // from the incoming record, and record keeps the higher of the two.
            juegosEmpezados += estadistica.juegosEmpezados;
            juegosGanados += estadistica.juegosGanados;
            ultimoSegundosJugados = estadistica.ultimoSegundosJugados;
            totalSegundosJugado += estadistica.totalSegundosJugado;
            if (estadistica.record > record) record = estadistica.record;
            puntos = estadistica.puntos;

            // Each table is merged by tipo and then sorted again, because entries with new tipos
            // are appended at the end.
            cantidadesCadenas = CombinaTabla(cantidadesCadenas, estadistica.cantidadesCadenas);
            OrdenaCadenas();
            cantidadesCombos = CombinaTabla(cantidadesCombos, estadistica.cantidadesCombos);
            OrdenaCombos();
        }

        /// <summary>
        /// Adds each entry of tablaOrigen into tablaDestino by tipo and returns tablaDestino itself. Matching
        /// entries are increased in place; entries with a new tipo are added as the same object,
        /// not copied.
        /// </summary>
        private List<TablaCantidades> CombinaTabla(List<TablaCantidades> tablaDestino, List<TablaCantidades> tablaOrigen)
        {
            for (int i = 0; i < tablaOrigen.Count; i++)
            {
                TablaCantidades entradaOrigen = tablaOrigen[i];
                bool encontrado = false;
                for (int j = 0; j < tablaDestino.Count; j++)
                {
                    TablaCantidades entradaDestino = tablaDestino[j];
                    if (entradaDestino.tipo == entradaOrigen.tipo)
                    {
                        // TablaCantidades is a class, so this changes the entry stored in
                        // tablaDestino with no write-back.
                        entradaDestino.cantidad += entradaOrigen.cantidad;
                        encontrado = true;
                        break;
                    }
                }
                if (!encontrado)
                {
                    tablaDestino.Add(entradaOrigen);
                }
            }

            return tablaDestino;
        }

        /// <summary>
        /// Suma puntos a los actuales.
        /// </summary>
        /// <param name="puntos">Punto a sumar.</param>
        public void AumentaPuntos(int puntos)
        {
            // Adds to the running total and lifts record if it is beaten: puntos 90, record 100
            // and AumentaPuntos(30) give puntos 120 and record 120.
            this.puntos += puntos;
            ActualizaRecord();
        }

        public void AumentaJuegosEmpezados()
        {
            juegosEmpezados++;
        }

        public void AumentaJuegosGanados()
        {
            juegosGanados++;
        }

        ///<summary>
        ///Log de las cadenas realizadas.
        ///</summary>
        public void AñadeCadena(int tipo)
        {
            // Adds one to the entry with this tipo, or appends a new entry with cantidad 1, then
            // restores the descending order.
            bool meAñadido = false;
            for (int i = 0; i < cantidadesCadenas.Count(); i++)
            {
                if (cantidadesCadenas[i].tipo == tipo)
                {
                    meAñadido = true;
                    cantidadesCadenas[i].cantidad++;
                    break;
                }
            }
            if (!meAñadido)
            {
                TablaCantidades tCadenas = new TablaCantidades();
                tCadenas.tipo = tipo;
                tCadenas.cantidad = 1;
                cantidadesCadenas.Add(tCadenas);
            }
            OrdenaCadenas();
        }

        ///<summary>
        ///Log de los combos realizados.
        ///</summary>
        public void AñadeCombo(int tipo)
        {
            // Same scheme as AñadeCadena, applied to the combo table.
            bool meAñadido = false;
            for (int i = 0; i < cantidadesCombos.Count(); i++)
            {
                if (cantidadesCombos[i].tipo == tipo)
                {
                    meAñadido = true;
                    cantidadesCombos[i].cantidad++;
                    break;
                }
            }
            if (!meAñadido)
            {
                TablaCantidades tCombos = new TablaCantidades();
                tCombos.tipo = tipo;
                tCombos.cantidad = 1;
                cantidadesCombos.Add(tCombos);
            }
            OrdenaCombos();
        }

        /// <summary>
        /// Añade los segundos jugados.
        /// </summary>
        /// <param name="tiempoJuego">Segundos jugados a añadir a los actuales.</param>
        public void AñadeTiempoJugado(int tiempoJuego)
        {
            // Replaces the last session length and adds the same seconds to the running total.
            ultimoSegundosJugados = tiempoJuego;
            totalSegundosJugado += tiempoJuego;
        }

        private void ActualizaRecord()
        {
            if (puntos > record)
            {
                record = puntos;
            }
        }

        private int TotalDeLista(List<TablaCantidades> lista)
        {
            int contador = 0;
            foreach (TablaCantidades t in lista)
            {
                contador += t.cantidad;
            }
            return contador;
        }

        private void OrdenaCadenas()
        {
            cantidadesCadenas.Sort(ComparadorListas);
        }

        private void OrdenaCombos()
        {
            cantidadesCombos.Sort(ComparadorListas);
        }

        /// <summary>
        /// Compares the second argument with the first, which sorts by tipo from highest to lowest:
        /// tipos 2, 5, 3 become 5, 3, 2.
        /// </summary>
        private int ComparadorListas(TablaCantidades tabla1, TablaCantidades tabla2)
        {
            return tabla2.tipo.CompareTo(tabla1.tipo);
        }

        /// <summary>
        /// A class rather than a struct, so an entry read from a list can be changed in place, as
        /// AñadeCadena and CombinaTabla do.
        /// </summary>
        public sealed class TablaCantidades
        {
            public int tipo;
            public int cantidad;
        }
    }
}
