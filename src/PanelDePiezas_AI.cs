/*
 * Runs a computer-controlled panel. Each frame, after the normal panel update, a state machine
 * does one of three things: it carries out queued cursor orders, raises the panel when there is
 * too much free space, or starts a background thread that searches for a move plan. The search
 * grows a breadth-first tree in listaDeNodos. It scores each node by replaying the node's path on
 * aiHelper's copy of the board, and stops on a node that meets the goal or when its frame budget
 * runs out. The winner's path is turned into moves and presses on listaDeOrdenes. Both threads
 * share estadoAI, numCiclos and reiniciarAI, and reiniciarAI cancels a running search.
 */
#region using statements

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

#endregion

namespace Another_Puzzle_LIVE {
    /// <summary>
    /// Takes the board and its per-frame steps from PanelDePiezas and hooks UpdateAI onto the end
    /// of the in-play update, so the AI acts on the board as each frame leaves it.
    /// </summary>
    public class PanelDePiezas_AI : PanelDePiezas {

        // < <<<<<<<<------------------------------------
        //|   Inicio Definiciones de Enums

        public enum Orden {
            /// <summary>
            /// Entries of listaDeOrdenes. The four moves step the cursor one cell. The Pulsar
            /// entries are presses carried out through CursorActua. PausaMovimiento makes UpdateAI
            /// skip frames by setting contadorFotogramas negative.
            /// </summary>
            MoverArriba ,
            MoverAbajo ,
            MoverIzquierda ,
            MoverDerecha,
            PulsarA,
            PulsarB,
            PulsarX,
            PulsarY ,
            PausaMovimiento ,
        }

        /// <summary>
        /// Lifecycle of a search node: CreaNodosHijos creates it as Nuevo, PuntuaNodo makes it
        /// Abierto once it is scored, and ExpandeNodo makes it Esteril once it has children.
        /// BuscaNodo picks the next node to score or expand by this state.
        /// </summary>
        public enum EstadosDeNodo {
            Nuevo ,
            Abierto ,
            Esteril,
        }

        /// <summary>
        /// States of UpdateAI. During BuscandoOrdenesMultiproceso the game thread only counts
        /// frames, and the search thread sets the state back to NadaQueHacer when it stops.
        /// </summary>
        private enum EstadosAI {
            NadaQueHacer,
            BuscandoOrdenes,
            BuscandoOrdenesMultiproceso,
            EjecutandoOrdenes,
            SubiendoElPanel,
            IgualandoAlturas,
        }

        //|   Fin Definiciones de Enums
        //|
        //|   Inicio Definiciones de estructuras de datos
        // <------------------------------------

        public class Nodo {
            /// <summary>
            /// Position of the node in listaDeNodos. CreaNodosHijos sets it to the list count just
            /// before adding the node, so listaDeNodos[miIndice] is always the node itself.
            /// </summary>
            public int miIndice;
            /// <summary>
            /// Index of the parent in listaDeNodos. It is -1 for the root, which itself sits at
            /// index 0.
            /// </summary>
            public int indicePadre;
            public EstadosDeNodo estado;
            /// <summary>
            /// Cell the order is applied at. For UnBloqueMovil it is the cell that is swapped with
            /// its neighbour in the order's direction.
            /// </summary>
            public Vector2 posicion;
            public Orden orden;
            /// <summary>
            /// Depth in the tree: 0 for the root and the parent's value plus 1 for each child. The
            /// search finishes one generation before it expands the next.
            /// </summary>
            public int generacion;
            /// <summary>
            /// Results of the latest scoring of this node: how many selected pieces carried a
            /// chain, and how many did not.
            /// </summary>
            public int cadenas ;
            public int bloques ;
            
            public Nodo(int miIndice, int indicePadre, int generacion, Vector2 posicion, Orden orden) {
                this.miIndice = miIndice;
                this.indicePadre = indicePadre;
                this.posicion = posicion;
                estado = EstadosDeNodo.Nuevo;
                this.orden = orden;
                this.generacion = generacion;
            }

            /// <summary>
            /// Field-by-field copy; the fallback pass keeps its first qualifying node this way.
            /// </summary>
            public Nodo(Nodo otroNodo) {
                estado = otroNodo.estado;
                miIndice = otroNodo.miIndice;
                orden = otroNodo.orden;
                indicePadre = otroNodo.indicePadre;
                posicion = otroNodo.posicion ;
                generacion = otroNodo.generacion ;
                cadenas = otroNodo.cadenas ;
                bloques = otroNodo.bloques ;
            }

            public void AlmacenaResultados(int cadenas, int bloques) {
                this.bloques = bloques;
                this.cadenas = cadenas;
            }
        }

        //|
        //|   Fin Definiciones de estructuras de datos
        //|
        //|   Inicio Campos
        // <------------------------------------

        public Orden Movimiento ;
        /// <summary>
        /// Consumed from index 0 by EjecutandoOrdenes. While it has entries, NadaQueHacer goes
        /// straight to executing instead of searching or raising.
        /// </summary>
        public List<Orden> listaDeOrdenes;

        /// <summary>
        /// Flat search tree, cleared when each search starts. The root is added first and so sits
        /// at index 0, and children point to their parents by index.
        /// </summary>
        List<Nodo> listaDeNodos = new List<Nodo>();

        /// <summary>
        /// Written by the game thread in UpdateAI's handlers and by the search thread, which sets
        /// NadaQueHacer on every return it makes.
        /// </summary>
        EstadosAI estadoAI;
        GestorPartidaArcade.PersonalidadAI personalidad;
        /// <summary>
        /// Starts at 1 for each search. The loop expands Abierto nodes of generation profundidad_AI
        /// - 1 and raises it when that generation is used up, which gives a breadth-first order.
        /// </summary>
        int profundidad_AI ;
        /// <summary>
        /// Incremented on every UpdateAI call. PausaMovimiento sets it to minus the personality's
        /// pause, and UpdateAI returns early while it is negative. SubiendoElPanel also reads it.
        /// </summary>
        int contadorFotogramas;
        /// <summary>
        /// Frames spent in the current search. BuscandoOrdenes zeroes it, UpdateAI advances it on
        /// the game thread, and the search thread compares it with its 60-frame budget.
        /// </summary>
        int numCiclos;
        /// <summary>
        /// Scratch stack filled by ObtieneLineaSanguinea. Popping it yields a node's ancestors from
        /// generation 1 down to the node itself.
        /// </summary>
        Stack<int> lineaSanguinea = new Stack<int>();
        /// <summary>
        /// Cells selected by any node scored in the current search, plus the cell below each of
        /// them. ValidaMovimiento rejects moves that touch these cells. The list grows over the
        /// whole search and is cleared when the search loop ends, is cancelled or runs out of time.
        /// </summary>
        List<Vector2> listaNegraCasillas = new List<Vector2>();
        List<Pieza.tiposDePieza> listaTiposPiezaTenerEnCuenta = new List<Pieza.tiposDePieza>();

        /// <summary>
        /// Cancel flag. Dispose sets it, a full-row scroll sets it during a search, and Update sets
        /// it on every frame the panel is not in play. The search thread reads it at the top of
        /// each pass and clears it when it stops, so a value left true cancels the next search on
        /// its first pass.
        /// </summary>
        internal bool reiniciarAI ;
        /// <summary>
        /// Owns casillasAI, the board the search works on, together with its start snapshot. It
        /// also builds the cursor moves that EncolaOrdenes asks for.
        /// </summary>
        AI_Helper aiHelper;
        /// <summary>
        /// Piece held by the cursor after the latest node replay. Each replay resets it from
        /// cursor.piezaEnCursor, and among the replayed actions only an UnBloque swap changes it.
        /// </summary>
        Pieza piezaEnCursorDelNodo = new Pieza();

        /// <summary>
        /// Search worker started by BuscandoOrdenes. It is a background thread, so it does not keep
        /// the process alive.
        /// </summary>
        Thread buscaOrdenesMultiproceso;

        /// <summary>
        /// Goal of a search, as chosen by ObjetivoDelPanel. ObjetivoCumplido uses it to require
        /// either normal pieces or chain pieces among those cleared.
        /// </summary>
        private enum ObjetivosAI {
            HacerBloques,
            HacerCadenas,
        }

        /// <summary>
        /// Scratch list of candidate cells for ExpandeNodo, emptied at the end of each call.
        /// </summary>
        private List<Vector2Distancia> listaVector2 = new List<Vector2Distancia>();

        /// <summary>
        /// A candidate cell and its distance from the parent node's cell; the distance is the sort
        /// key for the expansion order.
        /// </summary>
        private struct Vector2Distancia {
            public Vector2 vector2;
            public float distancia ;
        }

        //|   Fin Campos
        //|
        //|   Inicio Constructores
        // <------------------------------------

        public PanelDePiezas_AI(GestorPartidaArcade.PersonalidadAI personalidad,
                                    int columnas, int filas,  Cursor.tiposDeCursor tipoCursor,
                                    Game1.tiposDeAtaque tipoAtaque, Game1.tiposDeJuego tipoJuego,
                                    int totalColores , int seedRandomDePiezas , int multiplicadorAtaque ,
                                    Marcadores marcador , Estadisticas estadisticas )
                                                            : base( columnas, filas, 
                                                            tipoCursor, tipoAtaque, tipoJuego, null ,
                                                            totalColores , seedRandomDePiezas , multiplicadorAtaque ,
                                                            marcador , estadisticas ) {
            this.personalidad = personalidad;
            aiHelper = new AI_Helper(this);
            // Starting in NadaQueHacer lets the first UpdateAI call choose between executing,
            // raising and searching.
            estadoAI = EstadosAI.NadaQueHacer;
            listaDeOrdenes = new List<Orden>();
        }

        //|   Fin Constructores
        //| 
        //|   Inicio Metodos Override
        // <------------------------------------

        public override void Dispose() {
            base.Dispose();

            // A search thread still running for this panel stops at its next loop check.
            reiniciarAI = true;
        }

        internal override void EscrolVerticalHaciaArribaUnCuadroEntero() {
            base.EscrolVerticalHaciaArribaUnCuadroEntero();

            // If a background search is running when this happens, it is cancelled, so the next
            // search starts from the board as it is after this call.
            if ( estadoAI == EstadosAI.BuscandoOrdenesMultiproceso) {
                reiniciarAI = true ;
            }
        }

        public override void Update() {
            base.Update();

            // Any state other than play cancels a running search. The flag stays set until a
            // search loop reads it.
            if ( estadoDelPanel != EstadosDelPanel.JuegoEnCurso ) {
                reiniciarAI = true ;
            }
        }
        protected override void UpdateIntro() {
            // During the intro only the intro, the free-space value and the cursor are updated;
            // UpdateAI does not run.
            introDelPanel.Update();
            porcentageLibreDePanel = calculaEspacioLibre();

            cursor.Update();
        }

        protected override void UpdateJuegoEnCurso() {

            // Free space is measured first, so DeberiamosSubirElPanel, EjecutandoOrdenes and
            // EstoyEnApuros see this frame's value.
            porcentageLibreDePanel = calculaEspacioLibre();

            UpdateBombasDeTiempo();

            UpdatePiezasGrises();

            UpdateCasillas(casillas, aceleracionDeCaida, velocidadMovimientoCasillas, velocidadDesaparicionPieza);

            ActivaCandidatasACadena(casillas);

            CreaExplosionesDePiezasDesaparecidas();

            Gravedad();

            CompruebaTipoDeJuego(casillas, backupSeleccion);

            ActualizaBloquesQueMandoAMiEnemigo();

            CompruebaMomentoSerAtacado();

            CompruebaEfectoTembleque();

            CompruebaEfectoDeCaidita();

            cursor.Update();

            EscrolVerticalHaciaArriba();

            CompruebaGameOver();

            // The AI runs last, after gravity, scrolling and the game-over check, so it decides on
            // the board as this frame leaves it.
            UpdateAI();
        }

        //|   Fin Metodos Override
        //|
        //|   Inicio Metodos Update
        // <------------------------------------

        private void UpdateAI() {
            // The counter advances even while paused. Example: a pause of 10 sets it to -10; the
            // next 9 calls return early, and the tenth reaches 0 and acts.
            contadorFotogramas++;

            // This comes before the pause check, so it runs on every frame spent outside
            // SubiendoElPanel, paused frames included.
            if (estadoAI != EstadosAI.SubiendoElPanel) {
                YaNoSubimosElPanel();
            }

            // A negative counter means a PausaMovimiento wait is still running.
            if (contadorFotogramas < 0) {
                return;
            }

            switch (estadoAI) {
                case EstadosAI.NadaQueHacer:
                    NadaQueHacer();
                    break;
                case EstadosAI.BuscandoOrdenes:
                    BuscandoOrdenes();
                    break;
                // The worker thread does the search; here only the frame budget it checks is
                // advanced.
                case EstadosAI.BuscandoOrdenesMultiproceso:
                    numCiclos++;
                    break;
                case EstadosAI.EjecutandoOrdenes:
                    EjecutandoOrdenes();
                    break;
                case EstadosAI.SubiendoElPanel:
                    SubiendoElPanel();
                    break;
            }
        }
        private void NadaQueHacer() {
            // Priority order: pending orders, then raising, then a new search. Because this
            // decision takes a frame of its own, each executed order costs two frames: one to
            // execute it and one to come back here.
            if (listaDeOrdenes.Count > 0) {
                estadoAI = EstadosAI.EjecutandoOrdenes;
            } else if ( DeberiamosSubirElPanel() ) {
                estadoAI = EstadosAI.SubiendoElPanel;
            } else {
                estadoAI = EstadosAI.BuscandoOrdenes;
            }
        }

        private bool DeberiamosSubirElPanel() {
            // The free percentage must be strictly above the personality's desired value. Example:
            // with a desired 30, a free 31 raises the panel and a free 30 does not.
            if ( porcentageLibreDePanel > personalidad.PorcentajeLibreDeseado ) {
                return true;
            }
            return false;
        }

        private void SubiendoElPanel() {

            // Raising waits for a stable board. Until then control returns to NadaQueHacer, which
            // decides again on the next frame.
            if ( !PanelEstaEstable( casillas ) ) {
                estadoAI = EstadosAI.NadaQueHacer ;
                return;
            }

            SubimosElPanel();

            // The state is left once the frame counter passes 30. Only PausaMovimiento moves the
            // counter back, so once it is above 30 each entry here raises the panel for a single
            // frame.
            if (contadorFotogramas > 30) {
                estadoAI = EstadosAI.NadaQueHacer;
            }
        }

        

        private void BuscandoOrdenes() {

            // Each search gets its own time limit, counted from zero.
            numCiclos = 0;
            // The state changes before the thread starts. The game thread then counts frames and
            // starts nothing new until the worker sets NadaQueHacer.
            estadoAI = EstadosAI.BuscandoOrdenesMultiproceso;
            buscaOrdenesMultiproceso = new Thread(BuscandoOrdenesMultinivelMultiproceso);
            buscaOrdenesMultiproceso.IsBackground = true;
            buscaOrdenesMultiproceso.Start();
        }

        private void EjecutandoOrdenes() {

            // Raises the panel alongside the orders when free space is well above the target and
            // no blocks are incoming. The product is truncated to an int, so a desired 30 puts the
            // threshold near 39.
            if (porcentageLibreDePanel > (int)(personalidad.PorcentajeLibreDeseado * 1.3f)
                && sistemaDeAtaques.CuentaBloquesEntrantes(gamerID) == 0) {
                SubimosElPanel();
            }

            // Only the head of the queue is tried, and it is removed only once it succeeds.
            Orden ordenPendiente = listaDeOrdenes[0];
            bool ordenEjecutada = true;
            switch ( ordenPendiente ) {
                case Orden.MoverAbajo:
                    cursor.MueveCursor(Cursor.movimientosDelCursor.Abajo, true);
                    break;
                case Orden.MoverArriba:
                    cursor.MueveCursor(Cursor.movimientosDelCursor.Arriba, true);
                    break;
                case Orden.MoverDerecha:
                    cursor.MueveCursor(Cursor.movimientosDelCursor.Derecha, true);
                    break;
                case Orden.MoverIzquierda:
                    cursor.MueveCursor(Cursor.movimientosDelCursor.Izquierda, true);
                    break;
                case Orden.PulsarA:
                    //antes de pulsar comprobaremos si la orden es realmente valida
                    //sino vaciaremos la lista de ordenes y buscaremos de nuevo
                    ordenEjecutada = false;
                    // PulsarA, and PulsarB below, ask for the same turn whatever the cursor type.
                    // CursorActua's result decides whether the order counts as done.
                    if ( tipoCursor == Cursor.tiposDeCursor.UnBloqueMovil ) {
                        ordenEjecutada = CursorActua(Cursor.direccionesDeGiro.AbajoHorarioA);
                    } else {
                        ordenEjecutada = CursorActua(Cursor.direccionesDeGiro.AbajoHorarioA);
                    }
                    break;
                case Orden.PulsarB:
                    //antes de pulsar comprobaremos si la orden es realmente valida
                    //sino vaciaremos la lista de ordenes y buscaremos de nuevo
                    ordenEjecutada = false;
                    if ( tipoCursor == Cursor.tiposDeCursor.UnBloqueMovil ) {
                        ordenEjecutada = CursorActua(Cursor.direccionesDeGiro.DerechaAntihorarioB);
                    } else {
                        ordenEjecutada = CursorActua(Cursor.direccionesDeGiro.DerechaAntihorarioB);
                    }
                    
                    break;
                case Orden.PulsarX:
                    // X and Y presses exist only for UnBloqueMovil; for any other cursor they
                    // count as failed.
                    ordenEjecutada = false;
                    if ( tipoCursor == Cursor.tiposDeCursor.UnBloqueMovil ) {
                        ordenEjecutada = CursorActua(Cursor.direccionesDeGiro.IzquierdaX);
                    }
                    break;
                case Orden.PulsarY:
                    ordenEjecutada = false;
                    if (tipoCursor == Cursor.tiposDeCursor.UnBloqueMovil) {
                        ordenEjecutada = CursorActua(Cursor.direccionesDeGiro.ArribaY);
                    }
                    break;
                case Orden.PausaMovimiento:
                    // The pause counts as done and is removed at once. The wait itself comes from
                    // the negative frame counter.
                    contadorFotogramas = -personalidad.PausaEntreMovimientos;
                    break;
                default:
                    throw new Exception("Orden desconocida");
            }

            // A done order leaves the queue, and NadaQueHacer picks up the next one on the
            // following frame.
            if (ordenEjecutada) {
                listaDeOrdenes.RemoveAt(0);
                estadoAI = EstadosAI.NadaQueHacer;
            } else {

                // With the board fully at rest, waiting changes nothing, so the plan is dropped
                // and a new search follows. Otherwise a pause goes in front and the same order is
                // retried after it.
                if (PanelEnReposoAbsoluto()) {
                    //no podremos ejecutar la orden nunca !!
                    listaDeOrdenes.Clear();
                } else {
                    listaDeOrdenes.Insert(0, Orden.PausaMovimiento);
                }

                estadoAI = EstadosAI.NadaQueHacer;
            }
        }

        //|
        //|   ------- ALGORITMO DE BUSQUEDA -------
        //|

        private ObjetivosAI ObjetivoDelPanel() {
            // The easy levels only aim for plain clears. Harder levels aim for chains unless the
            // panel is in trouble or fully at rest. The search loop calls this on every pass and
            // abandons the search if the answer changes.
            switch (personalidad.DificultadAI) {
                case GestorPartidaArcade.PersonalidadAI.Dificultad.MuyFacil:
                case GestorPartidaArcade.PersonalidadAI.Dificultad.Facil:
                    return ObjetivosAI.HacerBloques;
                default:
                    if (EstoyEnApuros() || PanelEnReposoAbsoluto()) {
                        return ObjetivosAI.HacerBloques;
                    }
                    return ObjetivosAI.HacerCadenas;
            }
        }

        //|------ Fin Update

        //|
        //|------ Metodos ALGORITMO DE BUSQUEDA
        //|

        private void BuscandoOrdenesMultinivelMultiproceso() {
            // Takes a processor slot from the shared Game1.contadorProcesos and pins the thread to
            // that slot's core with SetProcessorAffinity. Every return below gives the slot back
            // with LiberaProceso.
            Utils.GestorProcesos gestorProcesos = Game1.contadorProcesos;

            Utils.NumeroProceso miProceso = gestorProcesos.OcuparProceso();
            Thread.CurrentThread.SetProcessorAffinity( new int[] {
                                                       gestorProcesos.Affinity( miProceso ) } );
           
            Vector2 posicionInicialDelCursor;
            int limiteNodos;
            Pieza piezaSeleccionada;
            ObjetivosAI miObjetivo;
            int cadenas, bloques;
            Nodo ganador;

            // The start position is captured once; EncolaOrdenes plans the first moves from it.
            posicionInicialDelCursor = new Vector2( cursor.posicionCursor.X, cursor.posicionCursor.Y );
            // The budget is counted in frames, not nodes: the search stops expanding after 60
            // UpdateAI frames.
            limiteNodos = 60;
            // Snapshot that every node replay restores before applying its moves.
            aiHelper.BackupInicialCasillasAI();
            // Private copy of the held piece. Expansion reads it, and deeper nodes overwrite it
            // with the piece left at the end of their replay.
            piezaSeleccionada = new Pieza( cursor.piezaEnCursor );
            miObjetivo = ObjetivoDelPanel();
            cadenas = 0;
            bloques = 0;
            profundidad_AI = 1;

            // The root gets index 0, no parent and generation 0. Its order is never replayed,
            // because a lineage stops before index 0.
            Nodo miNodo = new Nodo( 0, -1, 0,
                                cursor.posicionCursor, Orden.PausaMovimiento );
            miNodo.estado = EstadosDeNodo.Abierto;
            // Scores the board as it stands, before any move, working on the array itself.
            PuntuaNodo( aiHelper.casillasAI, miNodo, 0 );
            bloques = miNodo.bloques;
            cadenas = miNodo.cadenas;
            // If the board as it stands already clears enough pieces toward the goal, no moves are
            // planned, unless the panel is in trouble.
            if ( !EstoyEnApuros() && ObjetivoCumplido( miObjetivo, bloques, cadenas ) ) {
                estadoAI = EstadosAI.NadaQueHacer;
                gestorProcesos.LiberaProceso( miProceso );
                return;
            }

            ganador = null;

            // The tree is rebuilt from scratch for every search.
            listaDeNodos.Clear();
            listaDeNodos.Add( miNodo );

            while ( ganador == null ) {
                // A change of goal, for example when free space falls under 20 with the board at
                // rest, or the cancel flag ends the search with no orders.
                if ( ObjetivoDelPanel() != miObjetivo || reiniciarAI ) {
                    reiniciarAI = false;
                    listaNegraCasillas.Clear();
                    estadoAI = EstadosAI.NadaQueHacer;
                    gestorProcesos.LiberaProceso( miProceso );
                    return;
                }

                // Out of time: take the best node found so far, lowering the required count one
                // step at a time.
                if ( numCiclos >= limiteNodos ) {
                    int rebajadorObjetivo = 0;
                    // Example with a target of 4: the passes use offsets 0, 1 and 2, and stop
                    // before the target would drop to 1.
                    while (NumeroDeBloquesSegunJuego( tipoJuego ) - rebajadorObjetivo > 1
                                            && ganador == null) {

                        Nodo mejorConjunto = null;
                        foreach ( Nodo n in listaDeNodos ) {
                            if ( n != miNodo ) {
                                // From the second pass on, each node is scored again with the
                                // lowered target. This also reruns selection and blacklisting on
                                // the shared board.
                                if ( rebajadorObjetivo > 0 ) {
                                    PuntuaNodo( n, rebajadorObjetivo );
                                }
                                // A node qualifies when its cleared count plus the offset reaches
                                // the full target. Among qualifying nodes the larger total wins,
                                // and a tie keeps the earlier node because the comparison is
                                // strict.
                                if ( n.cadenas + n.bloques + rebajadorObjetivo
                                    >= NumeroDeBloquesSegunJuego( tipoJuego ) ) {
                                    if ( mejorConjunto == null ) {
                                        mejorConjunto = new Nodo( n );
                                    } else {
                                        if ( mejorConjunto.bloques + mejorConjunto.cadenas < n.bloques + n.cadenas ) {
                                            mejorConjunto = n;
                                        }
                                    }
                                }
                            }
                        }
                        if ( mejorConjunto != null ) {
                            ganador = mejorConjunto;
                        }

                        if ( ganador == null ) {
                            rebajadorObjetivo++;
                        }
                    }

                    // Nothing qualifies even at the lowest target, so the search ends with no plan
                    // and NadaQueHacer decides again on the next frame.
                    if ( ganador == null ) {
                        numCiclos = 0;
                        listaNegraCasillas.Clear();
                        estadoAI = EstadosAI.NadaQueHacer;
                        gestorProcesos.LiberaProceso( miProceso );
                        return;
                    }
                } else {
                    // Breadth-first step: unscored nodes are scored first, and the first one that
                    // meets the goal wins at once. Nodes nearer the root win over deeper ones, and
                    // within one expansion the cells nearer the parent's cell come first.
                    Nodo miMochileo = BuscaNodo( EstadosDeNodo.Nuevo );
                    if ( miMochileo != null ) {
                        PuntuaNodo( miMochileo, 0 );
                        if ( ObjetivoCumplido( miObjetivo, miMochileo.bloques,
                                                            miMochileo.cadenas ) ) {
                            ganador = miMochileo;
                        }
                    } else {

                        // All nodes are scored: expand the next scored node of the current depth,
                        // or go one level deeper when that depth is used up.
                        miMochileo = BuscaNodo( EstadosDeNodo.Abierto, profundidad_AI - 1 );
                        if ( miMochileo != null ) {
                            // The shared board holds the last node scored, so a node below the
                            // root is replayed first: its own board and the piece it carries.
                            if ( miMochileo.generacion > 0 ) {
                                PuntuaNodo( miMochileo, 0 );
                                piezaSeleccionada.Copia( piezaEnCursorDelNodo );
                            }
                            // For the root, the board and piece left by the initial scoring are
                            // used as they are.
                            ExpandeNodo( miMochileo, piezaSeleccionada );
                        } else {
                            profundidad_AI++;
                        }
                    }
                }
            }//fin del while

            // A winner reaches this point; its path becomes cursor orders, planned from where the
            // cursor was when the search began.
            EncolaOrdenes( ganador, posicionInicialDelCursor );
            listaNegraCasillas.Clear();
            estadoAI = EstadosAI.NadaQueHacer;
            gestorProcesos.LiberaProceso( miProceso );
        }

        /// <summary>
        /// Returns the first match in list order. Nodes are appended one generation after another,
        /// so this is also the shallowest match.
        /// </summary>
        private Nodo BuscaNodo(EstadosDeNodo estado) {
            for (int i = 0; i < listaDeNodos.Count; i++) {
                if (listaDeNodos[i].estado == estado) {
                    return listaDeNodos[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan, restricted to a single generation.
        /// </summary>
        private Nodo BuscaNodo(EstadosDeNodo estado, int generacion) {
            for (int i = 0; i < listaDeNodos.Count; i++) {
                if (listaDeNodos[i].estado == estado && listaDeNodos[i].generacion == generacion) {
                    return listaDeNodos[i];
                }
            }
            return null;
        }

        private void EncolaOrdenes(Nodo nodoGanador, Vector2 posicionCursor) {
            Nodo miMochileoGanador = nodoGanador;

            int miIndice = miMochileoGanador.miIndice;
            // Loads the winner's ancestors, root excluded, so they pop in the order their moves
            // must be played.
            ObtieneLineaSanguinea(miIndice);
            int totalDeOrdenes = miMochileoGanador.generacion + 1;
            int vueltas = 0;
            // The stack holds one entry per generation from 1 up to the winner's, so it empties
            // after generacion pops.
            while (lineaSanguinea.Count > 0) {
                Nodo nodoHijo = listaDeNodos[lineaSanguinea.Pop()];

                switch (tipoCursor) {
                    case Cursor.tiposDeCursor.UnBloqueMovil:
                        // The same swap is planned from the upper cell when the target lies below
                        // the cursor. Example: with the cursor at row 2, (3,5) with PulsarY swaps
                        // rows 5 and 4; it becomes (3,4) with PulsarA, which swaps the same pair
                        // from one row nearer.
                        if (nodoHijo.orden == Orden.PulsarY && nodoHijo.posicion.Y > posicionCursor.Y) {
                            nodoHijo.posicion.Y--;
                            nodoHijo.orden = Orden.PulsarA;
                        }
                        // Likewise, to the left of the cursor, (2,y) with PulsarB, which swaps
                        // columns 2 and 3, becomes (3,y) with PulsarX. The node in listaDeNodos is
                        // changed in place.
                        if (nodoHijo.orden == Orden.PulsarB && nodoHijo.posicion.X < posicionCursor.X) {
                            nodoHijo.posicion.X++;
                            nodoHijo.orden = Orden.PulsarX;
                        }
                        break;
                }

                // Moves from the tracked cursor position to the node's cell, then the press.
                aiHelper.EncolaMoverAEstaPosicion(nodoHijo.posicion, posicionCursor, this);
                aiHelper.EncolaOrden(nodoHijo.orden, this);

                // Tracks where the cursor ends so the next node's moves start from there. For
                // UnBloqueMovil the plan puts the cursor on the neighbour cell the swap reached;
                // the other cursors stay on the node's cell.
                switch (tipoCursor) {
                    case Cursor.tiposDeCursor.UnBloqueMovil:
                        switch (nodoHijo.orden) {
                            case Orden.PulsarA:
                                posicionCursor = new Vector2(nodoHijo.posicion.X, nodoHijo.posicion.Y + 1);
                                break;
                            case Orden.PulsarB:
                                posicionCursor = new Vector2(nodoHijo.posicion.X + 1, nodoHijo.posicion.Y);
                                break;
                            case Orden.PulsarX:
                                posicionCursor = new Vector2(nodoHijo.posicion.X - 1, nodoHijo.posicion.Y);
                                break;
                            case Orden.PulsarY:
                                posicionCursor = new Vector2(nodoHijo.posicion.X, nodoHijo.posicion.Y - 1);
                                break;
                            default:
                                throw new Exception("Orden incorrecta para este cursor");
                        }
                        break;
                    case Cursor.tiposDeCursor.UnBloque:
                    case Cursor.tiposDeCursor.DosBloques:
                    case Cursor.tiposDeCursor.CuatroBloques:
                    case Cursor.tiposDeCursor.SeisBloques:
                        posicionCursor = nodoHijo.posicion;
                        break;
                    default:
                        throw new Exception("Cursor no programado");
                }


                vueltas++;
                if (vueltas == totalDeOrdenes) {
                    break;
                }
            }
        }

        private bool ObjetivoCumplido(ObjetivosAI objetivo, int piezasNormales, int piezasCadena) {
            // Example with a target of 3: 2 normal and 1 chain piece meet both goals; 3 normal and
            // 0 chain meet HacerBloques but not HacerCadenas; 1 and 1 meet neither.
            if ( piezasNormales + piezasCadena < NumeroDeBloquesSegunJuego( tipoJuego ) ) {
                return false;
            }

            switch ( objetivo ) {
                case ObjetivosAI.HacerCadenas:
                    if ( piezasCadena > 0 ) { return true; }
                    break;
                case ObjetivosAI.HacerBloques:
                    if ( piezasNormales > 0 ) { return true; }
                    break;
            }
            return false;
        }

        private void PuntuaNodo(Pieza[,] casillas, Nodo nodo, int rebajadorObjetivo) {

            // Pieces left Desapareciendo by the previous step are cleared first. This is how a
            // clear from an earlier move lets later moves and falls take effect.
            AceleradaDesaparicionPiezas( casillas );

            ActivaCandidatasACadena( casillas );

            GravedadInstantanea( casillas );

            // The required count is lowered by rebajadorObjetivo, so the fallback passes can count
            // smaller groups.
            SeleccionaSegunTipoDeJuegoAI( casillas, aiHelper.backupSeleccionAI , tipoJuego , rebajadorObjetivo );

            int numPiezasSel = CuentaSeleccionadas(casillas);

            // With nothing selected, the node keeps its earlier counts; a new node keeps zero.
            if (numPiezasSel > 0) {

                nodo.cadenas = SeleccionadasConCadena(casillas);
                nodo.bloques = numPiezasSel - nodo.cadenas;

                DestruyeAlrededorSeleccion(casillas);

                DescuentaUnoALasPiezasTemporizadas(casillas);

                // Blacklisting these cells stops later nodes from planning moves on pieces this
                // node already clears.
                EncolaSeleccionadasEnListaNegra(casillas);

                // Marking them Desapareciendo means the next step of a replay clears them.
                MarcaCasillasSeleccionadas(Pieza.estadosDePieza.Desapareciendo, false, 0, casillas);
            }

            // Diamonds are looked for in aiHelper.casillasAI rather than in the parameter; every
            // caller in this class passes that same array. Four or more connected diamonds trigger
            // DestruyeAlrededorDiamantes.
            BuscaConectadas(4, Pieza.tiposDePieza.Diamante, aiHelper.casillasAI, aiHelper.backupSeleccionAI);
            numPiezasSel = CuentaSeleccionadas(aiHelper.casillasAI);

            if (numPiezasSel >= 4) {
                DestruyeAlrededorDiamantes(0, aiHelper.casillasAI);
            }

        }

        /// <summary>
        /// Rebuilds the board for a node from the saved start copy by replaying every move on its
        /// path, scoring after each step so clears from earlier moves affect later ones. The node
        /// is marked Abierto so it can be expanded later. The board is shared, so the last node
        /// scored leaves its state in aiHelper.casillasAI, and the piece carried at its end in
        /// piezaEnCursorDelNodo; ExpandeNodo uses both.
        /// </summary>
        private void PuntuaNodo(Nodo miNodo, int rebajadorObjetivo) {

            // An alias, not a copy, so changes made during the replay land in
            // piezaEnCursorDelNodo.
            Pieza piezaEnCursor = piezaEnCursorDelNodo;

            miNodo.estado = EstadosDeNodo.Abierto;

            aiHelper.RestauraCasillasAI();
            // Resets the held piece to the real cursor's piece, to match the board just restored.
            piezaEnCursor.Copia(cursor.piezaEnCursor);
            // Replay order runs from the generation-1 ancestor first to the node itself last.
            ObtieneLineaSanguinea(miNodo.miIndice);
            while (lineaSanguinea.Count > 0) {

                int pop = lineaSanguinea.Pop();
                Nodo nodoHijo = listaDeNodos[pop];
                AccionCursorInmediata((int)nodoHijo.posicion.X, (int)nodoHijo.posicion.Y, nodoHijo.orden,
                                                                                aiHelper.casillasAI, piezaEnCursor);
                // Scoring after each step also rewrites each ancestor's cadenas and bloques along
                // the way.
                PuntuaNodo(aiHelper.casillasAI, nodoHijo, rebajadorObjetivo);
            }

        }

        private void EncolaSeleccionadasEnListaNegra( Pieza[,] casillas ) {
            // Adds each selected cell and each cell directly below a selected one: gravity moves
            // pieces to j + 1, so row j - 1 is the row above. In row 0 the clamp makes a cell test
            // itself. Duplicates are kept, since lookups only test membership.
            for ( int i = 0; i < columnas; i++ ) {
                for ( int j = 0; j < filas; j++ ) {
                    if ( casillas[i, j].seleccionada
                        || casillas[i, (int)MathHelper.Clamp( j - 1, 0, filas )].seleccionada ) {
                        listaNegraCasillas.Add( new Vector2( i, j ) );
                    }
                }
            }
        }

        private bool CoordenadaEnListaNegra( int x, int y, Pieza[,] casillas ) {
            // Linear scan, so its cost grows with every node that selects pieces during a search.
            foreach ( Vector2 c in listaNegraCasillas ) {
                if ( c.X == x && c.Y == y ) {


                    return true;
                }
            }
            return false;
        }

        private Cursor.direccionesDeGiro DireccionCursorSegunOrden( Orden orden ) {
            switch ( orden ) {
                case Orden.PulsarA:
                    if ( tipoCursor == Cursor.tiposDeCursor.UnBloqueMovil ) {
                        return Cursor.direccionesDeGiro.AbajoHorarioA;
                    } else {
                        return Cursor.direccionesDeGiro.AbajoHorarioA;
                    }
                case Orden.PulsarB:
                    if ( tipoCursor == Cursor.tiposDeCursor.UnBloqueMovil ) {
                        return Cursor.direccionesDeGiro.DerechaAntihorarioB;
                    } else {
                        return Cursor.direccionesDeGiro.DerechaAntihorarioB;
                    }
                case Orden.PulsarX:
                    return Cursor.direccionesDeGiro.IzquierdaX;
                case Orden.PulsarY:
                    return Cursor.direccionesDeGiro.ArribaY;
                default:
                    throw new Exception("Orden desconocida");
            }
        }

        private Nodo BuscaNodoPadre(Nodo nodoHijo) {
            return listaDeNodos[nodoHijo.indicePadre];
        }

        /// <summary>
        /// Example: root 0, node 3 with parent 0, node 17 with parent 3. It pushes 17, then 3, and
        /// stops at 0, so the pops give 3 then 17. Callers never pass the root's index, whose
        /// parent -1 is not a stop value.
        /// </summary>
        private void ObtieneLineaSanguinea(int indiceHijo) {
            lineaSanguinea.Clear();

            lineaSanguinea.Push(indiceHijo);

            int padre = listaDeNodos[indiceHijo].indicePadre;
            while (padre != 0) {
                lineaSanguinea.Push(padre );
                indiceHijo = padre;
                padre = listaDeNodos[indiceHijo].indicePadre;
            }
        }

        private int PrimeraFilaConPiezas(Pieza[,] casillas) {

            for (int i = 0; i < columnas; i++) {
                for (int j = 0; j < filas; j++) {
                    if (casillas[i, j].tipoPieza != Pieza.tiposDePieza.Vacio) {
                        return j;
                    }

                }
            }
            return filas - 1;
        }

        private void ExpandeNodo(Nodo nodoPadre, Pieza piezaEnCursor) {

            // The loops take x from 0 up to the cursor's X limit inclusive, and rows likewise up
            // to its Y limit.
            int xMax = (int)(cursor.LimitesSegunCursor( tipoCursor )).X + 1;
            int yMaxCursor = (int)(cursor.LimitesSegunCursor( tipoCursor )).Y + 1;
            int y;

            // Marked before its children are made, so BuscaNodo never picks it again.
            nodoPadre.estado = EstadosDeNodo.Esteril;

            // For CuatroBloques and UnBloqueMovil, a move must touch this type, which narrows the
            // branching.
            Pieza.tiposDePieza tipoDominante = TipoDePiezaMasNumerosa( aiHelper.casillasAI );

            for ( int vueltas = 0; vueltas <= yMaxCursor - 1; vueltas++ ) {
                for ( int x = 0; x < xMax; x++ ) {
                   
                    y = vueltas;
                    Vector2Distancia v ;
                    v.vector2 = new Vector2( x, y );
                    v.distancia = Math.Abs( Vector2.Distance( nodoPadre.posicion, v.vector2 ) );

                    // In trouble, only rows 8 and below are tried, at any distance. Otherwise only
                    // cells within distance 5 of the parent's cell are tried. Example: from (2,6),
                    // cell (5,10) at distance 5 is kept and (6,10) at about 5.66 is dropped.
                    if ( EstoyEnApuros() ) {
                        if ( v.vector2.Y < 8 ) {
                            continue;
                        }
                    } else {
                        if ( v.distancia > 5 ) {
                            continue ;
                        }
                    }
                    listaVector2.Add( v );
                }
            }

            // Nearest first, so children near the parent's cell enter listaDeNodos first and are
            // scored first. List.Sort is not stable, so cells at equal distance have no fixed
            // order.
            listaVector2.Sort( new Comparison<Vector2Distancia>( this.ComparadorNodosDistanciaCursor ) );

            for ( int i = 0; i < listaVector2.Count; i++ ) {
                ExpandeNodoEnCasilla(
                                    (int)listaVector2[i].vector2.X,
                                    (int)listaVector2[i].vector2.Y,
                                    piezaEnCursor,
                                    nodoPadre, tipoDominante );
            }

            // The field is reused by the next expansion.
            listaVector2.Clear();
        }

        private int ComparadorNodosDistanciaCursor( Vector2Distancia nodo1 , Vector2Distancia nodo2 ) {
            if ( nodo1.distancia < nodo2.distancia ) {
                return -1 ;
            }
            if ( nodo2.distancia < nodo1.distancia ) {
                return 1;
            }
            return 0 ;
        }

        private void ExpandeNodoEnCasilla(int x, int y, Pieza piezaEnCursor, Nodo nodoPadre ,
                                        Pieza.tiposDePieza? tipoDePiezaABuscar ) {
            switch ( tipoCursor ) {
                case Cursor.tiposDeCursor.UnBloqueMovil:
                    
                    // Only the up (Y) and right (B) swaps are tried. A down swap from (x,y) is the
                    // up swap from (x,y+1), and a left swap is the right swap from (x-1,y), so
                    // every adjacent pair is still covered once.
                    if ( ValidaMovimiento( x, y, aiHelper.casillasAI, piezaEnCursor, Cursor.direccionesDeGiro.ArribaY, tipoDePiezaABuscar ) ) {
                        CreaNodosHijos( x, y, nodoPadre, Cursor.direccionesDeGiro.ArribaY );
                    }
                    if ( ValidaMovimiento( x, y, aiHelper.casillasAI, piezaEnCursor, Cursor.direccionesDeGiro.DerechaAntihorarioB, tipoDePiezaABuscar ) ) {
                        CreaNodosHijos( x, y, nodoPadre, Cursor.direccionesDeGiro.DerechaAntihorarioB );
                    }
                    break;
                default:
                    // Other cursors take no direction; CreaNodosHijos adds one or two orders for
                    // the cell.
                    if ( ValidaMovimiento( x, y, aiHelper.casillasAI, piezaEnCursor, null, tipoDePiezaABuscar ) ) {
                        CreaNodosHijos( x, y, nodoPadre, null );
                    }
                    break;

            }
        }

        private void CreaNodosHijos(int x, int y, Nodo nodoPadre , Cursor.direccionesDeGiro? direccionCursor ) {
            switch (tipoCursor) {
                case Cursor.tiposDeCursor.UnBloque:
                case Cursor.tiposDeCursor.DosBloques:
                    Orden ordenX = Orden.PulsarA;
                    // Each child's index is the list count just before it is added, which keeps
                    // miIndice equal to its position.
                    Nodo mochileoX = new Nodo(listaDeNodos.Count, nodoPadre.miIndice,
                                nodoPadre.generacion + 1 , new Vector2(x, y),
                                ordenX);
                    listaDeNodos.Add(mochileoX);
                    break;
                case Cursor.tiposDeCursor.CuatroBloques:
                    // Both turns become separate children at the same cell.
                    ordenX = Orden.PulsarA;
                    mochileoX = new Nodo(listaDeNodos.Count, nodoPadre.miIndice,
                                nodoPadre.generacion + 1 , new Vector2(x, y),
                                ordenX);
                    listaDeNodos.Add(mochileoX);
                    ordenX = Orden.PulsarB;
                    mochileoX = new Nodo(listaDeNodos.Count, nodoPadre.miIndice,
                                nodoPadre.generacion + 1 , new Vector2(x, y),
                                ordenX);
                    listaDeNodos.Add(mochileoX);
                    break;
                case Cursor.tiposDeCursor.SeisBloques:
                    // For SeisBloques, the two children shift row y one way or the other.
                    ordenX = Orden.PulsarA;
                    mochileoX = new Nodo(listaDeNodos.Count, nodoPadre.miIndice,
                                nodoPadre.generacion + 1 , new Vector2(x, y),
                                ordenX);
                    listaDeNodos.Add(mochileoX);
                    ordenX = Orden.PulsarB;
                    mochileoX = new Nodo(listaDeNodos.Count, nodoPadre.miIndice,
                                nodoPadre.generacion + 1 , new Vector2(x, y),
                                ordenX);
                    listaDeNodos.Add(mochileoX);
                    break;
                case Cursor.tiposDeCursor.UnBloqueMovil:
                    Orden orden;
                    // The direction maps to the press that swaps toward it. ExpandeNodoEnCasilla
                    // only passes ArribaY and DerechaAntihorarioB.
                    switch (direccionCursor) {
                        case Cursor.direccionesDeGiro.AbajoHorarioA:
                            orden = Orden.PulsarA;
                            break;
                        case Cursor.direccionesDeGiro.ArribaY:
                            orden = Orden.PulsarY;
                            break;
                        case Cursor.direccionesDeGiro.DerechaAntihorarioB:
                            orden = Orden.PulsarB;
                            break;
                        case Cursor.direccionesDeGiro.IzquierdaX:
                            orden = Orden.PulsarX;
                            break;
                        default:
                            throw new Exception("orden incorrecta");
                    }

                    Nodo nodoCursorMovil = new Nodo(listaDeNodos.Count, nodoPadre.miIndice,
                                        nodoPadre.generacion + 1, new Vector2(x, y),
                                        orden);
                    listaDeNodos.Add(nodoCursorMovil);
                    break;

                default:
                    throw new Exception("Cursor no programado " + tipoCursor.ToString());
            }
        }

        private void AceleradaDesaparicionPiezas(Pieza[,] casillas) {
            
            // Finishes in one step what the live panel animates, so a scored step sees pieces
            // already gone.
            for (int x = 0; x < columnas; x++) {
                for (int y = 0; y < filas; y++) {
                    // Read before the cell changes; an emptied cell's type is then set to it.
                    Pieza.tiposDePieza tipoCorrector =
                                            drawHelper.PiezaSiguiente(casillas[x, y]).tipoPieza ;
                     Pieza.estadosDePieza estadoPiezaEnAnimacion = casillas[x,y].estadoPieza ;
                    if ( estadoPiezaEnAnimacion == Pieza.estadosDePieza.Desapareciendo ) {
                        switch ( casillas[x, y].tipoPieza ) {
                            // Timed pieces lose one from their counter per call and are cleared
                            // only when it reaches 0. Example: a counter of 2 becomes 1 and stays,
                            // then clears on the next scored step.
                            case Pieza.tiposDePieza.VerdeTemporizada:
                            case Pieza.tiposDePieza.RojaTemporizada:
                            case Pieza.tiposDePieza.AzulTemporizada:
                            case Pieza.tiposDePieza.AmarillaTemporizada:
                            case Pieza.tiposDePieza.CianTemporizada:
                            case Pieza.tiposDePieza.RosaTemporizada:
                                casillas[x, y].numeroDePiezaTemporizada--;
                                if ( casillas[x, y].numeroDePiezaTemporizada == 0 ) {
                                    casillas[x, y].Vacia() ;
                                    casillas[x, y].tipoPieza = tipoCorrector ;
                                }
                                break;
                            default:
                                casillas[x, y].Vacia() ;
                                casillas[x, y].tipoPieza = tipoCorrector ;
                                casillas[x, y].estadoPiezaAnterior = Pieza.estadosDePieza.Desapareciendo ;
                            break ;
                        }
                        // A cell left able to form lines is flagged candidataACadena, the flag
                        // ActivaCandidatasACadena acts on next in PuntuaNodo.
                        if (EstaPiezaHaceLineas(casillas[x, y])) {
                            casillas[x, y].candidataACadena = true;
                        }
                    }
                }
            }
        }

        private bool ValidaMovimiento(int x, int y, Pieza[,] casillas, Pieza piezaEnCursor,
                                    Cursor.direccionesDeGiro? direccionCursor,
                                    Pieza.tiposDePieza? tipoDePiezaABuscar
                                    ) {

            // Rejects a move that changes nothing, touches a blacklisted or blocked cell, or, when
            // a type is given, misses that type. A rejected cell gets no node.
            switch (tipoCursor) {

                case Cursor.tiposDeCursor.SeisBloques:
                    Pieza.tiposDePieza tipoFilaActual;
                    bool seisColoresIguales;

                    tipoFilaActual = casillas[x, y].tipoPieza;
                    seisColoresIguales = true;

                    // SeisBloques acts on the whole row, so every cell in it is checked. A row of
                    // one type is rejected because shifting it changes nothing.
                    for (int i = 0; i < columnas; i++) {
                        if (Pieza.CasillaBloqueada(i, y, casillas, this)) {
                            return false;
                        }

                        if (CoordenadaEnListaNegra(i, y, casillas)) {
                            return false;
                        }

                        if (casillas[i, y].tipoPieza != tipoFilaActual) {
                            seisColoresIguales = false;
                        }
                    }
                    if (seisColoresIguales) {
                        return false;
                    }
                    break;
                case Cursor.tiposDeCursor.UnBloque:

                    if (CoordenadaEnListaNegra(x, y, casillas)) {
                        return false;
                    }

                    if (Pieza.CasillaBloqueada(x, y, casillas, this)) {
                        return false;
                    }

                    // Swapping with an identical held piece changes nothing.
                    if (casillas[x, y].tipoPieza == piezaEnCursor.tipoPieza) {
                        return false;
                    }
                    break;
                case Cursor.tiposDeCursor.DosBloques:
                    // Equal neighbours would swap into the same board.
                    if (casillas[x, y].tipoPieza == casillas[x + 1, y].tipoPieza) {
                        return false;
                    }

                    if (CoordenadaEnListaNegra(x, y, casillas) || CoordenadaEnListaNegra(x+1,y,casillas)) {
                        return false;
                    }

                    if (Pieza.CasillaBloqueada(x, y, casillas, this) || Pieza.CasillaBloqueada(x+1,y,casillas,this)) {
                        return false;
                    }
                    break;
                case Cursor.tiposDeCursor.CuatroBloques:

                    // At least one of the four cells must hold the wanted type.
                    if ( tipoDePiezaABuscar != null ) {
                        if ( casillas[x, y].tipoPieza != tipoDePiezaABuscar
                            && casillas[x + 1, y].tipoPieza != tipoDePiezaABuscar
                            && casillas[x, y + 1].tipoPieza != tipoDePiezaABuscar
                            && casillas[x + 1, y + 1].tipoPieza != tipoDePiezaABuscar ) {
                            return false;
                        }
                    }

                    Pieza.tiposDePieza tipoBaseCursor;
                    tipoBaseCursor = casillas[x, y].tipoPieza ;

                    // Four equal cells would turn into the same board.
                    if ( casillas[x + 1, y].tipoPieza == tipoBaseCursor
                        && casillas[x, y + 1].tipoPieza == tipoBaseCursor
                        && casillas[x + 1, y + 1].tipoPieza == tipoBaseCursor ) {
                        return false;
                    }

                    if ( CoordenadaEnListaNegra( x, y, casillas )
                        || CoordenadaEnListaNegra( x + 1, y, casillas )
                        || CoordenadaEnListaNegra( x, y + 1, casillas )
                        || CoordenadaEnListaNegra( x + 1, y + 1, casillas ) ) {
                        return false;
                    }

                    if ( Pieza.CasillaBloqueada( x, y, casillas, this )
                                            || Pieza.CasillaBloqueada( x + 1, y, casillas, this )
                                            || Pieza.CasillaBloqueada( x, y + 1, casillas, this )
                                            || Pieza.CasillaBloqueada( x + 1, y + 1, casillas, this ) ) {
                        return false;
                    }
                    break;
                case Cursor.tiposDeCursor.UnBloqueMovil:
                    int nx = x, ny = y;
                    // Neighbour for each direction, with the same mapping AccionCursorInmediata
                    // uses to apply the swap.
                    switch (direccionCursor) {
                        case Cursor.direccionesDeGiro.AbajoHorarioA:
                            ny = y + 1;
                            break;
                        case Cursor.direccionesDeGiro.ArribaY:
                            ny = y - 1;
                            break;
                        case Cursor.direccionesDeGiro.DerechaAntihorarioB:
                            nx = x + 1;
                            break;
                        case Cursor.direccionesDeGiro.IzquierdaX:
                            nx = x - 1;
                            break;
                        default:
                            throw new Exception();
                    }

                    // Checked before the neighbour is indexed, so a cell on the edge offers only
                    // swaps that stay on the board.
                    if ( !DentroLimitesPanel( nx, ny ) ) {
                        return false;
                    }

                    // One of the two swapped cells must hold the wanted type.
                    if ( tipoDePiezaABuscar != null ) {
                        if ( casillas[x, y].tipoPieza != tipoDePiezaABuscar
                            && casillas[nx, ny].tipoPieza != tipoDePiezaABuscar ) {
                            return false;
                        }
                    }

                    if (casillas[x, y].tipoPieza == casillas[nx, ny].tipoPieza) {
                        return false;
                    }

                    if (CoordenadaEnListaNegra(x, y, casillas) || CoordenadaEnListaNegra(nx, ny, casillas)) {
                        return false;
                    }

                    if (Pieza.CasillaBloqueada(x, y, casillas, this)
                                            || Pieza.CasillaBloqueada(nx, ny, casillas, this)) {
                        return false;
                    }
                    break;

                default:
                    throw new Exception("Cursor no programado " + tipoCursor.ToString());
            }
            return true;
        }

        private void AccionCursorInmediata(int x, int y, Orden accion, Pieza[,] casillas, Pieza piezaEnCursor) {
            // Applies an order straight to the given board without animation; this is how node
            // paths are replayed.
            Pieza aux;
            switch (tipoCursor) {
                case Cursor.tiposDeCursor.SeisBloques:
                    switch (accion) {
                        case Orden.PulsarA:
                            // A shifts row y one cell left with wrap, and B one cell right. With 6
                            // columns, a b c d e f becomes b c d e f a under A and f a b c d e
                            // under B.
                            aux = new Pieza(casillas[0, y]);
                            for (int i = 0; i < columnas - 1; i++) {
                                casillas[i, y].Copia(casillas[i + 1, y]);
                            }
                            casillas[columnas - 1, y].Copia(aux);
                            break;
                        case Orden.PulsarB:
                            aux = new Pieza(casillas[columnas - 1, y]);
                            for (int i = columnas - 1; i > 0; i--) {
                                casillas[i, y].Copia(casillas[i - 1, y]);
                            }
                            casillas[0, y].Copia(aux);
                            break;
                    }
                    for (int i = 0; i < columnas; i++) {
                        casillas[i, y].candidataACadena = false;
                    }
                    break;
                case Cursor.tiposDeCursor.DosBloques:
                    // DosBloques swaps columns x and x + 1 whatever the order.
                    aux = new Pieza(casillas[x, y]);
                    casillas[x, y].Copia(casillas[x + 1, y]);
                    casillas[x + 1, y].Copia(aux);

                    casillas[x, y].candidataACadena = false;
                    casillas[x + 1, y].candidataACadena = false;
                    break;
                case Cursor.tiposDeCursor.CuatroBloques:
                    switch (accion) {
                        // Turns the 2x2 block. With a b over c d, B gives b d over a c, and A
                        // gives c a over d b.
                        case Orden.PulsarB:
                            aux = new Pieza(casillas[x, y]);
                            casillas[x, y].Copia(casillas[x + 1, y]);
                            casillas[x + 1, y].Copia(casillas[x + 1, y + 1]);
                            casillas[x + 1, y + 1].Copia(casillas[x, y + 1]);
                            casillas[x, y + 1].Copia(aux);
                            break;
                        case Orden.PulsarA:
                            aux = new Pieza(casillas[x, y]);
                            casillas[x, y].Copia(casillas[x, y + 1]);
                            casillas[x, y + 1].Copia(casillas[x + 1, y + 1]);
                            casillas[x + 1, y + 1].Copia(casillas[x + 1, y]);
                            casillas[x + 1, y].Copia(aux);
                            break;
                    }

                    casillas[x, y].candidataACadena = false;
                    casillas[x + 1, y].candidataACadena = false;
                    casillas[x, y + 1].candidataACadena = false;
                    casillas[x + 1, y + 1].candidataACadena = false;
                    break;
                case Cursor.tiposDeCursor.UnBloque:
                    // The cell trades places with the held piece, so piezaEnCursor changes and
                    // later replayed moves use the new held piece.
                    aux = new Pieza(casillas[x, y]);
                    casillas[x, y].Copia(piezaEnCursor);
                    piezaEnCursor.Copia(aux);

                    casillas[x, y].candidataACadena = false;
                    break;
                case Cursor.tiposDeCursor.UnBloqueMovil:
                    int nx = x, ny = y;
                    switch (accion) {
                        case Orden.PulsarA:
                            ny = y + 1;
                            break;
                        case Orden.PulsarB:
                            nx = x + 1;
                            break;
                        case Orden.PulsarX:
                            nx = x - 1;
                            break;
                        case Orden.PulsarY:
                            ny = y - 1;
                            break;
                        default:
                            throw( new Exception( "Orden erronea" ) );
                    }

                    aux = new Pieza(casillas[x, y]);
                    casillas[x, y].Copia(casillas[nx, ny]);
                    casillas[nx, ny].Copia(aux);

                    casillas[x, y].candidataACadena = false;
                    casillas[nx, ny].candidataACadena = false;
                    break;

                default:
                    throw new Exception("Cursor no programado");
            }
        }

        private bool GravedadInstantanea(Pieza[,] casillas) {
            bool seMovioAlguna;
            // Drops pieces at once by repeating passes until a pass moves nothing. Each pass scans
            // a column upward from the second-lowest row and moves a piece one cell into an empty
            // cell below it. Example: a piece at row 2 above empty rows 3 to 5 takes three passes,
            // plus a fourth that finds nothing.
            do {
                seMovioAlguna = false;
                for (int i = 0; i < columnas; i++) {
                    for (int j = filas - 2; j >= 0; j--) {
                        if (casillas[i, j].tipoPieza != Pieza.tiposDePieza.Vacio
                                && casillas[i, j + 1].tipoPieza == Pieza.tiposDePieza.Vacio) {
                            // The piece is set to Reposo before the copy, so it lands at rest.
                            casillas[i, j].estadoPieza = Pieza.estadosDePieza.Reposo;
                            casillas[i, j + 1].Copia(casillas[i, j]);
                            casillas[i, j].Vacia();
                            seMovioAlguna = true;
                        }
                    }
                }
            } while (seMovioAlguna);
            return seMovioAlguna;
        }

        private void
            SeleccionaSegunTipoDeJuegoAI
                ( Pieza[,] casillas, bool[] backupSeleccion , Game1.tiposDeJuego tipoJuego ,
                                                                        int rebajadorObjetivo ) {
            // Example: a target of 4 lowered by 1 searches for groups of 3.
            int numBloquesJuego = NumeroDeBloquesSegunJuego(tipoJuego) - rebajadorObjetivo;
            switch (tipoJuego) {
                case Game1.tiposDeJuego.DosConnectadas:
                case Game1.tiposDeJuego.TresEnLinea:
                case Game1.tiposDeJuego.CuatroEnLinea:
                case Game1.tiposDeJuego.CincoEnLinea:
                case Game1.tiposDeJuego.SeisEnLinea:
                    BuscaLineas(numBloquesJuego, casillas);
                    break;
                case Game1.tiposDeJuego.TresConectadas:
                case Game1.tiposDeJuego.CuatroConectadas:
                case Game1.tiposDeJuego.CincoConectadas:
                    compruebaConectadas(numBloquesJuego, casillas, backupSeleccion);
                    break;
                case Game1.tiposDeJuego.DosPorDos:
                    // The square's side is the square root of the target, rounded up. Example: a
                    // target of 4 gives a 2x2 search, and so does a target lowered to 3 or 2.
                    BuscaBloques((int)Math.Ceiling(Math.Sqrt(numBloquesJuego)), (int)Math.Ceiling(Math.Sqrt(numBloquesJuego)), casillas);
                    break;
            }
        }
        //|
        //|------ Fin Metodos de ALGORITMO DE BUSQUEDA
        //| 

        private bool EstoyEnApuros() {
            // Trouble means under 20 percent free space with the board fully at rest. It picks the
            // goal, switches ExpandeNodo's cell filter and stops a goal that is already met from
            // ending the search early.
            if (porcentageLibreDePanel < 20 && PanelEnReposoAbsoluto()) {
                return true;
            }
            return false;
        }

        private Pieza.tiposDePieza TipoDePiezaMasNumerosa(Pieza[,] casillas) {
            // Counts only pieces that EstaPiezaHaceLineas accepts. Only a strictly larger count
            // takes the lead, so a tie goes to the type met first when scanning from the bottom
            // row up. Example: 5 red and 5 blue, with red seen first on the bottom row, returns
            // red.
            List<Pieza.tiposDePieza> tipos = new List<Pieza.tiposDePieza>();
            List<int> contadoresTipos = new List<int>();

            for (int y = filas - 1; y >= 0; y--) {
                for (int x = 0; x < columnas; x++) {
                    if (EstaPiezaHaceLineas( casillas[x,y] ) ) {
                        if (tipos.Contains(casillas[x, y].tipoPieza)) {
                            contadoresTipos[tipos.IndexOf(casillas[x, y].tipoPieza)]
                                    = contadoresTipos[tipos.IndexOf(casillas[x, y].tipoPieza)] + 1;
                        } else {
                            tipos.Add(casillas[x, y].tipoPieza);
                            contadoresTipos.Add(1);
                        }
                    }
                }
            }

            int indiceMayoritario = 0;
            int contadorMayoritario = 0;

            for ( int i = 0; i < contadoresTipos.Count ; i++ ) {
                if ( contadoresTipos[i] > contadorMayoritario ) {
                    contadorMayoritario = contadoresTipos[i];
                    indiceMayoritario = i;
                }
            }

            return tipos[indiceMayoritario];
        }

        #region Métodos de draw
        //|   Inicio Metodos Draw
        // <------------------------------------
        public override void Draw(Vector2 coordenadaGrafica) {
            base.Draw(coordenadaGrafica);
        }
        //|
        //|   Fin Metodos Draw
        #endregion
    }
}
