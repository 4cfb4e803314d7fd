using System;
using System.Linq;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE;

namespace Another_Puzzle_LIVE.Network
{
    /// <summary>
    /// Type byte of the lobby packets; it stays clear of SistemaPaquetesRed.TiposDeMensaje (1..21).
    /// </summary>
    public enum EnviaPacketTypes : byte
    {
        punteroEncuentroRed = 100
    }

    /// <summary>
    /// El punto de encuentro de red es una clase que representa a cada jugador de red.
    /// Cada jugador envía 4 valores a través de red: número de seed, fase de selección, menuSeleccionPersonaje.Seleccion y menuSeleccionVelocidad.SeleccionMenu
    /// Este último dato corresponde al multiplicador de velocidad que el jugador ha elegido.
    /// El puntero seleccionPersonajeDeseada sirve para saber qué personaje desea el jugador remoto, que puede ser distinto a 
    /// menuSeleccionPersonaje.Seleccion debido a retardos de red, por lo que hay que ajustarlo de forma adecuada.
    /// </summary>
    public class PtoEncuentroRed
    {
        #region Atributos
        /// <summary>
        /// Al ser un juego de aporte lento y no requerir precisión en cuanto a los menus, no hace falta mandar un paquete demasiado a menudo.
        /// </summary>
        private const int envioDatosCada = 30;

        #region Networking
        private NetworkGamer networkGamer;

        private Another_Puzzle_LIVE.Utils.NetworkHelper networkHelper = Game1.networkHelper;

        /// <summary>
        /// Esta bandera se activará a true cada envioDatosCada y cuando el usuario cambie algún dato del menú de selección.
        /// </summary>
        private bool enviarDatos = true;
        #endregion

        #region Helpers
        private DrawHelper drawHelper = Game1.drawHelper;
        private EntradaHelper entrada = Game1.entrada;
        #endregion

        #region Logica del menú
        private FaseSeleccion faseSeleccion;
        private MenuSeleccionPersonaje menuSeleccionPersonaje;
        private MenuSeleccionVelocidad menuSeleccionVelocidad;
        private int seleccionPersonajeDeseada;

        int seedDePiezas = -1;
        #endregion

        #region Dibujado
        private Parrafo parrafo;
        /// <summary>
        /// La opacidad de cada una de las fases. Tiene un efecto fade in fade out dependiendo de cual sea la fase seleccionada.
        /// El menú de selección de personaje corresponde a visibilidad[0], el de velocidad a visibilidad[1], y la palabra listo visibilidad[2].
        /// Una vez termine de transicionar entre uno de los menús, su visibilidad llegará a 1.
        /// </summary>
        private float[] visibilidad = new float[3];

        private Marcadores marcador;
        #endregion

        private PacketWriter packetWriter = new PacketWriter();
        private PacketReader packetReader = new PacketReader();

        private GestorDatosDePersonajes.DatosDePersonaje[] datos = new GestorDatosDePersonajes.DatosDePersonaje[6];

        private Pantalla pantallaPertenezco;

        /// <summary>
        /// Cuenta los fotogramas pasados sin enviar datos al resto de jugadores
        /// </summary>
        private int contadorEnvioDatos;

        public GestorDatosDePersonajes.DatosDePersonaje DatosPersonaje
        {
            get { return datos[menuSeleccionPersonaje.Seleccion]; }
        }

        public float MultiplicadorVelocidad
        {
            get { return menuSeleccionVelocidad.MultiplicadorVelocidad; }
        }

        public int Seed
        {
            get { return seedDePiezas; }
        }
#endregion

        /// <summary>
        /// Constructor del punto de encuentro en red.
        /// </summary>
        /// <param name="networkGamer">El Gamer (local o no en este caso) al que se le asocia este punto de encuentro.</param>
        public PtoEncuentroRed(NetworkGamer networkGamer)
        {
            this.networkGamer = networkGamer;

            // Si somos el server, generarémos una seed aleatoria y la enviaremos a todos los clientes.
            if (networkGamer.IsHost)
                seedDePiezas = new Random().Next();

            // Inicialización de los datos de personaje
            GestorDatosDePersonajes gestorPersonajes = new GestorDatosDePersonajes();

            for (int i = 0; i < 6; i++)
            {
                datos[i] = gestorPersonajes.DatosSegunPersonaje((Game1.Personajes)i);
            }

            menuSeleccionPersonaje = new MenuSeleccionPersonaje(datos, 1);
            menuSeleccionVelocidad = new MenuSeleccionVelocidad(Game1.fuenteCartelicos, Vector2.Zero, Menu.JustificacionTexto.Centro, new TransicionOpacidad());
            parrafo = new Parrafo(Game1.fuenteCartelicos, Vector2.Zero, Menu.JustificacionTexto.Centro, new TransicionOpacidad());

            Texture2D logoK = Game1.texturaLogoK;
            marcador = new Marcadores(Marcadores.Justificacion.Izquierda, logoK, datos[0].tipoJuego, datos[0].tipoAtaque, 0);
        }

        public void UpdateLocal(Pantalla pantalla, PlayerIndex playerIndex)
        {
            pantallaPertenezco = pantalla;
            EntradaMandos(playerIndex);
            menuSeleccionPersonaje.Update();

            // IsReady is what the session checks before starting the match, so it must track the
            // local phase every frame, including when B steps back out of Listo.
            networkGamer.IsReady = faseSeleccion == FaseSeleccion.Listo;

            // Envío de datos cada envioDatosCada fotogramas
            contadorEnvioDatos++;
            // Every 30 frames (half a second at 60 fps) a resend is forced even without input
            // changes, so a remote menu that missed a state still converges.
            if (contadorEnvioDatos == envioDatosCada)
            {
                contadorEnvioDatos = 0;
                enviarDatos = true;
            }
        }

        public void UpdateRemoto(Pantalla pantalla)
        {
            pantallaPertenezco = pantalla;
            AvanzaMenuSegunCorresponda();
            menuSeleccionPersonaje.Update();
        }
        /// <summary>
        /// Comprueba el valor del puntero seleccionPersonajeDeseada, que tiene el personaje Seleccionado por el jugador remoto. 
        /// Puede que por culpa del retardo de red este no coincida con nuestro valor de selección, por lo que se le cambia.
        /// </summary>
        void AvanzaMenuSegunCorresponda()
        {
            // This moves one step per frame, so a remote cursor several entries away catches up
            // over several frames and plays the fade each time.
            if (menuSeleccionPersonaje.Seleccion != seleccionPersonajeDeseada)
            {
                // Comproba si nos hemos equivocado 1 posición, esto nos evitará lanzamiento circulares en la barrera
                if (seleccionPersonajeDeseada == (menuSeleccionPersonaje.Seleccion + 1) % menuSeleccionPersonaje.TotalEntradas)
                {
                    menuSeleccionPersonaje.HaPulsadoAbajo();

                    marcador.CreaFundido();
                }
                else
                {
                    // Como velocidad no se debe ajustar porque no es crítica, con ajustar el cursor bastará
                    menuSeleccionPersonaje.HaPulsadoArriba();
                    marcador.CreaFundido();
                }
            }
        }

        #region Datos en red
        /// <summary>
        /// Coordina el envío de datos a los diferentes jugadores por la red.
        /// </summary>
        public void EnviaDatosRed()
        {
            // The packet layout is type byte, Int32 seed, phase byte, character byte, speed byte.
            // RecibeDatosRed reads in this same order, so both must change together.
            if (enviarDatos)
            {
                packetWriter.Write((byte)EnviaPacketTypes.punteroEncuentroRed);
                packetWriter.Write(seedDePiezas);
                packetWriter.Write((byte)faseSeleccion);
                packetWriter.Write((byte)menuSeleccionPersonaje.Seleccion);
                packetWriter.Write((byte)menuSeleccionVelocidad.SeleccionMenu);

                ((LocalNetworkGamer)networkGamer).SendData(packetWriter, SendDataOptions.ReliableInOrder);
            }

            // The flag is cleared even when nothing was sent, so a change only triggers one
            // packet.
            enviarDatos = false;
        }

        /// <summary>
        /// Método que recibe los datos del PtoEncuentroRed mandados por red.
        /// </summary>
        /// <param name="packetReader">Información que contiene el objeto recibido por red.</param>
        public void RecibeDatosRed(PacketReader packetReader)
        {
            // Packets of any other type are ignored, but their first byte has already been
            // consumed.
            byte tipoPaquete = packetReader.ReadByte();
            if (tipoPaquete == (byte)EnviaPacketTypes.punteroEncuentroRed)
            {
                int seedRecibida = packetReader.ReadInt32();

                // Si no somos el host, la seed recibida se establece en los puntos de encuentro de todos los jugadores.
                if (!networkHelper.session.IsHost)
                    foreach (NetworkGamer gamer in networkHelper.session.AllGamers)
                        ((PtoEncuentroRed)gamer.Tag).EstableceSeed(seedRecibida);


                faseSeleccion = (FaseSeleccion)packetReader.ReadByte();
                // The value is not applied directly. AvanzaMenuSegunCorresponda moves the cursor
                // toward it so the fade animation plays.
                seleccionPersonajeDeseada = packetReader.ReadByte();
                menuSeleccionVelocidad.SeleccionMenu = packetReader.ReadByte();
            }
        }

        internal void EstableceSeed(int seed)
        {
            seedDePiezas = seed;
        }
        #endregion

        #region Logica del menú interno
        private void EntradaMandos(PlayerIndex playerIndex)
        {
            // Si estamos en un popup no leemos entrada
            if (!Game1.gestorPantallas.HayUnPopUp())
            {
                // Only one action is handled per frame, in the order up, down, B, A.
                if (entrada.Arriba(playerIndex))
                {
                    HaPulsadoArriba();
                    marcador.CreaFundido();

                    enviarDatos = true;
                    return;
                }

                if (entrada.Abajo(playerIndex))
                {
                    HaPulsadoAbajo();
                    marcador.CreaFundido();

                    enviarDatos = true;
                    return;
                }

                if (entrada.B(playerIndex))
                {
                    HaPulsadoB();
                    enviarDatos = true;
                    return;
                }

                if (entrada.A(playerIndex))
                {
                    HaPulsadoA();
                    enviarDatos = true;
                    return;
                }
            }
        }

        private void HaPulsadoA()
        {
            // The phase never goes above Listo, so visibilidad[(int)faseSeleccion] always stays
            // inside the 3-element array.
            if (faseSeleccion < FaseSeleccion.Listo)
                faseSeleccion++;
        }

        private void HaPulsadoB()
        {
            // Pressing B in the first phase does not go back; it asks for confirmation before
            // leaving the session.
            if (faseSeleccion > FaseSeleccion.EligiendoPersonaje)
                faseSeleccion--;
            else
            {
                // Salimos
                PantallaMenuPopUP popUp = new PantallaMenuPopUP(false, Game1.profileManager.ProfileMenus, Strings.volverMenuPrincipal, Game1.gestorPantallas);
                popUp.EventoAceptar += VolverMenuPrincipal;

                Game1.gestorPantallas.AñadePantalla(popUp);
            }
        }

        private void HaPulsadoArriba()
        {
            switch (faseSeleccion)
            {
                case FaseSeleccion.EligiendoPersonaje:

                    menuSeleccionPersonaje.HaPulsadoArriba();


                    break;
                case FaseSeleccion.ElijiendoVelocidad:

                    menuSeleccionVelocidad.SubeSeleccion();

                    break;
                default:
                    break;
            }
        }

        private void HaPulsadoAbajo()
        {
            switch (faseSeleccion)
            {
                case FaseSeleccion.EligiendoPersonaje:

                    menuSeleccionPersonaje.HaPulsadoAbajo();

                    break;
                case FaseSeleccion.ElijiendoVelocidad:

                    menuSeleccionVelocidad.BajaSeleccion();

                    break;
                default:
                    break;
            }
        }

        private void VolverMenuPrincipal(object sender, EventArgs e)
        {
            // The session is disposed and set to null before changing screens, so later code sees
            // no session.
            Game1.networkHelper.session.Dispose();
            Game1.networkHelper.session = null;

            pantallaPertenezco.gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(pantallaPertenezco.gestorPantallas), pantallaPertenezco);
        } 
        #endregion

        #region Dibujado en pantalla
        public void Draw(Vector2 origenPanel0, Vector2 origenPanel1, Vector2 origenMarcador0, Vector2 origenMarcador1, float visibilidadNormalizada, Pantalla.EstadosPantalla estadoPantalla)
        {
            //Calcula la coordenada del origen del menu de seleccion
            Vector2 mitadPanel0 = Vector2.Add(origenPanel0, new Vector2(144, 9 * 32));
            Vector2 mitadPanel1 = Vector2.Add(origenPanel1, new Vector2(144, 9 * 32));
            Vector2 mitadOffset = new Vector2(0, 3 * 32);

            // Coordenadas del menu y marcador asociados a cada jugador
            Vector2 origenMenu;
            Vector2 mitadDePanel;
            Vector2 origenMarcador;
            Marcadores.Justificacion justificacionMarcador;

            if (networkGamer.IsLocal)
            {
                origenMenu = origenPanel0;
                mitadDePanel = Vector2.Add(mitadPanel0, mitadOffset);
                origenMarcador = origenMarcador0;
                justificacionMarcador = Marcadores.Justificacion.Izquierda;
            }
            else
            {
                origenMenu = origenPanel1;
                mitadDePanel = Vector2.Add(mitadPanel1, mitadOffset);
                origenMarcador = origenMarcador1;
                justificacionMarcador = Marcadores.Justificacion.Derecha;
            }

            // Preparación del parrafo
            AjustaTextoParrafos();
            AjustaVisibilidad();

            // El offset hará que los menús no se superpongan a la hora de efectuar la animación
            SpriteBatch spriteBatch = Game1.spriteBatch;
            // Only the character menu uses this batch. The speed menu and the paragraph are drawn
            // outside it, so it has to be closed before they are drawn.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            menuSeleccionPersonaje.Draw(spriteBatch, mitadDePanel, visibilidadNormalizada * visibilidad[0]);

            spriteBatch.End();

            menuSeleccionVelocidad.Draw(mitadDePanel, visibilidadNormalizada * visibilidad[1], estadoPantalla);

            parrafo.ActualizaCoordenadaOrigen(new Vector2(origenMenu.X + 144, origenMenu.Y + 48));
            parrafo.Draw(visibilidadNormalizada, estadoPantalla);

            // Dibujado del marcador, este no lo hacemos recortado porque el marcador funciona de forma independiente.
            marcador.justificacion = justificacionMarcador;
            marcador.textoEnLugarDePuntos = networkGamer.Gamertag;
            // The scoreboard shows the character currently under the cursor, not a confirmed
            // choice.
            marcador.tipoDeAtaque = datos[menuSeleccionPersonaje.Seleccion].tipoAtaque;
            marcador.tipoDeJuego = datos[menuSeleccionPersonaje.Seleccion].tipoJuego;
            marcador.texturaPersonaje = drawHelper.TexturaSegunCursor(datos[menuSeleccionPersonaje.Seleccion].tipoCursor);
            marcador.Draw(origenMarcador, visibilidadNormalizada);
        }

        /// <summary>
        /// Cada una de las fases tiene su texto asociado, que vendrá en los parrafos del punto de encuentro.
        /// Según la fase actual del punto de parrafo, se setearán los parrafos de la manera adecuada.
        /// </summary>
        private void AjustaTextoParrafos()
        {
            switch (faseSeleccion)
            {
                case FaseSeleccion.EligiendoPersonaje:
                    parrafo.BorraLasEntradas();

                    parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir01_selecciona, Color.Bisque);
                    parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir02_tu, Color.Bisque);
                    parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir03_personaje, Color.Bisque);
                    break;
                case FaseSeleccion.ElijiendoVelocidad:
                    parrafo.BorraLasEntradas();

                    parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir01_selecciona, Color.Bisque);
                    parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir02_tu, Color.Bisque);
                    parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.velocidad, Color.Bisque);
                    break;
                case FaseSeleccion.Listo:
                    parrafo.BorraLasEntradas();

                    parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.Preparado, Color.Bisque);
                    break;
                default:
                    break;
            }
        }

        private void AjustaVisibilidad()
        {
            // Este efecto no lo hago con TweenHelper porque no es susceptible a cambios visuales, nunca cambiaría su comportamiento.
            float miCambioVisibilidad = 0.05f;
            // At 0.05 per frame, a full fade in or out takes 20 frames. The active phase fades in
            // while the others fade out at the same time.
            for (int i = 0; i < visibilidad.Length; i++)
            {
                if (i == (int)faseSeleccion)
                {
                    visibilidad[i] = MathHelper.Clamp(visibilidad[i] + miCambioVisibilidad, 0, 1);
                }
                else
                {
                    visibilidad[i] = MathHelper.Clamp(visibilidad[i] - miCambioVisibilidad, 0, 1);
                }
            }
        }
        #endregion


        /// <summary>
        /// The numeric order matters: HaPulsadoA/B use ++/-- and &lt; / &gt;, and the values index
        /// into visibilidad.
        /// </summary>
        private enum FaseSeleccion
        {
            EligiendoPersonaje,
            ElijiendoVelocidad,
            Listo
        }
    }
}
