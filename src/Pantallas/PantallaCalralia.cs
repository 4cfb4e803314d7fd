/*
 * Shows a full-screen splash image and then hands control to the next screen behind a fade to
 * black. When built with cargarContenido set, the first PantallaActiva call loads the shared
 * textures, fonts, curves and sound banks into static Game1 fields, creates the music, voice and
 * profile helpers, and switches screens at once. Otherwise it counts PantallaActiva calls and
 * switches when the count reaches totalFotogramasTransicion. The splash texture itself is loaded
 * in the constructor, so Draw has it from the start.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE;
using Another_Puzzle_LIVE.Juego;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE.Pantallas
{
    public class PantallaCalralia : Pantalla
    {

        const int fotogramasTotal = 120;
        Game1 game1;
        ContentManager content;
        Texture2D texturaCalralia;
        bool cargarContenido;
        Pantalla pantallaSiguiente;
        /// <summary>
        /// Captured once from the viewport at construction; Draw stretches the splash image over
        /// this rectangle.
        /// </summary>
        Rectangle dimensionesPantalla;
        int contadorFotogramas = 0;

        #region constructores

        public PantallaCalralia(Game1 game1, bool cargarContenido, 
            Pantalla pantallaSiguiente, GestorPantallas gestorPantallas) 
            :base(false, false, gestorPantallas)
        {
            this.game1 = game1;
            content = game1.Content;
            this.cargarContenido = cargarContenido;
            this.pantallaSiguiente = pantallaSiguiente;
            dimensionesPantalla = new Rectangle(Game1.graphicsDevManager.GraphicsDevice.Viewport.X,
                Game1.graphicsDevManager.GraphicsDevice.Viewport.Y,
                Game1.graphicsDevManager.GraphicsDevice.Viewport.Width,
                Game1.graphicsDevManager.GraphicsDevice.Viewport.Height);
            CargaContenido();
        }

        #endregion

        #region metodos

        void CargaContenido()
        {
            texturaCalralia = content.Load<Texture2D>("calralia2");
        }

        public override void Update()
        {
            base.Update();
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();

            // All loading happens inside this one call, so that frame lasts as long as the whole
            // load. ResetElapsedTime at the end keeps the game loop from treating the delay as
            // lost time to catch up.
            if (cargarContenido == true)
            {
                Game1.texturaFondoMenuPrincipal = content.Load<Texture2D>
                    (@"fondos\fondoMenuPrincipal");
                Game1.fondoNegroTransparente = content.Load<Texture2D>(@"fondos\fondoNegroTransparente");
                Game1.fondoDegradado = content.Load<Texture2D>(@"fondos\fondoDegradado");

                Game1.texturaLogoPresentacion = content.Load<Texture2D>(@"logo5 copy");
                Game1.logoTransparente = content.Load<Texture2D>(@"logoTransparente");
                Game1.texturaLogoK = content.Load<Texture2D>(@"logo5-k copy");
                Game1.barraEnergia = content.Load<Texture2D>(@"barraDeVida-16x576");

                for (int i = 0; i < Game1.texturasAyuda.Length; i++)
                {
                    // Help page file names end in a two-digit index plus " copy", so index 3 gives
                    // ...03 copy. The array length sets how many pages are read.
                    Game1.texturasAyuda[i] = content.Load<Texture2D>(@"pantallasAyuda\" + Strings.pantallaAyuda +
                        i.ToString("00") + " copy");
                }
                // Carga las fuentes
                Game1.fuenteDebug = content.Load<SpriteFont>(@"fuenteDebug");
                Game1.fuenteGrande = content.Load<SpriteFont>(@"FuenteGrande");
                Game1.fuenteCartelicos = content.Load<SpriteFont>(@"usuziBMP");
                // Overrides the spacing stored in the font, so multi-line text in this font is
                // laid out 33 px per line.
                Game1.fuenteCartelicos.LineSpacing = 33;

                //Cargar cursores
                Game1.cursorUnBloque = content.Load<Texture2D>(@"cursores\cursorUnBloque copy");
                Game1.cursorUnBloqueMovil = content.Load<Texture2D>(@"cursores\cursorUnBloque-movil copy");
                Game1.cursorDosBloques = content.Load<Texture2D>(@"cursores\cursorDosBloque copy");
                Game1.cursorCuatroBloques = content.Load<Texture2D>(@"cursores\cursorCuatroBloques copy");
                Game1.cursorSeisBloques = content.Load<Texture2D>(@"cursores\cursorSeisBloque copy");

                //Cargar auras
                Game1.auraCursorUnBloque = content.Load<Texture2D>(@"cursores\cursorUnBloqueAURA copy");
                Game1.auraCursorUnBloqueMovil = content.Load<Texture2D>(@"cursores\cursorUnBloque-movilAURA copy");
                Game1.auraCursorDosBloques = content.Load<Texture2D>(@"cursores\cursorDosBloqueAURA copy");
                Game1.auraCursorCuatroBloques = content.Load<Texture2D>(@"cursores\cursorCuatroBloquesAURA copy");
                Game1.auraCursorSeisBloques = content.Load<Texture2D>(@"cursores\cursorSeisBloqueAura copy");

                // para explosiones
                Game1.auraExplosion = content.Load<Texture2D>(@"auraParaExplosion96x96");
                Game1.texturaEstrellita = content.Load<Texture2D>(@"chispa copy");
                Game1.bolaDeHumo = content.Load<Texture2D>(@"bolaHumo");


                // Texturas cuadro texto
                Game1.cartelicoAzul = content.Load<Texture2D>(@"fondoCartelicos Azul");
                Game1.cartelicoRojo = content.Load<Texture2D>(@"fondoCartelicos Rojo");

                // Textura para pieza "roca" del tipo de juego de 2 en linea
                Game1.texturaPiezaRoca = content.Load<Texture2D>(@"bolaComoRoca copy");
                Game1.texturaPiezaRocaHielo = content.Load<Texture2D>(@"bolaComoRoca-hielo");

                // Textura para pieza diamante o "canjeable"
                Game1.texturaPiezaDiamante = content.Load<Texture2D>(@"diamante");

                // Textura para pieza vacia
                Game1.texturaPiezaGris = content.Load<Texture2D>(@"piezasV4\piezaGris");


                // Cargar texturas de piezas de la 0 a la 5, justo en ese orden
                string[] nombresPiezas = new string[] { "verde", "rojo", "azul", "amarillo", "cian", 
            "rosa" };

                // Index i means the same colour in all three piece arrays and in
                // texturaEstadisticas below. For example, index 2 loads azul, azul-encap and
                // azul-temp.
                for (int i = 0; i < 6; i++)
                {
                    Game1.texturaPiezas[i] = content.Load<Texture2D>(@"piezasV4\" + nombresPiezas[i]);
                    Game1.texturaPiezasEncapsuladas[i] = content.Load<Texture2D>
                        (@"piezasV4\" + nombresPiezas[i] + "-encap");
                    Game1.texturaPiezasTemporizadas[i] = content.Load<Texture2D>
                        (@"piezasV4\" + nombresPiezas[i] + "-temp");
                }

                // Cargar texturas de piezas "reloj bomba"
                for (int i = 0; i < 9; i++)
                {
                    // Nine clock frames, named 00 to 08 by the two-digit format.
                    Game1.texturaRelojBomba[i] = content.Load<Texture2D>(@"piezasV4\RelojBomba\" + i.ToString("00"));
                }

                // Pieza de estadistica en forma de estrella
                for (int i = 0; i < 6; i++)
                {
                    // Second index 0 holds the plain statistics star and index 1 holds the -cont
                    // variant of the same colour.
                    Game1.texturaEstadisticas[i, 0] = content.Load<Texture2D>(@"piezasEstadisticas\" +
                        nombresPiezas[i]);
                    Game1.texturaEstadisticas[i, 1] = content.Load<Texture2D>(@"piezasEstadisticas\" +
                        nombresPiezas[i] + "-cont");
                }

                // carga textura para marcadores (cara dibujo personaje)
                for (int i = 0; i < Game1.nombresPersonajes.Length; i++)
                {
                    // One portrait per entry of Game1.nombresPersonajes, read from a file of that
                    // same name, so the two arrays share indices.
                    Game1.texturaPersonajeEnMarcadores[i] = content.Load<Texture2D>(@"personajes\" +
                        Game1.nombresPersonajes[i]);
                }

                // Texturas para identificar el tipo de juego
                string[] nombresImagenesTipoJuego = new string[] {
            "2enLinea", "3enLinea", "4enLinea", "5enLinea", "6enLinea", "3Conectadas", "4Conectadas", "5Conectadas", "2x2"};

                // The count comes from Game1.NombresTiposDeJuego but the file names come from the
                // local nine-entry list. Both must therefore list the game types in the same
                // order, and the local list needs at least as many entries.
                for (int i = 0; i < Game1.NombresTiposDeJuego.Length; i++)
                {
                    Game1.texturasTiposDeJuego[i] = content.Load<Texture2D>(@"texturasTiposDeJuego\" + nombresImagenesTipoJuego[i]);
                }

                for (int i = 0; i < Game1.texturasNumerosGrandes.Length; i++)
                {
                    // File names are one-based: slot 0 loads numerosGrandes\1 and slot 1 loads
                    // numerosGrandes\2.
                    int j = i + 1;
                    Game1.texturasNumerosGrandes[i] = content.Load<Texture2D>(@"numerosGrandes\" + j.ToString());
                }

                // carga texturas del panel contorno y otros marcos
                Game1.blanco8x8 = content.Load<Texture2D>(@"8x8 blanco");
                Game1.marcoTiles = content.Load<Texture2D>(@"marco tiles copy");
                Game1.panelSuelto = content.Load<Texture2D>(@"texturasPaneles\panelSuelto");
                Game1.marcadorSuelto = content.Load<Texture2D>(@"texturasPaneles\marcadorSuelto");
                Game1.barraEnergiaSuelta = content.Load<Texture2D>(@"texturasPaneles\barraEnergiaSuelto");


                //Cargar curvas
                Game1.aceleracionLenta = content.Load<Curve>(@"curvas\aceleracionLenta");
                Game1.aceleracionRapida = content.Load<Curve>(@"curvas\aceleracionRapida");
                Game1.aceleraFrenaLenta = content.Load<Curve>(@"curvas\acelera-frenaLenta");
                Game1.aceleraFrenaRapida = content.Load<Curve>(@"curvas\acelera-frenaRapida");

                //SONIDOS
                // Inicializa sistema de sonido.
                Game1.audioEngine = new AudioEngine(@"content\audio\mirerelPuzzleAudio.xgs");
                Game1.waveBank = new WaveBank(Game1.audioEngine, @"content\audio\wave bank.xwb");
                Game1.soundBank = new SoundBank(Game1.audioEngine, @"content\audio\sound bank.xsb");

                // Crea un reproductor de música
                Game1.reproductorMusica = new ReproductorMusica();
                // Crea un reproductor de voces
                Game1.vozRobot = new VozRobot();

                //ProfileManager
                Game1.profileManager = new ProfileManager(game1);


                PantallaSiguiente();
                game1.ResetElapsedTime();

            }

            else
            {
                contadorFotogramas++;

                // The inherited totalFotogramasTransicion is compared for equality, so the switch
                // fires once when the count reaches it and never again.
                if (contadorFotogramas == totalFotogramasTransicion)
                {
                    PantallaSiguiente();
                }
            }
        }

        void PantallaSiguiente()
        {
            // Without a given next screen the login screen is used. Either way it is wrapped in
            // PantallaTransicionNegro and replaces this screen in the screen manager.
            if (pantallaSiguiente == null)
            {
                pantallaSiguiente = new PantallaLogin(gestorPantallas);
            }
            PantallaTransicionNegro pantallaSigComoNegro = new PantallaTransicionNegro(pantallaSiguiente, gestorPantallas);
            gestorPantallas.CambiaPantalla(pantallaSigComoNegro, this);
        }

        public override void Draw()
        {
            // Nothing is drawn until Game1.spriteBatch has been created.
            if (Game1.spriteBatch != null)
            {
                SpriteBatch spriteBatch = Game1.spriteBatch;

                base.Draw();
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // The image is stretched over the whole viewport, and its alpha follows
                // TransicionNormalizada.
                spriteBatch.Draw(texturaCalralia, dimensionesPantalla,
                    new Color(Color.White, TransicionNormalizada));
                spriteBatch.End();
            }
        }

        #endregion

    }




}
