using System.Collections.Generic;

namespace Another_Puzzle_LIVE.Utils
{
    ///<summary>
    ///Representa que proceso esta ocupado o libre
    ///<para>Para Xbox360.</para>
    ///</summary>
    class Proceso
    {
        public NumeroProceso numProceso;
        public EstadoProceso estadoProceso;

        public Proceso(NumeroProceso numProceso, EstadoProceso estadoProceso)
        {
            this.numProceso = numProceso;
            this.estadoProceso = estadoProceso;
        }
    }

    ///<summary>
    ///Distribuye el procesamiento de los hilos en la 360.
    ///<para>Para Xbox360.</para>
    ///</summary>
    public class GestorProcesos
    {
        /// <summary>
        /// The list is static, so building a new GestorProcesos resets every slot to free,
        /// including any held by other instances.
        /// </summary>
        private static List<Proceso> listaProcesos;

        public GestorProcesos()
        {
            listaProcesos = new List<Proceso>();
            listaProcesos.Add(new Proceso(NumeroProceso.tres,EstadoProceso.libre));
            listaProcesos.Add(new Proceso(NumeroProceso.cuatro,EstadoProceso.libre));
            listaProcesos.Add(new Proceso(NumeroProceso.cinco,EstadoProceso.libre));
        }

        ///<summary>
        ///Ocupa un procesador.
        ///<para>Para Xbox360.</para>
        ///</summary>
        public NumeroProceso OcuparProceso()
        {
            // Hands out the first free slot in list order: tres, then cuatro, then cinco.
            lock (listaProcesos)
            {
                foreach (Proceso p in listaProcesos)
                {
                    if (p.estadoProceso == EstadoProceso.libre)
                    {
                        p.estadoProceso = EstadoProceso.ocupado;
                        return p.numProceso;
                    }
                }
            }
            //En caso de fallo devuelve el procesador 5
            return NumeroProceso.cinco;
        }

        ///<summary>
        ///Libera un procesador.
        ///<para>Para Xbox360.</para>
        ///</summary>
        ///<param name="numProceso">Procesador a liberar
        ///enum:
        ///<br>tres,cuatro,cinco
        ///</param>
        public void LiberaProceso(NumeroProceso numProceso)
        {
            lock (listaProcesos)
            {
                foreach (Proceso p in listaProcesos)
                {
                    if (p.numProceso == numProceso)
                    {
                        // Freeing a slot that is already free does nothing, so calling this twice
                        // is harmless.
                        if (p.estadoProceso == EstadoProceso.ocupado)
                        {
                            p.estadoProceso = EstadoProceso.libre;
                        }
                        break;
                    }
                }
            }
        }

        ///<summary>
        ///Devuelve el bit del procesador
        ///<para>Para la Xbox360.</para>
        ///</summary>
        public int Affinity(NumeroProceso numProceso)
        {
            // Any value not listed here falls through to 0x01.
            switch (numProceso)
            {
                case NumeroProceso.tres:
                    return 0x03;
                case NumeroProceso.cuatro:
                    return 0x04;
                case NumeroProceso.cinco:
                    return 0x05;
            }
            return 0x01;
        }
    }
}
