using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Another_Puzzle_LIVE.Juego.Network
{
    // -----------------------------COMUNICACIONES DE RED ---------------------------------------

    /// <summary>
    /// Esta clase se encarga de serializar y deserializar los mensajes que se reciben y se ebvian a través de la red
    /// </summary>
    public class SistemaPaquetesRed
    {
        public enum TiposDeMensaje
        {
            PosicionCursor=1,
            EscrollUnCuadroEntero,
            EscrolVertical,
            AccionA,
            TipoEstadoCasilla,
            PanelEntero,
            NextCasillas,
            PiezaEnCursor,
            ExplosionParticulas,
            Puntuacion,
            CartelCombo,
            CartelCadena,
            EfectoOndaExpansiva,
            EfectoCaidita,
            Ataque,
            AtaqueEnPreparacion,
            BloquesEntrantes,
            TiempoDescuento,
            Sonido,
            GameOver,
            Estadisticas
        };
        private const int TotalTiposPiezas=23;
        private const int TotalEstadosPiezas = 7;
        public enum TipoExplosion
        { 
            Estrellitas,
            Humo,
            Diamantes,
            PiezaGris
        }
        private const int TotalTiposExplosiones = 3;
        PanelDePiezas panel;
        List<Explosion> listaExplosiones = new List<Explosion>();
        public SistemaPaquetesRed(PanelDePiezas panel)
        {
            this.panel = panel;
            // The mirror arrays are sized from the panel when this object is built. If the panel's
            // dimensions change later, this object must be rebuilt.
            casillasRed = new Pieza[panel.columnas, panel.filas];
            nextCasillasRed = new Pieza[panel.columnas];
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                for (int iFilas = 0; iFilas < panel.filas; iFilas++)
                {
                    // Every mirror cell gets its own Pieza, so Copia and CompareTo always have an
                    // instance to work on.
                    casillasRed[iColumnas, iFilas] = new Pieza();
                }
            }
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                nextCasillasRed[iColumnas] = new Pieza();
            }
        }
        PacketWriter packetWriter=new PacketWriter();


        /// <summary>
        /// Encola un mensaje para aenviar a la red
        /// </summary>
        /// <param name="tipoMensaje">El tipo de mensaje que se quiere enviar</param>
        public void EncolaMensajeRed(TiposDeMensaje tipoMensaje)
        {
            // With no network session nothing is written, so offline play queues no bytes.
            if (Game1.networkHelper.session == null) return;
            switch (tipoMensaje)
            {
                case TiposDeMensaje.PosicionCursor:
                    EnviaDatosCursor();
                    break;
                case TiposDeMensaje.EscrolVertical:
                    EnviaEscrolVertical();
                    break;
                case TiposDeMensaje.EscrollUnCuadroEntero:
                    EnviaEscrolUnCuadroEntero();
                    break;
                case TiposDeMensaje.AccionA:
                    EnviaAccionA();
                    break;
                case TiposDeMensaje.PanelEntero:
                    EnviaPanelEntero();
                    break;
                case TiposDeMensaje.NextCasillas:
                    EnviaNextCasillas();
                    break;
                case TiposDeMensaje.PiezaEnCursor:
                    EnviaPiezaEnCursor();
                    break;
                case TiposDeMensaje.Puntuacion:
                    EnviaPuntuacion();
                    break;
                case TiposDeMensaje.AtaqueEnPreparacion:
                    EnviaAtaqueEnPreparacion();
                    break;
                case TiposDeMensaje.BloquesEntrantes:
                    EnviaBloquesEntrantes();
                    break;
                case TiposDeMensaje.TiempoDescuento:
                    EnviaTiempoDescuento();
                    break;
                case TiposDeMensaje.GameOver:
                    EnviaGameOver();
                    break;
                case TiposDeMensaje.Estadisticas:
                    EnviaEstadisticas();
                    break;
                default:
                    // Each overload accepts only the message kinds that carry its argument types.
                    // Any other kind throws.
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Encola un mensaje para aenviar a la red
        /// </summary>
        /// <param name="tipoMensaje">El tipo de mensaje que se quiere enviar</param>
        /// <param name="x">Ubicación x</param>
        /// <param name="y">Ubicación y</param>
        /// <param name="pieza">Pieza que se ha posicionado en x,y</param>
        public void EncolaMensajeRed(TiposDeMensaje tipoMensaje, int x, int y,Pieza pieza)
        {
            if (Game1.networkHelper.session == null) return;
            switch (tipoMensaje)
            {
                case TiposDeMensaje.TipoEstadoCasilla:
                    EnviaTipoEstadoCasilla(x,y, pieza);
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Encola un mensaje para aenviar a la red
        /// </summary>
        /// <param name="tipoMensaje">El tipo de mensaje que se quiere enviar</param>
        /// <param name="x">Ubicación x</param>
        /// <param name="y">Ubicación y</param>
        /// <param name="tipoExplosion">Tipo de explosión a enviar</param>
        public void EncolaMensajeRed(TiposDeMensaje tipoMensaje,int x,int y, TipoExplosion tipoExplosion)
        {
            if (Game1.networkHelper.session == null) return;
                        switch (tipoMensaje)
            {
                case TiposDeMensaje.ExplosionParticulas:
                    Explosion explosion = new Explosion(x, y, tipoExplosion);
                    listaExplosiones.Add(explosion);
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Encola un mensaje para aenviar a la red
        /// </summary>
        /// <param name="tipoMensaje">El tipo de mensaje que se quiere enviar</param>
        /// <param name="x">Ubicación x</param>
        /// <param name="y">Ubicación y</param>
        /// <param name="numero">Número a enviar</param>
        public void EncolaMensajeRed(TiposDeMensaje tipoMensaje, int x, int y, int numero)
        {
            if (Game1.networkHelper.session == null) return;
            switch (tipoMensaje)
            {
                case TiposDeMensaje.CartelCombo:
                    EnviaCombo(x,y,numero);
                    break;
                case TiposDeMensaje.CartelCadena:
                    EnviaCadena(x, y, numero);
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Encola un mensaje para aenviar a la red
        /// </summary>
        /// <param name="tipoMensaje">El tipo de mensaje que se quiere enviar</param>
        /// <param name="x">Ubicación x</param>
        /// <param name="y">Ubicación y</param>
        /// <param name="intensidad">intensidad del efecto</param>
        /// <param name="duracion">duración del efecto</param>
        public void EncolaMensajeRed(TiposDeMensaje tipoMensaje, int x, int y, float intensidad, int duracion)
        {
            if (Game1.networkHelper.session == null) return;
            switch (tipoMensaje)
            {
                case TiposDeMensaje.EfectoOndaExpansiva:
                    EnviaEfectoOndaExpansiva(x, y, intensidad);
                    break;
                case TiposDeMensaje.EfectoCaidita:
                    EnviaEfectoCaidita(x, intensidad);
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Encola un mensaje para aenviar a la red
        /// </summary>
        /// <param name="tipoMensaje">El tipo de mensaje que se quiere enviar</param>
        /// <param name="deQuien">Quién envía el ataque</param>
        /// <param name="numBloques">Número de bloques del ataque</param>
        /// <param name="numCadenas">NÚmero de cadenas del ataque</param>
        /// <param name="tipoAtaque">tipo de ataque</param>
        /// <param name="multiplicadorAtaque">multiplicador del ataque</param>
        public void EncolaMensajeRed(TiposDeMensaje tipoMensaje,byte deQuien, int numBloques, int numCadenas,Game1.tiposDeAtaque tipoAtaque,int multiplicadorAtaque)
        {
            if (Game1.networkHelper.session == null) return;
            switch (tipoMensaje)
            {
                case TiposDeMensaje.Ataque:
                    // Only block and chain counts are written. The receiver takes the sender id,
                    // attack type and multiplier from its own panel.
                    EnviaAtaque(numBloques,numCadenas);
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Encola un mensaje para aenviar a la red
        /// </summary>
        /// <param name="tipoMensaje">El tipo de mensaje que se quiere enviar</param>
        /// <param name="sonido">Sonido que se quiere enviar</param>
        public void EncolaMensajeRed(TiposDeMensaje tipoMensaje, SistemaSonido.sonidos sonido)
        {
            switch (tipoMensaje)
            {
                case TiposDeMensaje.Sonido:
                    EnviaSonido(sonido);
                    break;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Aquí se envían los mensajes encolados para la red
        /// </summary>
        /// <param name="localGamer">El localGamer de red</param>
        public void EnviaDatosRed(LocalNetworkGamer localGamer)
        {
            // Nothing is sent on frames where no message was queued.
            if (packetWriter.Length > 0)
            {
                // Messages are written relative to what was sent before, such as cell changes
                // against the mirror. Reliable in-order delivery is needed so the peer applies
                // them in the same order and none are lost.
                localGamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
            }
        }

        /// <summary>
        /// Aquí se reciben los distintos mensajes
        /// </summary>
        /// <param name="packetReader"></param>
        public void RecibeDatosRed(PacketReader packetReader)
        {
            // One packet can hold many messages back to back. Each handler must read exactly the
            // bytes its sender wrote, or every later message in the packet is misread.
            while (packetReader.PeekChar() != -1)
            {
                byte tipoMensaje= packetReader.ReadByte();
                // A tag of 255 ends reading of the packet. None of the message kinds uses it,
                // since they run from 1 to 21.
                if (tipoMensaje == 255) return;
                TiposDeMensaje tipo = (TiposDeMensaje)tipoMensaje;
                switch (tipo)
                {
                    case TiposDeMensaje.PosicionCursor:
                        RecibeDatosCursor(packetReader);
                        break;
                    case TiposDeMensaje.EscrollUnCuadroEntero:
                        RecibeEscrolUnCuadroEntero(packetReader);
                        break;
                    case TiposDeMensaje.EscrolVertical:
                        RecibeEscrolVertical(packetReader);
                        break;
                    case TiposDeMensaje.AccionA:
                        RecibeAccionA();
                        break;
                    case TiposDeMensaje.TipoEstadoCasilla:
                        RecibeTipoEstadoCasilla(packetReader);
                        break;
                    case TiposDeMensaje.PanelEntero:
                        RecibePanelEntero(packetReader);
                        break;
                    case TiposDeMensaje.NextCasillas:
                        RecibeNextCasillas(packetReader);
                        break;
                    case TiposDeMensaje.PiezaEnCursor:
                        RecibePiezaEnCursor(packetReader);
                        break;
                    case TiposDeMensaje.ExplosionParticulas:
                        RecibeExplosionesParticulas(packetReader);
                        break;
                    case TiposDeMensaje.Puntuacion:
                        RecibePuntuacion(packetReader);
                        break;
                    case TiposDeMensaje.CartelCombo:
                        RecibeCombo(packetReader);
                        break;
                    case TiposDeMensaje.CartelCadena:
                        RecibeCadena(packetReader);
                        break;
                    case TiposDeMensaje.EfectoOndaExpansiva:
                        RecibeEfectoOndaExpansiva(packetReader);
                        break;
                    case TiposDeMensaje.EfectoCaidita:
                        RecibeEfectoCaidita(packetReader);
                        break;
                    case TiposDeMensaje.Ataque:
                        RecibeAtaque(packetReader);
                        break;
                    case TiposDeMensaje.AtaqueEnPreparacion:
                        RecibeAtaqueEnPreparacion(packetReader);
                        break;
                    case TiposDeMensaje.BloquesEntrantes:
                        RecibeBloquesEntrantes(packetReader);
                        break;
                    case TiposDeMensaje.TiempoDescuento:
                        RecibeTiempoDescuento(packetReader);
                        break;
                    case TiposDeMensaje.Sonido:
                        RecibeSonido(packetReader);
                        break;
                    case TiposDeMensaje.GameOver:
                        RecibeGameOver();
                        break;
                    case TiposDeMensaje.Estadisticas:
                        RecibeEstadisticas(packetReader);
                        break;
                    default:
                        // An unknown tag stops reading, because the length of its body cannot be
                        // known. The rest of the packet is dropped, not guessed at.
                        return;
                }
            }
        }
        Vector2 ultimaPosicionCursor = new Vector2();
        float ultimoEscrolVertical;
        int puntuacion;
        Pieza[,] casillasRed;
        Pieza[] nextCasillasRed;
        Pieza piezaEnCursor=new Pieza();
        int bloquesQueRecibireDeMiEnemigo;
        int temporalCadenas;
        int temporalCombos;

        /// <summary>
        /// Cada frame se autosincroniza
        /// </summary>
        public void Update()
        {
            AutoSincro();
        }
        private void AutoSincro()
        {
            // The mirror copy is advanced with the same fall, move and vanish speeds the remote
            // side uses. That way it keeps predicting what the peer already shows, and only cells
            // that drift from that prediction are sent below.
            panel.UpdateCasillasRemoto(casillasRed, PanelDePiezas.aceleracionDeCaida, PanelDePiezas.velocidadMovimientoCasillas, PanelDePiezas.velocidadDesaparicionPieza);
            if (panel.cursor.posicionCursor != ultimaPosicionCursor)
            {
                EncolaMensajeRed(TiposDeMensaje.PosicionCursor);
                ultimaPosicionCursor = panel.cursor.posicionCursor;
            }
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                for (int iFilas = 0; iFilas < panel.filas; iFilas++)
                {
                    // Only cells whose local state differs from the mirror are sent. Copying the
                    // local cell into the mirror right after sending keeps the mirror equal to
                    // what the peer will have after this message.
                    if (casillasRed[iColumnas, iFilas].CompareTo(panel.casillas[iColumnas, iFilas]) != 0)
                    {
                        EnviaTipoEstadoCasilla(iColumnas, iFilas, panel.casillas[iColumnas, iFilas]);
                        casillasRed[iColumnas, iFilas].Copia(panel.casillas[iColumnas, iFilas]);
                    }
                }
            }
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                // If any single column of the next row differs, the whole row is resent in one
                // message. The break stops the same row from being queued more than once per
                // frame.
                if ( nextCasillasRed[iColumnas].CompareTo(panel.nextCasillas[iColumnas])!=0)
                {
                    EnviaNextCasillas();
                    break;
                }
            }
            
            // The scroll travels as a byte, so its fraction is cut off. Resending only after it
            // moves more than one whole unit avoids sending a value the peer would see as
            // unchanged.
            if (Math.Abs(ultimoEscrolVertical - panel.escrolVertical) > 1.0f)
            {
                ultimoEscrolVertical = panel.escrolVertical;
                EnviaEscrolVertical();
            }
            if (panel.cursor.piezaEnCursor.CompareTo(piezaEnCursor) != 0)
            {
                piezaEnCursor.Copia(panel.cursor.piezaEnCursor);
                EnviaPiezaEnCursor();
            }
            // Explosions are gathered during the frame and flushed once here. The list is cleared
            // after writing, so each explosion is sent only once.
            if (listaExplosiones.Count > 0)
            {
                EnviaExplosionesParticulas();
                listaExplosiones.Clear();
            }
            if (puntuacion != panel.estadisticas.puntos)
            {
                EncolaMensajeRed(TiposDeMensaje.Puntuacion);
                puntuacion = panel.estadisticas.puntos;
            }
            // Both counters go in one message, so a change in either one resends both.
            if ((temporalCadenas != panel.temporalCadenas) || (temporalCombos != panel.temporalCombos))
            {
                temporalCadenas = panel.temporalCadenas;
                temporalCombos = panel.temporalCombos;
                EncolaMensajeRed(TiposDeMensaje.AtaqueEnPreparacion);
            }
            if (bloquesQueRecibireDeMiEnemigo != panel.bloquesQueRecibireDeMiEnemigo)
            {
                bloquesQueRecibireDeMiEnemigo = panel.bloquesQueRecibireDeMiEnemigo;
                EncolaMensajeRed(TiposDeMensaje.BloquesEntrantes);
            }

        }
        

        /// <summary>
        /// Envía datos de cursor a través de la red
        /// </summary>
        private void EnviaDatosCursor()
        {
            packetWriter.Write((byte)TiposDeMensaje.PosicionCursor);
            packetWriter.Write(Vector2_a_numeroCasilla(panel.cursor.posicionCursor));
        }

        /// <summary>
        /// Recibe datos de cursor
        /// </summary>
        /// <param name="packetReader"></param>
        private void RecibeDatosCursor(PacketReader packetReader)
        {
            Vector2 posicion = NumeroCasilla_a_Vector2(packetReader.ReadByte());
            if (CasillaEnPanel(posicion))
            {
                panel.cursor.posicionCursor = posicion;
            }
        }

        /// <summary>
        /// Envia el mensaje de que el jugador realiza la acción A
        /// </summary>
        private void EnviaAccionA()
        {
            packetWriter.Write((byte)TiposDeMensaje.AccionA);
        }
        /// <summary>
        /// Recibe el mensaje de que el jugador realiza la acción A
        /// </summary>
        private void RecibeAccionA()
        {
            panel.CursorActua(Cursor.direccionesDeGiro.AbajoHorarioA);
        }
        /// <summary>
        /// Si el escroll sube un cuadro entero provoca un envío del panel entero
        /// </summary>
        private void EnviaEscrolUnCuadroEntero()
        {
            // A full-square scroll is replicated by resending the whole panel, tagged PanelEntero.
            EnviaPanelEntero();
        }
        /// <summary>
        /// Cuando ha habido un escrol de un cuadro entero en otro juego se manda esta orden para replicar y manda además un float con la incremento de velocidad para esta replicación
        /// </summary>
        /// <param name="packetReader"></param>
        private void RecibeEscrolUnCuadroEntero(PacketReader packetReader)
        {
            // The receiver shifts the pieces up and moves the cursor up to match. It then reads a
            // float with the per-frame scroll speed increment, so the sender must write that float
            // after the tag.
            panel.CorreLasPiezasParaArriba();
            panel.cursor.MueveCursor(Cursor.movimientosDelCursor.Arriba, false);
            panel.incrementoVelocidadEscrolHaciaArribaPorFotograma = packetReader.ReadSingle();
        }
        /// <summary>
        /// Envía el valor decimal del escrol vertical acumulado
        /// </summary>
        private void EnviaEscrolVertical()
        {
            packetWriter.Write((byte)TiposDeMensaje.EscrolVertical);
            // The integer part of the scroll is sent. For example, 37.8 is sent as 37.
            packetWriter.Write((byte)panel.escrolVertical);
        }
        /// <summary>
        /// Recibe el valor decimal del escrol vertical de otro jugador
        /// </summary>
        /// <param name="packetReader"></param>
        private void RecibeEscrolVertical(PacketReader packetReader)
        {
            panel.escrolVertical=packetReader.ReadByte();
        }

        /// <summary>
        /// Envía los datos de que la casilla en columna: x, fila: y tiene esta pieza pieza
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="pieza"></param>
        private void EnviaTipoEstadoCasilla(int x,int y, Pieza pieza)
        {
            packetWriter.Write((byte)TiposDeMensaje.TipoEstadoCasilla);
            packetWriter.Write(Vector2_a_numeroCasilla(new Vector2(x, y)));
            //Tipo
            //Estado
            int encoded = 0;
            // Type and state are packed into one byte as mixed-radix digits: encoded = tipo * 7 +
            // estado. For example, tipo 5 and estado 3 give 5 * 7 + 3 = 38. The largest pair, 22
            // and 6, gives 160, so the pair always fits a byte while tipo stays below 23 and
            // estado below 7.
            ArithmeticEncode(ref encoded, TotalTiposPiezas, (int)pieza.tipoPieza);
            ArithmeticEncode(ref encoded, TotalEstadosPiezas, (int)pieza.estadoPieza);
            if (encoded > 255) throw new OverflowException();
            packetWriter.Write((byte)encoded);
            packetWriter.Write((byte)pieza.contadorEstadoDePieza);
            // Fall speed travels in steps of 0.2. For example, 1.3 * 5 = 6.5 becomes the byte 6,
            // and the receiver gets 6 / 5 = 1.2. Only speeds from 0 up to 51 fit the byte.
            packetWriter.Write((byte)(pieza.velocidadDeCaida*5.0f));
            //Algunos bits para representar si la pieza es gris, relojBomba, numeroPiezaTemporizadas.
            encoded = 0;
            // Only whether the grey counter is zero travels, as 0 or 1. The receiver therefore
            // sets contadorPiezaGris to 1 for any nonzero count.
            int contadorPiezaGrisEncode = (pieza.contadorPiezaGris == 0) ? 0 : 1;
            ArithmeticEncode(ref encoded, 2, contadorPiezaGrisEncode);
            // With ranges 2, 10 and 10 the second byte is grey * 100 + temporizada * 10 + reloj,
            // so at most 1 * 100 + 9 * 10 + 9 = 199. A digit of 10 or more spills into the digit
            // above it, and it throws only if the total passes 255.
            ArithmeticEncode(ref encoded, 10, pieza.numeroDePiezaTemporizada);
            ArithmeticEncode(ref encoded, 10, pieza.tiempoRelojBomba);
            if (encoded > 255) throw new OverflowException();
            packetWriter.Write((byte)encoded);
        }
        /// <summary>
        /// Recibe los datos de la pieza que tiene una casilla
        /// </summary>
        /// <param name="packetReader"></param>
        private void RecibeTipoEstadoCasilla(PacketReader packetReader)
        {
            Vector2 numCasilla = NumeroCasilla_a_Vector2(packetReader.ReadByte());
            if (!CasillaEnPanel(numCasilla))
            {
                // These are the four bytes that follow the cell index: packed type and state,
                // state counter, fall speed, and the packed extras. They are consumed even when
                // the cell is dropped, so the next message tag is read from the right position.
                packetReader.ReadBytes(4);
                return;
            }
            int x = (int)numCasilla.X;
            int y = (int)numCasilla.Y;
            //Tipo
            //Estado
            int encoded = packetReader.ReadByte();
            // Decoding must run in the reverse order of encoding, because the last digit packed is
            // the first one taken out. For example, 38 % 7 = 3 gives the state, then (38 - 3) / 7
            // = 5 and 5 % 23 = 5 give the type.
            Pieza.estadosDePieza estadoPieza = (Pieza.estadosDePieza)ArithmeticDecode(ref encoded, TotalEstadosPiezas);
            Pieza.tiposDePieza tipoPieza = (Pieza.tiposDePieza)ArithmeticDecode(ref encoded, TotalTiposPiezas);
            panel.casillas[x, y].ActualizaAnteriores();
            panel.casillas[x, y].tipoPieza = tipoPieza;
            panel.casillas[x, y].estadoPieza = estadoPieza;
            panel.casillas[x, y].contadorEstadoDePieza = packetReader.ReadByte();
            panel.casillas[x, y].velocidadDeCaida = packetReader.ReadByte()/5.0f;
            encoded = packetReader.ReadByte();
            // The second byte is unpacked last-in-first-out: reloj first, then temporizada, then
            // grey. Reordering these three lines without reordering the encoder swaps the fields.
            panel.casillas[x, y].tiempoRelojBomba = ArithmeticDecode(ref encoded, 10);
            panel.casillas[x, y].numeroDePiezaTemporizada = ArithmeticDecode(ref encoded, 10);
            panel.casillas[x, y].contadorPiezaGris = ArithmeticDecode(ref encoded, 2);
            // An empty type also resets the cell's other fields through Vacia. Any counters
            // decoded for an empty cell are discarded.
            if (panel.casillas[x, y].tipoPieza == Pieza.tiposDePieza.Vacio)
            {
                panel.casillas[x, y].Vacia();
            }
        }

        /// <summary>
        /// Envía todo el panel de una vez
        /// </summary>
        private void EnviaPanelEntero()
        {
            packetWriter.Write((byte)TiposDeMensaje.PanelEntero);
            // No panel size is written. The receiver reads columnas * filas * 4 bytes with its own
            // dimensions, so both sides must use the same panel size and the same column-major
            // order.
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                for (int iFilas = 0; iFilas < panel.filas; iFilas++)
                {
                    // Refreshing the mirror while sending means the next AutoSincro finds no
                    // differences, so cells are not sent a second time.
                    casillasRed[iColumnas, iFilas].Copia(panel.casillas[iColumnas, iFilas]);
                    Pieza pieza = casillasRed[iColumnas, iFilas];
                    //Tipo
                    //Estado
                    int encoded = 0;
                    ArithmeticEncode(ref encoded, TotalTiposPiezas, (int)pieza.tipoPieza);
                    ArithmeticEncode(ref encoded, TotalEstadosPiezas, (int)pieza.estadoPieza);
                    if (encoded > 255) throw new OverflowException();
                    packetWriter.Write((byte)encoded);
                    packetWriter.Write((byte)pieza.contadorEstadoDePieza);
                    packetWriter.Write((byte)(pieza.velocidadDeCaida*5.0f));
                    encoded = 0;
                    int contadorPiezaGrisEncode = (pieza.contadorPiezaGris == 0) ? 0 : 1;
                    ArithmeticEncode(ref encoded, 2, contadorPiezaGrisEncode);
                    ArithmeticEncode(ref encoded, 10, pieza.numeroDePiezaTemporizada);
                    ArithmeticEncode(ref encoded, 10, pieza.tiempoRelojBomba);
                    if (encoded > 255) throw new OverflowException();
                    packetWriter.Write((byte)encoded);
                }
            }
        }
        /// <summary>
        /// Recibe todo el panel de estados de casillas de una vez
        /// </summary>
        private void RecibePanelEntero(PacketReader packetReader)
        {
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                for (int iFilas = 0; iFilas < panel.filas; iFilas++)
                {
                    int encoded = packetReader.ReadByte();
                    Pieza.estadosDePieza estadoPieza = (Pieza.estadosDePieza)ArithmeticDecode(ref encoded, TotalEstadosPiezas);
                    Pieza.tiposDePieza tipoPieza = (Pieza.tiposDePieza)ArithmeticDecode(ref encoded, TotalTiposPiezas);
                    // ActualizaAnteriores runs before the fields are overwritten, so the previous
                    // values are kept first.
                    panel.casillas[iColumnas, iFilas].ActualizaAnteriores();
                    panel.casillas[iColumnas, iFilas].tipoPieza = tipoPieza;
                    panel.casillas[iColumnas, iFilas].estadoPieza = estadoPieza;
                    panel.casillas[iColumnas, iFilas].contadorEstadoDePieza = packetReader.ReadByte();
                    panel.casillas[iColumnas, iFilas].velocidadDeCaida = packetReader.ReadByte()/5.0f;
                    encoded = packetReader.ReadByte();
                    panel.casillas[iColumnas, iFilas].tiempoRelojBomba = ArithmeticDecode(ref encoded, 10);
                    panel.casillas[iColumnas, iFilas].numeroDePiezaTemporizada = ArithmeticDecode(ref encoded, 10);
                    panel.casillas[iColumnas, iFilas].contadorPiezaGris = ArithmeticDecode(ref encoded, 2);
                    if (panel.casillas[iColumnas, iFilas].tipoPieza == Pieza.tiposDePieza.Vacio)
                    {
                        panel.casillas[iColumnas, iFilas].Vacia();
                    }
                }
            }
        }

        /// <summary>
        /// Envía los datos de ʺnextCasillasʺ
        /// </summary>
        private void EnviaNextCasillas()
        {
            packetWriter.Write((byte)TiposDeMensaje.NextCasillas);
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                nextCasillasRed[iColumnas].Copia(panel.nextCasillas[iColumnas]);
                Pieza pieza = nextCasillasRed[iColumnas];
                //Tipo
                //Estado
                int encoded = 0;
                ArithmeticEncode(ref encoded, TotalTiposPiezas, (int)pieza.tipoPieza);
                ArithmeticEncode(ref encoded, TotalEstadosPiezas, (int)pieza.estadoPieza);
                if (encoded > 255) throw new OverflowException();
                packetWriter.Write((byte)encoded);
            }
            
        }
        /// <summary>
        /// Recibe los datos de ʺnextCasillasʺ
        /// </summary>
        private void RecibeNextCasillas(PacketReader packetReader)
        {
            for (int iColumnas = 0; iColumnas < panel.columnas; iColumnas++)
            {
                int encoded = packetReader.ReadByte();
                Pieza.estadosDePieza estadoPieza = (Pieza.estadosDePieza)ArithmeticDecode(ref encoded, TotalEstadosPiezas);
                Pieza.tiposDePieza tipoPieza = (Pieza.tiposDePieza)ArithmeticDecode(ref encoded, TotalTiposPiezas);
                // Only type and state are sent for the next row. Vacia clears every other field
                // first, so no stale value from an earlier piece survives.
                panel.nextCasillas[iColumnas].Vacia();
                panel.nextCasillas[iColumnas].tipoPieza = tipoPieza;
                panel.nextCasillas[iColumnas].estadoPieza = estadoPieza;
            }
        }

        /// <summary>
        /// Envía los datos de la pieza en cursor
        /// </summary>
        private void EnviaPiezaEnCursor()
        {
            packetWriter.Write((byte)TiposDeMensaje.PiezaEnCursor);
            Pieza pieza = panel.cursor.piezaEnCursor;
            //Tipo
            //Estado
            int encoded = 0;
            ArithmeticEncode(ref encoded, TotalTiposPiezas, (int)pieza.tipoPieza);
            ArithmeticEncode(ref encoded, TotalEstadosPiezas, (int)pieza.estadoPieza);
            if (encoded > 255) throw new OverflowException();
            packetWriter.Write((byte)encoded);
            encoded = 0;
            int contadorPiezaGrisEncode = (pieza.contadorPiezaGris == 0) ? 0 : 1;
            ArithmeticEncode(ref encoded, 2, contadorPiezaGrisEncode);
            ArithmeticEncode(ref encoded, 10, pieza.numeroDePiezaTemporizada);
            ArithmeticEncode(ref encoded, 10, pieza.tiempoRelojBomba);
            if (encoded > 255) throw new OverflowException();
            packetWriter.Write((byte)encoded);
            
        }

        /// <summary>
        /// Recibe los datos de la pieza en cursor
        /// </summary>
        private void RecibePiezaEnCursor(PacketReader packetReader)
        {
            int encoded = packetReader.ReadByte();
            panel.cursor.piezaEnCursor.estadoPieza = (Pieza.estadosDePieza)ArithmeticDecode(ref encoded, TotalEstadosPiezas);
            panel.cursor.piezaEnCursor.tipoPieza = (Pieza.tiposDePieza)ArithmeticDecode(ref encoded, TotalTiposPiezas);
            encoded = packetReader.ReadByte();
            panel.cursor.piezaEnCursor.tiempoRelojBomba = ArithmeticDecode(ref encoded, 10);
            panel.cursor.piezaEnCursor.numeroDePiezaTemporizada = ArithmeticDecode(ref encoded, 10);
            panel.cursor.piezaEnCursor.contadorPiezaGris = ArithmeticDecode(ref encoded, 2);
        }

        /// <summary>
        /// Envía las partículas a exhibir en la casilla que explote
        /// </summary>
        private void EnviaExplosionesParticulas()
        {
            foreach (Explosion explosion in listaExplosiones)
            {
                packetWriter.Write((byte)TiposDeMensaje.ExplosionParticulas);
                int numCasilla = Vector2_a_numeroCasilla(new Vector2(explosion.x, explosion.y));
                packetWriter.Write((byte)numCasilla);
                // The explosion kind goes as one byte, so the enum values must stay below 256.
                packetWriter.Write((byte)explosion.tipoExplosion);
            }
        }
        /// <summary>
        /// Recibe las partículas a exhibir en la casilla que explote
        /// </summary>
        private void RecibeExplosionesParticulas(PacketReader packetReader)
        {
            // Both bytes are read before the bounds check, so a dropped message still leaves the
            // reader at the next tag.
            int numCasilla = packetReader.ReadByte(); 
            Vector2 vNumCasilla = NumeroCasilla_a_Vector2((byte)numCasilla);
            int x = (int)vNumCasilla.X;
            int y = (int)vNumCasilla.Y;
            TipoExplosion tipoExplosion=(TipoExplosion)packetReader.ReadByte();
            if (!CasillaEnPanel(vNumCasilla)) return;
            panel.CreaExplosionHelper(x, y, tipoExplosion);
        }
        /// <summary>
        /// Envía la Puntuación del jugador local
        /// </summary>
        private void EnviaPuntuacion()
        {
            packetWriter.Write((byte)TiposDeMensaje.Puntuacion);
            // The score is written as a full Int32, four bytes, and read back with ReadInt32.
            packetWriter.Write(panel.estadisticas.puntos);
        }
        /// <summary>
        /// Recibe la Puntuación de otro jugador
        /// </summary>
        private void RecibePuntuacion(PacketReader packetReader)
        {
            panel.estadisticas.puntos = packetReader.ReadInt32();
        }
        /// <summary>
        /// Envía un cartel de combo para que sea mostrado en la casilla que corresponda
        /// </summary>
        private void EnviaCombo(int x, int y, int combo)
        {
            packetWriter.Write((byte)TiposDeMensaje.CartelCombo);
            int numCasilla = Vector2_a_numeroCasilla(new Vector2(x, y));
            packetWriter.Write((byte)numCasilla);
            // The number is cut to its low 8 bits. For example, a combo of 300 arrives as 44.
            packetWriter.Write((byte)combo);
        }
        /// <summary>
        /// Recibe un cartel de combo para que sea mostrado en la casilla que corresponda
        /// </summary>
        private void RecibeCombo(PacketReader packetReader)
        {
            int numCasilla = packetReader.ReadByte();
            Vector2 vNumCasilla = NumeroCasilla_a_Vector2((byte)numCasilla);
            int x = (int)vNumCasilla.X;
            int y = (int)vNumCasilla.Y;
            int combo = packetReader.ReadByte();
            if (!CasillaEnPanel(vNumCasilla)) return;
            panel.CartelDeCombo(x,y,combo);
        }

        /// <summary>
        /// Envía un cartel de cadena para que sea mostrado en la casilla que corresponda
        /// </summary>
        private void EnviaCadena(int x,int y, int cadena)
        {
            packetWriter.Write((byte)TiposDeMensaje.CartelCadena);
            int numCasilla = Vector2_a_numeroCasilla(new Vector2(x, y));
            packetWriter.Write((byte)numCasilla);
            packetWriter.Write((byte)cadena);
        }
        /// <summary>
        /// Recibe un cartel de cadena para que sea mostrado en la casilla que corresponda
        /// </summary>
        private void RecibeCadena(PacketReader packetReader)
        {
            int numCasilla = packetReader.ReadByte();
            Vector2 vNumCasilla = NumeroCasilla_a_Vector2((byte)numCasilla);
            int x = (int)vNumCasilla.X;
            int y = (int)vNumCasilla.Y;
            int cadena = packetReader.ReadByte();
            if (!CasillaEnPanel(vNumCasilla)) return;
            panel.CartelDeCadena(x, y, cadena);
        }
        /// <summary>
        /// Envía un efecto de onda expansiva para que sea creado en la casilla correspondiente
        /// </summary>
        private void EnviaEfectoOndaExpansiva(int x, int y,float intensidad)
        {
                        packetWriter.Write((byte)TiposDeMensaje.EfectoOndaExpansiva);
            int numCasilla = Vector2_a_numeroCasilla(new Vector2(x, y));
            packetWriter.Write((byte)numCasilla);
            // The intensity is cut to a whole number from 0 to 255. For example, 2.7 arrives as 2.
            packetWriter.Write((byte)intensidad);
        }
        /// <summary>
        /// Recibe un efecto de onda expansiva para que sea creado en la casilla correspondiente
        /// </summary>
        private void RecibeEfectoOndaExpansiva(PacketReader packetReader)
        {
            int numCasilla = packetReader.ReadByte();
            int x = (int)NumeroCasilla_a_Vector2((byte)numCasilla).X;
            int y = (int)NumeroCasilla_a_Vector2((byte)numCasilla).Y;
            float intensidad = packetReader.ReadByte();
            if (!CasillaEnPanel(NumeroCasilla_a_Vector2((byte)numCasilla))) return;
            // The duration is not sent. The receiver always uses 60 frames for this effect.
            panel.sistemaDeEfectosDeCasillas.creaEfecto(x, y, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.OndaExpansiva, intensidad, 60);
        }
        /// <summary>
        /// Envía un efecto de caida para que sea mostrado en la casilla correspondiente
        /// </summary>
        private void EnviaEfectoCaidita(int x, float intensidad)
        {
            packetWriter.Write((byte)TiposDeMensaje.EfectoCaidita);
            // Only the column is sent. The receiver places the effect in row 0 and ignores columns
            // past the panel width.
            packetWriter.Write((byte)x);
            packetWriter.Write((byte)intensidad);
        }
        /// <summary>
        /// Recibe un efecto de caida para que sea mostrado en la casilla que corresponda
        /// </summary>
        private void RecibeEfectoCaidita(PacketReader packetReader)
        {
            int x = packetReader.ReadByte();
            float intensidad = packetReader.ReadByte();
            if (x >= panel.columnas) return;
            // The fall effect always lasts 15 frames on the receiver.
            panel.sistemaDeEfectosDeCasillas.creaEfecto(x, 0, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.InerciaDeCaida, intensidad, 15);
        }
        /// <summary>
        /// Envía la constituciín de una combinación de ataque
        /// </summary>
        private void EnviaAtaque(int numBloques,int numCadenas)
        {
            packetWriter.Write((byte)TiposDeMensaje.Ataque);
            packetWriter.Write((byte)numBloques);
            packetWriter.Write((byte)numCadenas);
        }
        /// <summary>
        /// Recibe la constituciín de una combinación de ataque
        /// </summary>
        private void RecibeAtaque(PacketReader packetReader)
        {
            int numBloques=packetReader.ReadByte();
            int numCadenas=packetReader.ReadByte();
            // Each count arrives as one byte, 0 to 255, so larger attacks lose their high bits.
            panel.sistemaDeAtaques.encolaAtaque(panel.gamerID, numBloques, numCadenas, panel.tipoAtaque, panel.multiplicadorAtaque);
        }
        /// <summary>
        /// Envía los estados de las variables de combos y cadena en descrucción
        /// </summary>
        private void EnviaAtaqueEnPreparacion()
        {
            packetWriter.Write((byte)TiposDeMensaje.AtaqueEnPreparacion);
            packetWriter.Write((byte)panel.temporalCadenas);
            packetWriter.Write((byte)panel.temporalCombos);
        }
        /// <summary>
        /// Recibe los estados de las variables de combos y cadena en descrucción
        /// </summary>
        private void RecibeAtaqueEnPreparacion(PacketReader packetReader)
        {
            panel.temporalCadenas = packetReader.ReadByte();
            panel.temporalCombos = packetReader.ReadByte();
        }
        /// <summary>
        /// Envía la cantidad de bloques que me va a enviar mi adversario
        /// </summary>
        private void EnviaBloquesEntrantes()
        {
            packetWriter.Write((byte)TiposDeMensaje.BloquesEntrantes);
            // The incoming block count travels as a 16-bit value, so it must stay between -32768
            // and 32767.
            packetWriter.Write((short)panel.bloquesQueRecibireDeMiEnemigo);
        }
        /// <summary>
        /// Recibe la cantidad de bloques que me va a enviar mi adversario
        /// </summary>
        private void RecibeBloquesEntrantes(PacketReader packetReader)
        {
            panel.bloquesQueRecibireDeMiEnemigo=packetReader.ReadInt16();
        }
        /// <summary>
        /// Envía las decimas de segundo que le quedan al escrol vertical
        /// </summary>
        private void EnviaTiempoDescuento()
        {
            packetWriter.Write((byte)TiposDeMensaje.TiempoDescuento);
            // The countdown also travels as 16 bits, and it is read back with ReadInt16.
            packetWriter.Write((short)panel.tiempoDescuentoEscrolVertical);
        }
        /// <summary>
        /// Recibe las decimas de segundo que le quedan al escrol vertical
        /// </summary>
        private void RecibeTiempoDescuento(PacketReader packetReader)
        {
            panel.tiempoDescuentoEscrolVertical =packetReader.ReadInt16();
        }

        /// <summary>
        /// Envía un sonido enumerado para que se reproduzca en el cliente
        /// </summary>
        private void EnviaSonido(SistemaSonido.sonidos sonido)
        {
            packetWriter.Write((byte)TiposDeMensaje.Sonido);
            packetWriter.Write((byte)sonido);
        }
        /// <summary>
        /// Recibe un sonido enumerado para que se reproduzca en el cliente
        /// </summary>
        private void RecibeSonido(PacketReader packetReader)
        {
            SistemaSonido.sonidos sonido=(SistemaSonido.sonidos)packetReader.ReadByte();
            // The sound enum is sent as one byte. Both sides must number the sounds the same way.
            panel.sistemaDeSonido.ReproduceSonido(sonido);
        }
        /// <summary>
        /// Envía un mensaje de Game Over
        /// </summary>
        private void EnviaGameOver()
        {
            packetWriter.Write((byte)TiposDeMensaje.GameOver);
        }
        /// <summary>
        /// Recibe un mensaje de Game Over
        /// </summary>
        private void RecibeGameOver()
        {
            // Game over on the peer only changes the panel's state. Nothing else is read for this
            // message.
            panel.estadoDelPanel = PanelDePiezas.EstadosDelPanel.GameOver;
        }
        /// <summary>
        /// Envía un mensaje con las estadiíticas del panel
        /// </summary>
        private void EnviaEstadisticas()
        {
            packetWriter.Write((byte)TiposDeMensaje.Estadisticas);
            Stream stream=new MemoryStream();
            XmlSerializer serializador = new XmlSerializer(typeof(Estadisticas));
            serializador.Serialize(stream, panel.estadisticas);
            byte[] buffer = new byte[stream.Length];
            stream.Position = 0;
            for (int i = 0; i < stream.Length; ++i )
            {
                buffer[i]=0;
                buffer[i]=(byte)stream.ReadByte();
            }
            // The XML is written with an Int32 length prefix. The receiver needs that prefix to
            // know how many bytes belong to this message before the next tag.
            packetWriter.Write((int)stream.Length);
            packetWriter.Write(buffer);
        }
        /// <summary>
        /// Recibe un mensaje con las estadiíticas del panel
        /// </summary>
        private void RecibeEstadisticas(PacketReader packetReader)
        {
            int longitud=packetReader.ReadInt32();
            Stream stream = new MemoryStream();
            XmlSerializer serializador = new XmlSerializer(typeof(Estadisticas));
			// Exactly the announced number of bytes is taken, so the next message in the packet
			// starts in the right place.
			byte[] buffer=packetReader.ReadBytes(longitud);
			for (int i = 0; i < buffer.Length; ++i)
            {
                stream.WriteByte(buffer[i]);
            }
            stream.Position=0;
            XmlReaderSettings ajustesLectura = new XmlReaderSettings();
            // DTDs are rejected and no resolver is set. The XML is read as plain document content,
            // without fetching anything it refers to.
            ajustesLectura.DtdProcessing = DtdProcessing.Prohibit;
            ajustesLectura.XmlResolver = null;
			panel.estadisticas = (Estadisticas)serializador.Deserialize(XmlReader.Create(stream, ajustesLectura));
		}
        /// <summary>
        /// Pasa de un Vector2 a un número de casilla numérico para la sincronización en red
        /// </summary>
        /// <param name="vector2">Vector2 de casilla</param>
        /// <returns>numérico número de casilla</returns>
        private byte Vector2_a_numeroCasilla(Vector2 vector2)
        { 
            
            // The cell number is y * columnas + x, held in one byte. With 6 columns, (2, 3)
            // becomes 3 * 6 + 2 = 20. Every cell index must stay below 256, so columnas * filas
            // can be at most 256.
            return (byte)(((int)vector2.Y * panel.columnas) + (int)vector2.X);
        }
        /// <summary>
        /// Pasa de un número de casilla numérico a un Vector2 en la sincronización en red
        /// </summary>
        /// <param name="numCasilla">numérico número de casilla</param>
        /// <returns>Vector2 de casilla</returns>
        private Vector2 NumeroCasilla_a_Vector2(byte numCasilla)
        { 
            // This is the inverse of Vector2_a_numeroCasilla. With 6 columns, 20 % 6 = 2 is the
            // column and 20 / 6 = 3 is the row.
            Vector2 vector2=new Vector2((int)numCasilla%panel.columnas,
                                        (int)numCasilla/panel.columnas);
            return vector2;
        }
        /// <summary>
        /// Indica si una casilla recibida por la red está dentro del panel
        /// </summary>
        /// <param name="casilla">Vector2 de casilla</param>
        /// <returns>true si la fila existe en el panel</returns>
        private bool CasillaEnPanel(Vector2 casilla)
        {
            // Only the row needs checking, because X comes from a modulo by columnas and is always
            // below it. A byte past the last row still decodes to a row that is out of range.
            return casilla.Y < panel.filas;
        }

        /// <summary>
        /// Método de agrupación de bytes de información en un entero usando el método aritmético, usado para enviar los datos que pueden representar las casillas y las piezas,
        /// al cual se le añade un valor mediante la multiplicación del valor a codificar realizado por la codificación del valor previo
        /// </summary>
        /// <param name="encoded">Valor inicial a ser codificado, al mismo tiempo es el resultado del proceso</param>
        /// <param name="valueRange">Valor máximo del dominio de valores que se quiere codificar</param>
        /// <param name="value">Valores a codificar</param>
        private void ArithmeticEncode(ref int encoded, int valueRange, int value)
        {
            // Shifting the earlier digits up by valueRange leaves room for a value from 0 to
            // valueRange - 1. A value outside that range mixes into the earlier digits.
            encoded *= valueRange;
            encoded += value;
        }
        /// <summary>
        /// Extrae el valor codificado en un byte empaquetado en un int, usado para descodificar los valores que pueden representar las casillas en la recepción de información
        /// </summary>
        /// <param name="bitfield">int desde el cual queremos extraer información</param>
        /// <param name="valueRange">Valor máximo del dominio de valores a codificar</param>
        /// <returns>Valor descodificado</returns>
        private int ArithmeticDecode(ref int bitfield, int valueRange)
        {
            // For a nonnegative field, subtracting the remainder before dividing gives the same
            // result as integer division. The field is left holding the remaining higher digits.
            int result = bitfield % valueRange;
            bitfield -= result;
            bitfield /= valueRange;
            return result;

        }

        /// <summary>
        /// Clase para gestionar las explosiones de particulas
        /// </summary>
        private class Explosion
        {
            public Explosion(int x, int y, TipoExplosion tipoExplosion)
            {
                this.x = x;
                this.y = y;
                this.tipoExplosion = tipoExplosion;
            }
            public int x = 0;
            public int y = 0;
            public TipoExplosion tipoExplosion = 0;
        }
    }
}
