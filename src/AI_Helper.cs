namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Esta clase tiene métodos para auxiliar a la AI contra la máquina. Básicamente funciones de copia del panel, dirigir órdenes...
    /// </summary>
    class AI_Helper
    {
        PanelDePiezas_AI panel;

        /// <summary>
        /// Casillas que hay en el panel
        /// </summary>
        public Pieza[,] casillasBackupAI;
        /// <summary>
        /// Casillas en las que guardamos hipotéticas casillas
        /// </summary>
        public Pieza[,] casillasAI;
        /// <summary>
        /// La pieza que tienes en cursor
        /// </summary>
        Pieza piezaEnCursorBackup;
        /// <summary>
        /// Las piezas del panel que tienes seleccionadas.
        /// </summary>
        public bool[] backupSeleccionAI;

        /// <summary>
        /// Constructor de helper de AI, requiere del panel de IA.
        /// </summary>
        /// <param name="panel">PNael de IA</param>
        public AI_Helper(PanelDePiezas_AI panel)
        {
            this.panel = panel;
            // One flag per cell, flattened from the columnas by filas grid.
            backupSeleccionAI = new bool[panel.columnas * panel.filas];

            casillasAI = new Pieza[panel.columnas, panel.filas];
            casillasBackupAI = new Pieza[panel.columnas, panel.filas];
            piezaEnCursorBackup = new Pieza();

            // Every cell gets its own Pieza so the later Copia calls write into existing objects
            // and never share them with the panel.
            for (int columna = 0; columna < panel.columnas; columna++)
            {
                for (int fila = 0; fila < panel.filas; fila++)
                {
                    casillasAI[columna, fila] = new Pieza();
                    casillasBackupAI[columna, fila] = new Pieza();
                }
            }
        }


        //Copia de seguridad al principio
        /// <summary>
        /// Copia y guarda las casillas del panel y las de backup.
        /// </summary>
        public void BackupInicialCasillasAI()
        {
            // Locks the panel's grid only while reading it, so the snapshot is never taken
            // half-changed; the working copy below is filled outside the lock.
            lock (panel.casillas)
            {
                for (int columna = 0; columna < panel.columnas; columna++)
                {
                    for (int fila = 0; fila < panel.filas; fila++)
                    {
                        casillasBackupAI[columna, fila].Copia(panel.casillas[columna, fila]);
                    }
                }
            }

            for (int columna = 0; columna < panel.columnas; columna++)
            {
                for (int fila = 0; fila < panel.filas; fila++)
                {
                    // casillasAI starts equal to the snapshot, so simulated moves begin from the
                    // real board.
                    casillasAI[columna, fila].Copia(casillasBackupAI[columna, fila]);
                }
            }


            //Guardo la pieza en curso
            piezaEnCursorBackup.Copia(panel.cursor.piezaEnCursor);
        }

        /// <summary>
        /// Restaura las casillas de backup al panel.
        /// </summary>
        public void RestauraCasillasAI()
        {
            for (int columna = 0; columna < panel.columnas; columna++)
            {
                for (int fila = 0; fila < panel.filas; fila++)
                {
                    // Only the working grid is reset from the snapshot; the panel's own casillas
                    // are never written here, but the cursor piece is.
                    casillasAI[columna, fila].Copia(casillasBackupAI[columna, fila]);
                }
            }

            panel.cursor.piezaEnCursor.Copia(piezaEnCursorBackup);
        }

        /// <summary>
        /// Encola la orden de mover aquí el prox. bloque.
        /// </summary>
        /// <param name="corDeseada">Coordenada a la que ha de ir el cursor</param>
        /// <param name="corActual">Coordenada donde se encuentra el cursor del panel</param>
        /// <param name="panel">Panel de la máquina</param>
        public void EncolaMoverAEstaPosicion(Microsoft.Xna.Framework.Vector2 corDeseada, Microsoft.Xna.Framework.Vector2 corActual, PanelDePiezas_AI panel)
        {
            while (corActual.X != corDeseada.X || corActual.Y != corDeseada.Y)
            {
                if (corActual.X < corDeseada.X)
                {
                    corActual.X++;
                    panel.listaDeOrdenes.Add(PanelDePiezas_AI.Orden.MoverDerecha);
                }
                if (corActual.X > corDeseada.X)
                {
                    corActual.X--;
                    panel.listaDeOrdenes.Add(PanelDePiezas_AI.Orden.MoverIzquierda);
                }
                if (corActual.Y > corDeseada.Y)
                {
                    corActual.Y--;
                    panel.listaDeOrdenes.Add(PanelDePiezas_AI.Orden.MoverArriba);
                }
                if (corActual.Y < corDeseada.Y)
                {
                    corActual.Y++;
                    panel.listaDeOrdenes.Add(PanelDePiezas_AI.Orden.MoverAbajo);
                }

                panel.listaDeOrdenes.Add(PanelDePiezas_AI.Orden.PausaMovimiento);
            }
        }

        /// <summary>
        /// Encola la orden dada, y tras eso, ordena pausa de movimiento.
        /// </summary>
        /// <param name="orden"></param>
        /// <param name="panel"></param>
        public void EncolaOrden(PanelDePiezas_AI.Orden orden, PanelDePiezas_AI panel)
        {
            panel.listaDeOrdenes.Add(orden);
            panel.listaDeOrdenes.Add(PanelDePiezas_AI.Orden.PausaMovimiento);
        }

        /// <summary>
        /// Encola una pausa de movimiento en el panel.
        /// </summary>
        public void EncolaPausaMovimiento(PanelDePiezas_AI panel)
        {
            panel.listaDeOrdenes.Add(PanelDePiezas_AI.Orden.PausaMovimiento);
        }

    }
}
