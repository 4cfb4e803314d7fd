/*
 * Bundles one networked player's board, life bar and scoreboard, built from the meeting point's
 * character data and seed. Update refreshes the scoreboard and life bar from the panel before
 * advancing the panel, so they show the state the panel had before this frame's step. Packets sent
 * and received pass straight to the panel's packet system, and the properties read or set the
 * panel's state, player and statistics. Draw paints the bar, then the scoreboard, then the panel
 * on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Another_Puzzle_LIVE.Network
{
    public class JuegoEnRed
    {
        PanelDePiezas panel;
        BarraDeVida barraDeVida;
        Marcadores marcador;
        NetworkGamer networkGamer;

        /// <summary>
        /// The constructor also reads the local or remote photo from it.
        /// </summary>
        Pantallas.PantallaJuegoMultiNetwork pantallaJuego;  // referencia para leer valores del metodo Draw

        public PanelDePiezas.EstadoJuegoRed EstadoJuegoRed
        {
            get
            { 
                return panel.estadoJuegoRed;            
            }
        }

        public PanelDePiezas.EstadosDelPanel EstadoDelPanel
        {
            get
            {
                return panel.estadoDelPanel;
            }
            set
            { 
                panel.estadoDelPanel = value;
            }
        }

        public Microsoft.Xna.Framework.GamerServices.Gamer Jugador
        {
            get 
            { 
                return panel.jugador;
            }
        }

        public Estadisticas Estadisticas
        {
            get
            {
                return panel.estadisticas;
            }
        }

        /// <summary>
        /// A local gamer gets a left-justified scoreboard with the local photo; any other gamer
        /// gets a right-justified one with the remote photo.
        /// </summary>
        public JuegoEnRed(PtoEncuentroRed ptoEncuentro, NetworkGamer networkGamer, Pantallas.PantallaJuegoMultiNetwork pantallaJuego)
        {
            this.pantallaJuego = pantallaJuego;
            this.networkGamer = networkGamer;

            // Passed to the panel; the Estadisticas property reads it back through the panel.
            Estadisticas estadisticas = new Estadisticas();

            barraDeVida = new BarraDeVida();
            marcador = new Marcadores((networkGamer.IsLocal) ? Marcadores.Justificacion.Izquierda : Marcadores.Justificacion.Derecha,
                (networkGamer.IsLocal) ? pantallaJuego.FotoLocal : pantallaJuego.FotoRemota, 
                ptoEncuentro.DatosPersonaje.tipoJuego, 
                ptoEncuentro.DatosPersonaje.tipoAtaque,
                0);
            panel = new PanelDePiezas(6, 12,
                ptoEncuentro.DatosPersonaje.tipoCursor,
                ptoEncuentro.DatosPersonaje.tipoAtaque, 
                ptoEncuentro.DatosPersonaje.tipoJuego,
                networkGamer,
                ptoEncuentro.DatosPersonaje.numeroColores,
                ptoEncuentro.Seed,
                ptoEncuentro.DatosPersonaje.bloquesPorCadena,
                marcador,
                estadisticas);
            // Scales the panel's per-frame upward scroll increment after the panel is built; a
            // multiplier of 1.5 makes the scroll speed up 50% faster each frame.
            panel.incrementoVelocidadEscrolHaciaArribaPorFotograma *= ptoEncuentro.MultiplicadorVelocidad;
        }

        /// <summary>
        /// Scoreboard and life bar read the panel before panel.Update changes it.
        /// </summary>
        public void Update()
        {
            marcador.Update(panel);
            barraDeVida.Update(panel);
            panel.Update();
        }

        /// <summary>
        /// Only the panel's packet system writes the outgoing data for this local gamer.
        /// </summary>
        public void EnviaDatosRed(LocalNetworkGamer localGamer)
        {
            panel.sistemaPaquetesRed.EnviaDatosRed(localGamer);
        }

        /// <summary>
        /// Incoming packets are read only by the panel's packet system.
        /// </summary>
        public void RecibeDatosRed(PacketReader packetReader)
        {
            panel.sistemaPaquetesRed.RecibeDatosRed(packetReader);
        }

        public void Dispose()
        {
            panel.Dispose();            
        }

        /// <summary>
        /// The panel is drawn last, so it paints over the bar or scoreboard wherever they overlap.
        /// </summary>
        public void Draw(Vector2 coordenadaPanel, Vector2 coordenadaMarcador, Vector2 coordenadaBarra)
        {
            barraDeVida.Draw(coordenadaBarra);
            marcador.Draw(coordenadaMarcador, pantallaJuego.TransicionNormalizada);
            panel.Draw(coordenadaPanel);
        }
    }
}
