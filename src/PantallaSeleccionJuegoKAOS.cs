/*
 * Character selection screen before an arcade game in KAOS mode, laid out in the first of two
 * panels. It loads the data of six characters into a fixed array and lets the signed-in player
 * scroll through them. A scoreboard preview shows the highlighted character. Confirming stops the
 * music, builds the game screen with the chosen character and opens a versus presentation of the
 * player's pick against the arcade manager's current character; B returns to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    public class PantallaSeleccionJuegoKAOS : Pantalla2Paneles
    {
        GestorPartidaArcade gestorArcade;

        MenuSeleccionPersonaje menuSeleccionTuPersonaje;
        Parrafo parrafoSeleccionPersonaje;

        Marcadores marcadorMiJugador;

        DrawHelper drawHelper = Game1.drawHelper;

        Gamer jugador;

        /// <summary>
        /// Filled from the Personajes enum cast from 0 to 5 and indexed by the menu's Seleccion, so
        /// menu entries and array slots share positions.
        /// </summary>
        GestorDatosDePersonajes.DatosDePersonaje[] datos = new GestorDatosDePersonajes.DatosDePersonaje[6];

        public PantallaSeleccionJuegoKAOS(Gamer jugador, GestorPantallas gestorPantallas, GestorPartidaArcade gestorArcade)
            : base(gestorPantallas)
        {
            this.jugador = jugador;
            this.gestorArcade = gestorArcade;
            GestorDatosDePersonajes gestorDatos = new GestorDatosDePersonajes();
            for (int i = 0; i < 6; i++)
            {
                datos[i] = gestorDatos.DatosSegunPersonaje((Game1.Personajes)i);
            }
            menuSeleccionTuPersonaje = new MenuSeleccionPersonaje(datos, 1f);
            // Header text centred 144 units right of and 48 below panel 0's origin.
            parrafoSeleccionPersonaje = new Parrafo(Game1.fuenteCartelicos, new Vector2(origenPanel[0].X + 144f, origenPanel[0].Y + 48f), Menu.JustificacionTexto.Centro, new TransicionMenu());
            parrafoSeleccionPersonaje.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir01_selecciona, Color.Bisque);
            parrafoSeleccionPersonaje.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir02_tu, Color.Bisque);
            parrafoSeleccionPersonaje.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir03_personaje, Color.Bisque);
            // Starts with the gamer picture and the first character's types; Draw replaces texture
            // and types with the highlighted character's every frame.
            marcadorMiJugador = new Marcadores(Marcadores.Justificacion.Izquierda, Game1.profileManager.GetProfile(jugador).GamerPicture, datos[0].tipoJuego, datos[0].tipoAtaque, 0);
        }

        public override void Update()
        {
            // Base update runs before the menu here.
            base.Update();
            menuSeleccionTuPersonaje.Update();
        }

        public override void PantallaActiva()
        {
            EntradaHelper entrada = Game1.entrada;
            // jugador must be a SignedInGamer: the as cast yields null for any other Gamer, and
            // reading PlayerIndex would then throw.
            PlayerIndex miIndex = (jugador as SignedInGamer).PlayerIndex;
            // Input is ignored while a popup is open; otherwise only the first match of up, down,
            // B, A is handled per frame.
            if (!Game1.gestorPantallas.HayUnPopUp())
            {
                if (entrada.Arriba(miIndex))
                {
                    menuSeleccionTuPersonaje.HaPulsadoArriba();
                    marcadorMiJugador.CreaFundido();
                }
                else if (entrada.Abajo(miIndex))
                {
                    menuSeleccionTuPersonaje.HaPulsadoAbajo();
                    marcadorMiJugador.CreaFundido();
                }
                else if (entrada.B(miIndex))
                {
                    Menu.ReproduceSonido(Menu.Sonidos.B);
                    gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(gestorPantallas), this);
                }
                else if (entrada.A(miIndex))
                {
                    Menu.ReproduceSonido(Menu.Sonidos.A);
                    // Music stops before the game screen is built.
                    Game1.reproductorMusica.Stop();
                    // The game screen is created here and passed to the versus screen as its last
                    // argument.
                    PantallaJuegoArcadeKAOS pantallaJuego = new PantallaJuegoArcadeKAOS(jugador, gestorArcade, gestorPantallas, datos[menuSeleccionTuPersonaje.Seleccion]);
                    // Left image is the chosen character, right image the opponent reported by
                    // gestorArcade.DatosPersonajeActual.
                    gestorPantallas.CambiaPantalla(new PantallaPresentacionVersus(gestorPantallas, Game1.drawHelper.TexturaSegunPersonaje(datos[menuSeleccionTuPersonaje.Seleccion].personaje), Game1.drawHelper.TexturaSegunPersonaje(gestorArcade.DatosPersonajeActual().personaje), pantallaJuego), this);
                }
            }
        }

        public override void Draw()
        {
            //muy importante, antes empieze a dibujar su contenido.
            base.Draw();
            SpriteBatch spriteBatch = Game1.spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // The menu is centred in panel 0, pushed 96 units below the panel's middle.
            menuSeleccionTuPersonaje.Draw(Game1.spriteBatch, OrigenPanel0 + new Vector2(0f, 96f) + (TamañoPanel / 2f), TransicionNormalizada);
            spriteBatch.End();
            parrafoSeleccionPersonaje.Draw(TransicionNormalizada, estadoPantalla);
            // An empty string replaces the score text in the preview.
            marcadorMiJugador.textoEnLugarDePuntos = "";
            marcadorMiJugador.tipoDeAtaque = datos[menuSeleccionTuPersonaje.Seleccion].tipoAtaque;
            marcadorMiJugador.tipoDeJuego = datos[menuSeleccionTuPersonaje.Seleccion].tipoJuego;
            // The preview shows the highlighted character's cursor texture rather than the gamer
            // picture set at construction.
            marcadorMiJugador.texturaPersonaje = drawHelper.TexturaSegunCursor(datos[menuSeleccionTuPersonaje.Seleccion].tipoCursor);
            marcadorMiJugador.Draw(OrigenMarcadores0, TransicionNormalizada);
        }
    }
}
