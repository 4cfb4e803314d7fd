#region Using statements.

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Another_Puzzle_LIVE.Utils;
using static Another_Puzzle_LIVE.GestorDatosDePersonajes;
using static Another_Puzzle_LIVE.GestorPartidaArcade;
using Another_Puzzle_LIVE.Pantallas;

#endregion

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Attract-mode demo in which two AI panels play each other until a button is pressed, the time
    /// limit runs out, or one side loses.
    /// </summary>
    public class PantallaJuegoDemo : Pantalla2Paneles
    {
        #region Enumerados
        #endregion

        #region Campos privados

        // Pantalla siguiente
        Pantalla pantallaSiguiente;
        /// <summary>
        /// When true, the idle counter never advances, so only a button press or a game over ends
        /// the demo.
        /// </summary>
        bool hastaQueTermine;
        int contadorFotogramas;
        // En el gameover esperará unos segundos para salir
        int tiempoEspera = 60 * 60;
        int contadorFotogramasGameover = 0;
        /// <summary>
        /// 5 * 60 = 300 frames, about five seconds shown after a game over before leaving.
        /// </summary>
        int tiempoEsperaGameover = 5 * 60;

        DrawHelper drawHelper = Game1.drawHelper;

       
        // Playerindex
        PlayerIndex playerIndex = Game1.profileManager.PlayerIndexMenu;

        // Datos de cada uno de los personajes.
        protected DatosDePersonaje datosIzquierda;
        protected DatosDePersonaje datosDerecha;

        // Personalidad de la AI escogida
        PersonalidadAI personalidadAI;

        // Paneles de la partida
        List<PanelDePiezas> paneles = new List<PanelDePiezas>();

        // Entrada para el Update
        EntradaHelper entrada = Game1.entrada;

        // Marcadores
        Marcadores[] marcador = new Marcadores[2];

        //Barras de vida
        BarraDeVida[] barraDeVida = new BarraDeVida[2];

        //Los paneles que utiliza esta pantalla
        protected PanelDePiezas_AI panelIzquierda, panelDerecha;

        // ¿He añadido un fundido?
        bool fundidoCreado;

        #endregion

        #region Constructores

        /// <summary>
        /// Constructor para el juego normal.
        /// </summary>
        public PantallaJuegoDemo(Pantalla pantallaSiguiente, bool hastaQueTermine, GestorPantallas gestorPantallas)
            : base(gestorPantallas)
        {
            // Al empezar el juego borramos la lista de sesiones Gamerservice para que puedan arrancar el juego de nuevo otros perifericos.
            Juego.GamerID.LimpiaLista();
            
            // Creo los datos.
            this.hastaQueTermine = hastaQueTermine;
            this.pantallaSiguiente = pantallaSiguiente;
            // Both panels share this one personality, so they play at the same difficulty.
            personalidadAI = new PersonalidadAI(PersonalidadAI.NumeroJugador.Tres, PersonalidadAI.Dificultad.Dificil);
            // Personajes aleatorios
            Random r = new Random();
            datosIzquierda = (new GestorDatosDePersonajes()
                ).DatosSegunPersonaje((Game1.Personajes)r.Next(6));
            // Reseeding from the first generator avoids a second time-seeded Random created in the
            // same tick repeating the first sequence. Each side still draws one of the first six
            // characters, and both may get the same one.
            r = new Random(r.Next());
            datosDerecha = (new GestorDatosDePersonajes()
                ).DatosSegunPersonaje((Game1.Personajes)r.Next(6));

            // Inicializo el resto de datos.
            ConstructorHelper();
        }

        /// <summary>
        /// Ayudante del constructor.
        /// </summary>
        private void ConstructorHelper()
        {
            // Generador de números aleatorios para dar a los paneles
            // de los mismos dígitos. (Al ser el mismo generador
            // aleatorio y también la misma semilla, los dos panales serán iguales,
            // pero de todas formas independientes.
            int semillaAleatoria = new Random().Next();

            marcador[0] = new Marcadores(Marcadores.Justificacion.Izquierda, drawHelper.TexturaSegunPersonaje(datosIzquierda.personaje),
                datosIzquierda.tipoJuego, datosIzquierda.tipoAtaque, 0);
            barraDeVida[0] = new BarraDeVida();
            marcador[1] = new Marcadores(Marcadores.Justificacion.Derecha, drawHelper.TexturaSegunPersonaje(datosDerecha.personaje),
                datosDerecha.tipoJuego, datosDerecha.tipoAtaque, 0);
            barraDeVida[1] = new BarraDeVida();
            // Both panels get the same seed, so they receive the same piece sequence, and each is
            // 6 by 12.
            panelIzquierda = new PanelDePiezas_AI(personalidadAI, 6, 12,
               datosIzquierda.tipoCursor, datosIzquierda.tipoAtaque, datosIzquierda.tipoJuego, datosIzquierda.numeroColores,
                semillaAleatoria, datosIzquierda.bloquesPorCadena, marcador[0], new Estadisticas());
            panelDerecha = new PanelDePiezas_AI(personalidadAI, 6, 12,
                datosDerecha.tipoCursor, datosDerecha.tipoAtaque, datosDerecha.tipoJuego, datosDerecha.numeroColores,
                 semillaAleatoria, datosDerecha.bloquesPorCadena, marcador[1], new Estadisticas());

            // Applies the difficulty tuning to both panels before they are added to the list;
            // PantallaActiva depends on the list holding exactly two entries.
            GestorPartidaArcade g = new GestorPartidaArcade(personalidadAI.DificultadAI);
            g.ModificaPanelSegunDificultad(panelIzquierda);
            g.ModificaPanelSegunDificultad(panelDerecha);
            paneles.Add(panelIzquierda);
            paneles.Add(panelDerecha);
        }


        #endregion

        #region Métodos

        public override void TransicionON()
        {
            base.TransicionON();
            // Only once, on the first transition frame, when the counter is still at its total.
            // Without the flag, each re-entry would create another fade.
            if (!fundidoCreado && fotogramaTransicion == totalFotogramasTransicion)
            {
                // Creamos un fundido que se iniciará en el método update de nuestro gestor pantallas.
                drawHelper.CreaFundido(gestorPantallas, 3 * 20);
                fundidoCreado = true;
            }
                
        }
        /// <summary>
        /// Actualiza todos los datos. Para mantener el rendimiento en el juego,
        /// procura mantener este método muy ligero.
        /// </summary>
        public override void PantallaActiva()
        {
            base.PantallaActiva();

            // Each panel is updated before the game-over check, so a loss in this frame marks the
            // other panel as the winner in the same pass.
            for (int i = 0; i < 2; i++)
            {
                // Actualiza cada panel.
                paneles[i].Update();
                // Actualizo barras...
                barraDeVida[i].Update(paneles[i]);
                // Actualizo el marcador.
                marcador[i].Update(paneles[i]);

                // Actualizo estado ganador si es que procede
                if (paneles[i].estadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver)
                {
                    // En ese caso el otro panel es el ganador.
                    paneles[(i + 1) % 2].estadoDelPanel = PanelDePiezas.EstadosDelPanel.Ganador;
                }
            }
            //
            // ¿Alguien ha sido derrotado?
            //
            if (paneles[0].estadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver ||
                paneles[1].estadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver)
            {
                // Counts the frames since the loss and leaves once 300 of them have passed.
                contadorFotogramasGameover++;
                if (contadorFotogramasGameover > tiempoEsperaGameover)
                {
                    VolverPantallaSiguiente();
                }
            }


            if (!hastaQueTermine)
            {
                // The exit test uses ==, so it fires on exactly frame 3600. The counter keeps
                // rising afterwards.
                contadorFotogramas++;
            }

            //
            // ¿Ha pulsado alguien o se acabó el tiempo?
            //
            if (entrada.A(playerIndex) || entrada.B(playerIndex) || contadorFotogramas == tiempoEspera)
            {
                VolverPantallaSiguiente();

            }
        }

        /// <summary>
        /// Vuelve a la pantalla de mmenú principal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VolverMenuPrincipal(Object sender, EventArgs e)
        {
            panelIzquierda.Dispose();
            panelDerecha.Dispose();
            gestorPantallas.CambiaPantalla(
                new PantallaMenuPrincipal(gestorPantallas)
                , this);
        }



        /// <summary>
        /// Pasa a la pantalla siguiente.
        /// </summary>
        private void VolverPantallaSiguiente()
        {
            // Resets the idle timer so the next screen does not start the demo again at once.
            entrada.ReseteaInactividad(playerIndex);
            // The next screen is forced into its entry transition even if it was shown before.
            pantallaSiguiente.estadoPantalla = EstadosPantalla.TransicionON;
            gestorPantallas.CambiaPantalla(pantallaSiguiente, this);

        }

        /// <summary>
        /// Cuando un jugador pierde.
        /// </summary>
        protected virtual void JugadorGameOver()
        {
        }

        /// <summary>
        /// Pregunta si desea continuar.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ReintentarJuego(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Muestra las estadísticas y el menú principal.
        /// </summary>
        private void MostrarEstadisticasYMenuPrincipal(Object sender, EventArgs e)
        {
            
        }


        /// <summary>
        /// Cuando un jugador gana.
        /// (Se pierde el match).
        /// </summary>
        protected virtual void JugadorGanador()
        {

        }

        public override void Draw()
        {
            base.Draw();

            for (int i = 0; i < 2; i++)
            {
                // Dibujo marcador, barra de vida y panel.
                if (estadoPantalla == EstadosPantalla.Activo)
                {
                    // Positions are assigned every frame before drawing, and only while the screen
                    // is Activo, so nothing is drawn during a transition.
                    marcador[i].CoordenadaGrafica = i == 0 ? OrigenMarcadores0 : OrigenMarcadores1;
                    paneles[i].coordenadaGraficaDelPanel = i == 0 ? OrigenPanel0 : OrigenPanel1;
                    marcador[i].Draw(origenMarcadores[i], TransicionNormalizada);
                    barraDeVida[i].Draw(origenBarra[i]);
                    paneles[i].Draw(origenPanel[i]);
                }
            }
        }

        #endregion
    }
}
