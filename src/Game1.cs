/*
 * Runs the XNA game loop and holds, in static fields, the state the rest of the game reads:
 * device, audio, fonts, textures, helper objects, curves, name tables and enums. Initialize fixes
 * a 1280x720 back buffer with vertical sync and a fixed time step, builds the helpers, sizes the
 * texture arrays, sets the string culture and pushes the first screen. Each Update reads input,
 * then lets the screen manager run, turning any exception it throws into red message screens, and
 * quits once no screen is left. Draw clears to black and hands the frame to the screen manager.
 * MensajeEnPantalla turns a text into pop-up message screens.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Juego;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        #region atributos

        /// <summary>
        /// Equals the nine names in NombresTiposDeJuego and the nine tiposDeJuego members;
        /// Initialize sizes texturaRelojBomba with it.
        /// </summary>
        public const int tiposDeJuegoTotal = 9;
        /// <summary>
        /// Equals the seven members of tiposDeAtaque.
        /// </summary>
        public const int tiposDeAtaqueTotal = 7;
        /// <summary>
        /// Six is one fewer than nombresPersonajes and Personajes, whose last entry is Custom; the
        /// arrays sized with it have slots 0 to 5, so the Custom index 6 lies outside them.
        /// </summary>
        private const int personajesTotal = 6;
        /// <summary>
        /// Side of a cell in pixels: a 6x12 panel is 288x576.
        /// </summary>
        public const int ANCHO_CASILLA = 48;
        /// <summary>
        /// Tied to Pieza.tiempoFaseDesaparecimiento, so both values always match.
        /// </summary>
        public const int RETARDO_DESAPARICION_DE_PIEZAS = Pieza.tiempoFaseDesaparecimiento;
        public const float numMuestrasMotionBlur = 5f;
        public const float visibilidadMuestra = 0.4f;

        #region atributos XNA

        /// <summary>
        /// Set in the constructor, because XNA needs the manager to exist before Initialize so it
        /// can create the graphics device.
        /// </summary>
        public static GraphicsDeviceManager graphicsDevManager;
        public static SpriteBatch spriteBatch;
        /// <summary>
        /// Can stay null; Update calls audioEngine.Update only when it has been set, and XACT
        /// sounds need that call every frame.
        /// </summary>
        public static AudioEngine audioEngine;
        public static SoundBank soundBank;
        public static WaveBank waveBank;

        #endregion

        #region Fonts

        public static SpriteFont fuenteDebug;
        public static SpriteFont fuenteCartelicos;
        public static SpriteFont fuenteGrande;

        #endregion

        #region Texturas de fondos

            public static Texture2D fondoNegroTransparente;
            public static Texture2D texturaFondoMenuPrincipal;
            public static Texture2D texturaLogoPresentacion;
            public static Texture2D barraEnergia;
            public static Texture2D[] texturasAyuda;
            public static Texture2D fondoDegradado;
            public static Texture2D logoTransparente;
            public static Texture2D texturaLogoK;

        #endregion

        #region Texturas de juego

        public static Texture2D[] texturasTiposDeJuego;
        public static Texture2D[] texturasNumerosGrandes;
        
            public static Texture2D cursorUnBloque;
            public static Texture2D cursorUnBloqueMovil;
            public static Texture2D cursorDosBloques;
            public static Texture2D cursorCuatroBloques;
            public static Texture2D cursorSeisBloques;
            public static Texture2D auraCursorUnBloque;
            public static Texture2D auraCursorUnBloqueMovil;
            public static Texture2D auraCursorDosBloques;
            public static Texture2D auraCursorCuatroBloques;
            public static Texture2D auraCursorSeisBloques;
            public static Texture2D auraExplosion;
            public static Texture2D texturaPiezaRoca;
            public static Texture2D texturaPiezaRocaHielo;
            public static Texture2D texturaPiezaDiamante;
            public static Texture2D texturaPiezaGris;
            public static Texture2D[] texturaPiezas;
            public static Texture2D[] texturaPiezasEncapsuladas;
            public static Texture2D[] texturaPiezasTemporizadas;
            public static Texture2D[] texturaRelojBomba;
            public static Texture2D[,] texturaEstadisticas;
            public static Texture2D[] texturaPersonajeEnMarcadores;
            public static Texture2D texturaEstrellita;
            public static Texture2D bolaDeHumo;

            public static Texture2D cartelicoAzul;
            public static Texture2D cartelicoRojo;

        #endregion

        #region Texturas generales

            public static Texture2D blanco8x8;

        #endregion

        #region Texturas de elementos sueltos
            public static Texture2D marcoTiles;
            public static Texture2D panelSuelto;
            public static Texture2D marcadorSuelto;
            public static Texture2D barraEnergiaSuelta;
        #endregion
    
        #region arrays de juegos

        /// <summary>
        /// The order follows tiposDeJuego, so a member cast to int indexes its name: TresEnLinea is
        /// 1 and gives THREE ON A LINE. Its Length also sizes texturasTiposDeJuego.
        /// </summary>
        public static string[] NombresTiposDeJuego = new string[]
        {
            "TWO CONNECTED",
            "THREE ON A LINE",
            "FOUR ON A LINE",
            "FIVE ON A LINE",
            "SIX ON A LINE",
            "THREE CONNECTED",
            "FOUR CONNECTED",
            "FIVE CONNECTED",
            "2 x 2 BLOCK"
        };

        /// <summary>
        /// Follows the Personajes order, with Pacifista and Pirata included, so a cast member
        /// indexes its name. Its seven entries size texturaPersonajeEnMarcadores, which is the only
        /// character array allocated with a Custom slot.
        /// </summary>
        public static string[] nombresPersonajes = new string[] {
            "Cyborg",
            "Ninja",
		    "Gangster",
		    "Cowboy",
            "Pacifist",
            "Pirate",
            "Custom"
        };
    


        #endregion

        #region componentesTécnicos

        public static EntradaHelper entrada;
        public static DrawHelper drawHelper;
        public static ProfileManager profileManager;
        public static NetworkHelper networkHelper;
        public static ReproductorMusica reproductorMusica;
        public static VozRobot vozRobot;
        public static GestorProcesos contadorProcesos;
        public static GestorPantallas gestorPantallas;

        #endregion

        #region curvas de aceleración

        public static Curve aceleracionRapida;
        public static Curve aceleracionLenta;
        public static Curve aceleraFrenaLenta;
        public static Curve aceleraFrenaRapida;

        #endregion

        #region configuración

        public static bool heDichoWellcome = false;

        #endregion

        #region enums

                #region Modos de juegos

            public enum juegosArcade {
    		    ModoNormal,
    		    ModoMix,
    		    ModoChaos,
                ModoCustom
    	    }
    	
             #endregion

                #region Personajes

                public enum Personajes
                {
                    Cyborg,
                    Ninja,
                    Gangster,
                    Cowboy,
                    Pacifista,
                    Pirata,
                    Custom
                }

                #endregion

                #region Tipos de Ataque y Juego

                public enum tiposDeAtaque
                {
                    Rocas,
                    RocasCongeladas,
                    PiezasGrises,
                    PiezasTemporizadas,
                    PiezasEncapsuladas,
                    Diamante,
                    RelojBomba
                }

                public enum tiposDeJuego
                {
                    DosConnectadas,
                    TresEnLinea,
                    CuatroEnLinea,
                    CincoEnLinea,
                    SeisEnLinea,
                    TresConectadas,
                    CuatroConectadas,
                    CincoConectadas,
                    DosPorDos
                }

                #endregion

        #endregion

        #endregion

        #region GAMELOOP

        #region constructores e inicialización

        public Game1()
        {
            // Created here, before Initialize, so the graphics device exists by the time
            // Initialize and LoadContent run; Content loads assets relative to the Content folder.
            graphicsDevManager = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            
        }

        protected override void Initialize()
        {
            #region Dimensiones de la ventana

            // These are only preferences until ApplyChanges below.
            graphicsDevManager.PreferredBackBufferWidth = 1280;
            graphicsDevManager.PreferredBackBufferHeight = 720;

            #endregion

            #region Configuración y Aplicación de la ventana

            // With vertical sync and a fixed time step, Update runs at the default fixed rate of
            // 60 times a second. Frame counts such as the 60-frame screen transitions and the
            // 300-frame error messages rely on this to stand for seconds.
            graphicsDevManager.SynchronizeWithVerticalRetrace = true;
            this.IsFixedTimeStep = true;
            graphicsDevManager.PreferMultiSampling = false;
            // Makes the preferred size and sync settings take effect before any helper or screen
            // is built.
            graphicsDevManager.ApplyChanges();

            #endregion

            #region Creación de clases auxiliares
            // The helpers exist before the first screen is added. That screen gets gestorPantallas
            // in its constructor, and Update uses entrada and drawHelper from the first frame.
            gestorPantallas = new GestorPantallas(this);
            networkHelper = new NetworkHelper(this);
            entrada = new EntradaHelper();
            drawHelper = new DrawHelper();
            contadorProcesos = new GestorProcesos();
            #endregion



            #region inicialización de arrays y listas

            // Only the slots are made here; every entry stays null until a texture is assigned to
            // it, and LoadContent assigns none.
            texturasAyuda = new Texture2D[5];
            texturaPiezas = new Texture2D[6];
            texturaPiezasEncapsuladas = new Texture2D[personajesTotal];
            texturaPiezasTemporizadas = new Texture2D[personajesTotal];
            texturaRelojBomba = new Texture2D[tiposDeJuegoTotal];
            texturaEstadisticas = new Texture2D[personajesTotal, 2];
            texturaPersonajeEnMarcadores = new Texture2D[nombresPersonajes.Length];
            texturasNumerosGrandes = new Texture2D[3];
            texturasTiposDeJuego = new Texture2D[NombresTiposDeJuego.Length];

            #endregion

            // Gamer services must be registered as a component before the gamer services APIs can
            // be used.
            Components.Add(new GamerServicesComponent(this));

            
            // Text looked up through Strings follows the system's current culture.
            Strings.Culture = CultureInfo.CurrentCulture;

            // The game starts with this single screen; when the screen list empties, Update exits
            // the game.
            gestorPantallas.AñadePantalla(new PantallaCalralia(this, true, null, gestorPantallas));

            // base.Initialize initializes the components and calls LoadContent, so spriteBatch
            // does not yet exist while the first screen above is constructed.
            base.Initialize();
        }

        #endregion
        #region LoadContent

        protected override void LoadContent()
        {
            // The SpriteBatch needs the graphics device, which exists by the time LoadContent
            // runs.
            spriteBatch = new SpriteBatch(GraphicsDevice);
         
        }

        #endregion
        #region UnLoadContent (vacío)

        protected override void UnloadContent()
        {
        }

        #endregion
        #region Update
        protected override void Update(GameTime gameTime)
        {
            
            // Input and drawHelper are updated before the screens, so every screen sees this
            // frame's state.
            entrada.Update();
            drawHelper.Update();

            #region Código para el cambio de pantallas
            // An exception from any screen's update does not end the game. Its message shows as
            // red message screens for 300 frames, and the frame goes on to the audio and exit
            // checks.
            try
            {
                gestorPantallas.Update();
            }
            catch (Exception e)
            {
                MensajeEnPantalla(e.Message, Color.Red, 300);
            }
            #endregion

            #region actualización de sitaxis de audio
            if (audioEngine != null) { audioEngine.Update(); }
                
            #endregion

            // Ends the game once the last screen has removed itself, for instance at the end of
            // its TransicionOFF.
            if (!gestorPantallas.HayPantallas()) { this.Exit(); }

            base.Update(gameTime);
        }

        #endregion
        #region Draw

        protected override void Draw(GameTime gameTime)
        {
            // Clears to black so nothing from the previous frame shows where the screens draw
            // nothing.
            graphicsDevManager.GraphicsDevice.Clear(Color.Black);
            gestorPantallas.Draw();
            
            base.Draw(gameTime);
        }

        #endregion

        #endregion

        #region funciones de uso general

        #region Mensajería del juego

            /// <summary>
            /// Defaults to Bisque text.
            /// </summary>
            public static void MensajeEnPantalla(string mensaje) {
                MensajeEnPantalla(mensaje, Color.Bisque);
            }

            /// <summary>
            /// Defaults to 90 frames, a second and a half at the fixed 60 updates a second.
            /// </summary>
            public static void MensajeEnPantalla(string mensaje, Color color) {
                MensajeEnPantalla(mensaje, color, 90);
            }

            /// <summary>
            /// The text is split on '.' and each non-empty piece becomes its own message screen, so
            /// "A.B." gives two screens. Empty pieces, from a trailing or doubled dot, are dropped.
            /// The duplicate check compares open messages with each piece. Stops at the first
            /// match, so no later piece of this call is added either.
            /// </summary>
            public static void MensajeEnPantalla(string mensaje, Color color, int tiempo)
            {
                // Pieces are not trimmed. "Saved. Saved." splits into "Saved", " Saved" and "",
                // and since " Saved" differs from "Saved" by its leading space, two screens
                // appear.
                string[] lista = mensaje.Split('.');

                foreach (string elemento in lista) {

                    // Scans every open screen, not just the top one; only PantallaMensaje
                    // instances take part in the comparison.
                    foreach (Pantalla pantalla in gestorPantallas.ListaPantallas)
                    {
                        PantallaMensaje msg = pantalla as PantallaMensaje;

                        if (msg != null) if (msg.mensaje == elemento) { return; }
                    }

                    // Each added screen gets the same tiempo and color.
                    if (elemento != "") gestorPantallas.AñadePantalla(new PantallaMensaje(tiempo, elemento, color, gestorPantallas));
                }

            }

        #endregion

        #endregion
    }
}
