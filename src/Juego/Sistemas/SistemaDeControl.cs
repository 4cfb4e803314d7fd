/*
 * Buffers player orders for one piece panel and applies them once per frame. Callers queue orders
 * with EncolaOrden, and Update runs every queued order against the panel in the order they were
 * queued. It then empties the queue, so no order carries over to the next frame. Cursor moves and
 * actions go straight to the panel's cursor. SubirPanel and NoSubirPanel only toggle a flag that
 * persists between frames and decides whether the panel is raised each frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE.Juego.Sistemas
{
    public class SistemaDeControl
    {
        /// <summary>
        /// Four cursor moves, four face-button actions, and a pair that switches raising on and
        /// off.
        /// </summary>
        public enum Ordenes { MoverArriba, MoverAbajo, MoverIzquierda, MoverDerecha, AccionA, AccionB, AccionX, AccionY, SubirPanel, NoSubirPanel }

        PanelDePiezas panel;
        List<Ordenes> listaOrdenes;
        /// <summary>
        /// Raise state kept across frames; it changes only when a SubirPanel or NoSubirPanel order
        /// arrives, so one order starts raising and another stops it.
        /// </summary>
        bool subiendoPanel;

        NetworkHelper networkHelper = Game1.networkHelper;

        public SistemaDeControl(PanelDePiezas panel)
        {
            this.panel = panel;
            listaOrdenes = new List<Ordenes>();
            subiendoPanel = false;
        }

        public void EncolaOrden(Ordenes orden)
        {
            listaOrdenes.Add(orden);
        }

        /// <summary>
        /// Orders must be queued before this call to take effect this frame; anything queued later
        /// waits for the next Update.
        /// </summary>
        public void Update()
        {
            EjecutaOrdenes();
            // Clearing only after execution means duplicates queued in one frame each run once;
            // two MoverArriba orders move the cursor twice.
            listaOrdenes.Clear();
        }

        void EjecutaOrdenes()
        {
            // Iterating over a copy lets the failure branches remove entries from listaOrdenes
            // without breaking the enumeration; Remove drops the first equal entry.
            foreach (Ordenes orden in new List<Ordenes>(listaOrdenes))
            {
                switch (orden)
                {
                    case Ordenes.MoverArriba:
                        // A false result from MueveCursor drops the order from the queue; all four
                        // moves pass true as the second argument.
                        if (!panel.cursor.MueveCursor(Cursor.movimientosDelCursor.Arriba, true))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.MoverAbajo:
                        if (!panel.cursor.MueveCursor(Cursor.movimientosDelCursor.Abajo, true))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.MoverIzquierda:
                        if (!panel.cursor.MueveCursor(Cursor.movimientosDelCursor.Izquierda, true))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.MoverDerecha:
                        if (!panel.cursor.MueveCursor(Cursor.movimientosDelCursor.Derecha, true))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.AccionA:
                        // Each action maps to one cursor rotation direction: A to AbajoHorarioA, B
                        // to DerechaAntihorarioB, X to IzquierdaX, Y to ArribaY.
                        if (!panel.CursorActua(Cursor.direccionesDeGiro.AbajoHorarioA))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.AccionB:
                        if (!panel.CursorActua(Cursor.direccionesDeGiro.DerechaAntihorarioB))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.AccionX:
                        if (!panel.CursorActua(Cursor.direccionesDeGiro.IzquierdaX))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.AccionY:
                        if (!panel.CursorActua(Cursor.direccionesDeGiro.ArribaY))
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.SubirPanel:
                        // A SubirPanel that arrives while the panel is already raising changes
                        // nothing and is dropped.
                        if (!subiendoPanel)
                        {
                            subiendoPanel = true;
                        }
                        else
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    case Ordenes.NoSubirPanel:
                        // Likewise, NoSubirPanel only has an effect when raising is on.
                        if (subiendoPanel)
                        {
                            subiendoPanel = false;
                        }
                        else
                        {
                            listaOrdenes.Remove(orden);
                        }
                        break;
                    default:
                        // Reached only if a value outside the declared Ordenes members is cast in.
                        throw new ArgumentOutOfRangeException("orden", orden.ToString());
                }
            }
            // Raising is applied once a frame, after the orders, whether or not any came.
            if (subiendoPanel)
            {
                panel.SubimosElPanel();
            }
            else
            {
                panel.YaNoSubimosElPanel();
            }
        }
    }
}
