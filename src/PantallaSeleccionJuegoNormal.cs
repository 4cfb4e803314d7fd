/*
 * Character selection screen before an arcade game in NORMAL mode, laid out in the first of two
 * panels. It loads six characters' data into a fixed array and lets the signed-in player scroll
 * through them, with a scoreboard preview of the highlighted one. A starts the game: music stops,
 * the game screen is built with the chosen character, and a versus presentation is opened with it.
 * B goes back to the main menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    public class PantallaSeleccionJuegoNORMAL : Pantalla2Paneles
    {
        MenuSeleccionPersonaje menuSeleccionTuPersonaje;
        GestorPartidaArcade gestorArcade;
        Parrafo parrafoSeleccionPersonaje;

        Marcadores marcadorMiJugador;

        DrawHelper drawHelper = Game1.drawHelper;

        Gamer jugador;

        /// <summary>
        /// Slots 0 to 5 hold the Personajes enum values in order and line up with the menu's
        /// Seleccion.
        /// </summary>
        GestorDatosDePersonajes.DatosDePersonaje[] datos = new GestorDatosDePersonajes.DatosDePersonaje[6];

        public PantallaSeleccionJuegoNORMAL(Gamer jugador, GestorPantallas gestorPantallas, GestorPartidaArcade gestorArcade)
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
            // Initial texture is the gamer picture with the first character's types; Draw
            // overwrites these each frame.
            marcadorMiJugador = new Marcadores(Marcadores.Justificacion.Izquierda, Game1.profileManager.GetProfile(jugador).GamerPicture, datos[0].tipoJuego, datos[0].tipoAtaque, 0);
        }

        public override void Update()
        {
            // Here the menu updates before the base screen.
            menuSeleccionTuPersonaje.Update();
            base.Update();
        }

        public override void PantallaActiva()
        {
            EntradaHelper entrada = Game1.entrada;
            // Requires jugador to be a SignedInGamer; for any other Gamer the as cast gives null
            // and reading PlayerIndex throws.
            PlayerIndex miIndex = (jugador as SignedInGamer).PlayerIndex;
            // While a popup is open this screen reads no input; otherwise one input per frame,
            // tested up, down, B, A.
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
                    // Music is stopped before the game screen is created.
                    Game1.reproductorMusica.Stop();
                    // The chosen character's data goes to the game screen, which the versus screen
                    // receives as its last argument.
                    PantallaJuegoArcadeNORMAL pantallaJuego = new PantallaJuegoArcadeNORMAL(jugador, gestorArcade, gestorPantallas, datos[menuSeleccionTuPersonaje.Seleccion]);
                    // Both versus images come from the chosen character's data,
                    // datos[Seleccion].personaje.
                    gestorPantallas.CambiaPantalla(new PantallaPresentacionVersus(gestorPantallas, Game1.drawHelper.TexturaSegunPersonaje(datos[menuSeleccionTuPersonaje.Seleccion].personaje), Game1.drawHelper.TexturaSegunPersonaje(datos[menuSeleccionTuPersonaje.Seleccion].personaje), pantallaJuego), this);
                }
            }
        }

        public override void Draw()
        {
            //muy importante, antes empieze a dibujar su contenido.
            base.Draw();
            SpriteBatch spriteBatch = Game1.spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // Menu centred in panel 0, 96 units below the panel's middle.
            menuSeleccionTuPersonaje.Draw(Game1.spriteBatch, OrigenPanel0 + new Vector2(0f, 96f) + (TamañoPanel / 2f), TransicionNormalizada);
            spriteBatch.End();
            parrafoSeleccionPersonaje.Draw(TransicionNormalizada, estadoPantalla);
            // The preview shows an empty string instead of a score.
            marcadorMiJugador.textoEnLugarDePuntos = "";
            marcadorMiJugador.tipoDeAtaque = datos[menuSeleccionTuPersonaje.Seleccion].tipoAtaque;
            marcadorMiJugador.tipoDeJuego = datos[menuSeleccionTuPersonaje.Seleccion].tipoJuego;
            // Uses the highlighted character's cursor texture, replacing the gamer picture from
            // the constructor.
            marcadorMiJugador.texturaPersonaje = drawHelper.TexturaSegunCursor(datos[menuSeleccionTuPersonaje.Seleccion].tipoCursor);
            marcadorMiJugador.Draw(OrigenMarcadores0, TransicionNormalizada);
        }
    }
}
