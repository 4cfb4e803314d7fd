/*
 * Plays the sound effects of one piece panel through an XACT sound bank, with each enum value
 * mapped to a cue name. SonidoDeCasilla looks at a piece's type, state change and disappearance
 * counter to decide which sound, if any, fires this frame. ReproduceSonido then plays that sound
 * positioned on the panel's side. Per-sound counters allow each effect one play between calls to
 * Update, which clears them, so several pieces triggering the same sound at once produce a single
 * cue. When the panel belongs to a local networked player, each sound played is also queued as a
 * network message.
 */
#region Using statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Another_Puzzle_LIVE.Juego.Network;
#endregion

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Administra los sonidos y los volúmenes de estos mismos en el juego.
    /// </summary>
    public class SistemaSonido
    {
        /// <summary>
        /// The values are explicit because they index the contador array, so they must stay within
        /// 0 to totalSonidos - 1.
        /// </summary>
        public enum sonidos {
            colisionPiezas = 0,
            colisionDiamante = 1,
            colisionHielo = 2,
            colisionDura = 3,

            piezasDetectadas = 4,
            diamantaDesaparece = 5,
            temporizadasRestan = 6,
            encapsuladasGiran = 7,
            explosionRoca = 8,
            explosionRocaHielo = 9,
            ticTicDeBomba = 10,
            cursorActua = 11,
            movimientoCursor = 12,
            gameOver = 13
        }
        /// <summary>
        /// Read from the menu profile's statistics at every play, so a volume change applies to the
        /// next cue, and every instance reads the same value.
        /// </summary>
        int VolumenFX
        {
            get { return Game1.profileManager.ProfileMenus.Estadisticas.volumenFX; }
        }
        private PanelDePiezas panel;
        private SoundBank soundBank;
        /// <summary>
        /// Limits how many times each sound may play between two Update calls; the constructor sets
        /// it to 1.
        /// </summary>
        private int numSonidosSimultaneos;
        /// <summary>
        /// Sets the size of the counter array; 14 covers enum values 0 to 13, so adding a sound
        /// requires raising this too.
        /// </summary>
        private int totalSonidos = 14;
        private int[] contador;
        /// <summary>
        /// The listener stays at the origin while the emitter is moved to the panel's side, giving
        /// left or right placement.
        /// </summary>
        private AudioListener audioListener;
        private AudioEmitter audioEmitter;
        private Dictionary<sonidos, string> dicSonidosString = new Dictionary<sonidos, string>();

        /// <summary>
        /// Esta clase administra todos los sonidos dentro del juego, ademas de autoajustar el volumen de cada una para que estos sean todos audibles.
        /// La excepcion ocurre si el sonido usado no es encontrado, porque se ha borrado o no existe.
        /// </summary>
        /// <param name="soundBank"></param>
        public SistemaSonido(SoundBank soundBank, PanelDePiezas panel)
        {
            this.panel = panel;

            audioListener = new AudioListener();
            audioListener.Position = Vector3.Zero;

            audioEmitter = new AudioEmitter();
            
            //posicion de las casillas envodhas a derecha izquierda horizonal, en 3D  X a derecha, Z hacia detrás del jugador.
            switch (panel.marcador.justificacion)
            {
                case Marcadores.Justificacion.Derecha: audioEmitter.Position = new Vector3( 1, 0, 0); break;
                case Marcadores.Justificacion.Izquierda: audioEmitter.Position = new Vector3(-1, 0, 0); break;
                default: throw new NotImplementedException();
            }


            numSonidosSimultaneos = 1;

            this.soundBank = soundBank;

            contador = new int[totalSonidos];
            // The counters start at zero so every sound can play once before the first Update.
            PonLosContadoresACero();

            // Every one of the 14 enum values gets a cue name here, because ReproduceSonido throws
            // for a value that is missing. Dictionary.Add throws if a key is added twice.
            dicSonidosString.Add(sonidos.piezasDetectadas, "ascendente");
            dicSonidosString.Add(sonidos.colisionPiezas, "colisionPiezas");
            dicSonidosString.Add(sonidos.colisionDiamante, "colisionDiamante");
            dicSonidosString.Add(sonidos.colisionHielo, "colisionHielo");
            dicSonidosString.Add(sonidos.colisionDura, "colisionDura");
            dicSonidosString.Add(sonidos.diamantaDesaparece, "diamanteDesaparece");
            dicSonidosString.Add(sonidos.ticTicDeBomba, "bip bip roca");
            dicSonidosString.Add(sonidos.explosionRoca, "explosionRoca");
            dicSonidosString.Add(sonidos.explosionRocaHielo, "explosionHielo");
            dicSonidosString.Add(sonidos.temporizadasRestan, "temporizadasRestan");
            dicSonidosString.Add(sonidos.encapsuladasGiran, "encapsuladasGiran");
            dicSonidosString.Add(sonidos.cursorActua, "cursorActua");
            dicSonidosString.Add(sonidos.movimientoCursor, "movimientoCursor");
            dicSonidosString.Add(sonidos.gameOver, "gameover");
        }
        /// <summary>
        /// Clears the counters, opening a new period in which each sound may play once; how often
        /// this is called sets how often a repeated effect can be heard.
        /// </summary>
        public void Update()
        {
            PonLosContadoresACero();
        }
        private void PonLosContadoresACero()
        {
            for (int i = 0; i < contador.Length; i++)
                contador[i] = 0;
            
        }
        /// <summary>
        /// Detects sound events for one piece from two sources. The first is its disappearance
        /// counter reaching chosen frames while the piece is Desapareciendo. The second is a
        /// landing, seen as the previous state being CaidaLibre and the current one different.
        /// </summary>
        public void SonidoDeCasilla(Pieza casilla)
        {
            
            switch(casilla.tipoPieza)
            {
                //Piezas Simples
                case Pieza.tiposDePieza.Verde :
                case Pieza.tiposDePieza.Roja :
                case Pieza.tiposDePieza.Azul :
                case Pieza.tiposDePieza.Amarilla :
                case Pieza.tiposDePieza.Cian :
                case Pieza.tiposDePieza.Rosa :
                { //explosion de una pieza simple
                    if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo)
                    {
                        // The counter runs from 0 during the disappearance phase, so
                        // tiempoFaseDesaparecimiento - 1 is its last frame, when the explosion
                        // plays.
                        if (casilla.contadorEstadoDePieza == Pieza.tiempoFaseDesaparecimiento - 1)//ultimo fotograma de la explosio de una pieza
                        {
                            ReproduceSonido(sonidos.explosionRoca);
                        }
                        else { }
                    }

                    // Plain pieces treat any state other than CaidaLibre as a landing, while the
                    // other types below require the new state to be Reposo.
                    if (casilla.estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre && casilla.estadoPieza != Pieza.estadosDePieza.CaidaLibre)
                    {
                        ReproduceSonido(sonidos.colisionPiezas);
                    }
                    else { }
                    break;
                }
                //Diamantes
                case Pieza.tiposDePieza.Diamante: 
                {
                    //desaparece el diamante
                    if(casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo)
                    {
                        // Diamonds sound on frame 0, at the start of disappearing, instead of at
                        // the end.
                        if (casilla.contadorEstadoDePieza == 0)//desaparece diamante
                        {
                            ReproduceSonido(sonidos.diamantaDesaparece);
                        }
                        else { }
                    }
                    if (casilla.estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre 
                        && casilla.estadoPieza == Pieza.estadosDePieza.Reposo)
                    {
                        ReproduceSonido(sonidos.colisionDiamante);
                    }
                    else { }
                    break;
                }
                //Roca normal
                case Pieza.tiposDePieza.RocaNormal:
                {
                    if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo)
                    {
                        // A normal rock ticks at frames 0 and 32 and then explodes on the final
                        // frame, so its disappearance can produce up to three sounds.
                        if (casilla.contadorEstadoDePieza == 0 || casilla.contadorEstadoDePieza == 32)
                        {
                            ReproduceSonido(sonidos.ticTicDeBomba);
                        }
                        else { }

                        if (casilla.contadorEstadoDePieza == Pieza.tiempoFaseDesaparecimiento - 1)//ultimo fotograma de la explosio de una pieza
                        {
                            ReproduceSonido(sonidos.explosionRoca);
                        }
                        else { }
                    }
                    if (casilla.estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre
                        && casilla.estadoPieza == Pieza.estadosDePieza.Reposo)
                    {
                        ReproduceSonido(sonidos.colisionDura);
                    }
                    else { }

                    break;
                }
                //Roca de hielo
                case Pieza.tiposDePieza.RocaHielo:
                {
                    if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo)
                    {
                        if (casilla.contadorEstadoDePieza == 0)//primer fotograma de la explosio de una roca de hielo
                        {
                            ReproduceSonido(sonidos.explosionRocaHielo);
                        }
                        else { }
                    }
                    if (casilla.estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre
                        && casilla.estadoPieza == Pieza.estadosDePieza.Reposo)
                    {
                        ReproduceSonido(sonidos.colisionHielo);
                    }
                    else { }
                    break;
                }
                case Pieza.tiposDePieza.VerdeTemporizada :
                case Pieza.tiposDePieza.RojaTemporizada :
                case Pieza.tiposDePieza.AzulTemporizada :
                case Pieza.tiposDePieza.AmarillaTemporizada :
                case Pieza.tiposDePieza.CianTemporizada :
                case Pieza.tiposDePieza.RosaTemporizada:
                { //explosion de pieza temporizada.
                    if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo)
                    {
                        if (casilla.contadorEstadoDePieza == 0 )//primer fotograma de la explosio de una pieza temporizada.
                        {
                            ReproduceSonido(sonidos.temporizadasRestan);
                        }
                        else { }
                    }
                    if (casilla.estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre
                        && casilla.estadoPieza == Pieza.estadosDePieza.Reposo)
                    {
                        // Timed pieces share the hard landing sound with normal rocks.
                        ReproduceSonido(sonidos.colisionDura);
                    }
                    else { }
                    break;
                }
                case Pieza.tiposDePieza.VerdeEncapsulada:
                case Pieza.tiposDePieza.RojaEncapsulada:
                case Pieza.tiposDePieza.AzulEncapsulada:
                case Pieza.tiposDePieza.AmarillaEncapsulada:
                case Pieza.tiposDePieza.CianEncapsulada:
                case Pieza.tiposDePieza.RosaEncapsulada:
                {//explosion de una pieza encapsulada
                    if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo)
                    {
                        // The spin sound fires three times: at the start and at one and two thirds
                        // of the phase. Integer division is used, so a phase of 50 frames gives
                        // frames 0, 16 and 33.
                        if (casilla.contadorEstadoDePieza == 0
                            || casilla.contadorEstadoDePieza == Pieza.tiempoFaseDesaparecimiento / 3
                            || casilla.contadorEstadoDePieza == 2* Pieza.tiempoFaseDesaparecimiento / 3)
                        {
                            ReproduceSonido(sonidos.encapsuladasGiran);
                        }
                        else { }
                    }
                    if (casilla.estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre
                       && casilla.estadoPieza == Pieza.estadosDePieza.Reposo
                       && casilla.tipoPieza != Pieza.tiposDePieza.Vacio)
                    {
                        ReproduceSonido(sonidos.colisionDura);
                    }
                    else { }
                    break;
                }
                default:
                {//pieza nula
                    // Any type not listed above plays the plain collision sound when it lands in
                    // Reposo.
                    if (casilla.estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre
                       && casilla.estadoPieza == Pieza.estadosDePieza.Reposo)
                    {
                        ReproduceSonido(sonidos.colisionPiezas);
                    }
                    else { }
                    break;
                }
            }
            
           
        }
        private void AumentaContador(sonidos sonido)
        {
            contador[(int)sonido]++;
        }
        /// <summary>
        /// Plays only while the per-sound counter is below the limit. The cue is positioned with
        /// Apply3D and given its volume through the volumenInstancia cue variable before it plays,
        /// and the counter is raised afterwards.
        /// </summary>
        internal void ReproduceSonido(sonidos sonido)
        {
            if (PuedeSonar(sonido))
            {
                string nombreSonido;
                if (dicSonidosString.TryGetValue(sonido, out nombreSonido))
                {
                    Cue cue = soundBank.GetCue(nombreSonido);
                    cue.Apply3D(audioListener, audioEmitter);
                    cue.SetVariable("volumenInstancia", VolumenFX);
                    cue.Play();
                    AumentaContador(sonido);

                    // A sound is queued for the network only after it actually plays, so a sound
                    // held back by its counter is not sent either.
                    if (panel.tipoJugador == PanelDePiezas.TipoJugador.NetworkLocal)
                        panel.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.Sonido, sonido);
                }
                else
                    throw new Exception();
                
            }
            else { }
        }
        internal void ReproduceSonidoCombo(int combo)
        {
        }
        /// <summary>
        /// Chain sounds bypass the counters and the network queue. The chain number wraps every 12
        /// and selects cues sheppard00 to sheppard11, so a chain of 14 plays sheppard02.
        /// </summary>
        internal void ReproduceSonidoCadena(int cadena)
        {
            cadena = cadena % 12;
            Cue numeros = soundBank.GetCue("sheppard"+cadena.ToString("00"));
            numeros.Apply3D(audioListener, audioEmitter);
            numeros.SetVariable("volumenInstancia", VolumenFX);
            numeros.Play();
        }
        /// <summary>
        /// Returns true while this sound has played fewer than numSonidosSimultaneos times since
        /// the last reset; with the limit at 1, only the first request in each period passes.
        /// </summary>
        private bool PuedeSonar(sonidos sonido)
        {
            if (contador[(int)sonido] < numSonidosSimultaneos)
                return true;
            else 
                return false;
        }
    }
}
