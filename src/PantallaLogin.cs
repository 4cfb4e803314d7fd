using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Se inicia el juego y aparece un mensaje donde te pide medio pulsar start o un aviso de inicar Sesion si no lo has hecho
    /// </summary>
    public class PantallaLogin : Pantalla
    {
        #region Atributos

        /// <summary>
        /// Advanced with ++, so the order of EstadosDelLogin values is the order of the login
        /// steps.
        /// </summary>
        private PantallaLogin.EstadosDelLogin faseDelLogin;
        private ProfileManager profileManager = Game1.profileManager;

        private Profile jugador;

        private Menu pulsaStart;

        private PlayerIndex playerIndex;

        #endregion

        public PantallaLogin(GestorPantallas gestorPantallas)
            : base(false, true, gestorPantallas)
        {
            pulsaStart = new Menu(Game1.fuenteCartelicos,
                new Vector2(640, 520),
                Menu.JustificacionTexto.Centro,
                new TransicionOpacidad());
            pulsaStart.AñadeEntrada(Game1.fuenteCartelicos, Strings.pulsaStartParaEmpezar, Color.Bisque);
            pulsaStart.AñadirMarco(
                new Rectangle(0, 520 - Game1.fuenteCartelicos.LineSpacing / 2, 1280, Game1.fuenteCartelicos.LineSpacing),
                new Color(Color.Black, 0.4f));
            faseDelLogin = EstadosDelLogin.EsperandoParaPulsarStart;

            Game1.gestorPantallas.juegoPausado = false;
            Game1.reproductorMusica.Play(ReproductorMusica.Musicas.musicaMenu);
        }

        public override void Update()
        {
            base.Update();

            switch (faseDelLogin)
            {
                case EstadosDelLogin.EsperandoParaPulsarStart:

                    // estás esperando a que alguien de cualquier control pulse start
                    int idJugador = profileManager.JugadorPulsaParaIniciar(Buttons.Start);
                    // -1 means no controller pressed Start this frame.
                    if (idJugador != -1)
                    {
                        Menu.ReproduceSonido(Menu.Sonidos.A);
                        // The id is cast straight to PlayerIndex, so it must be 0 to 3.
                        playerIndex = (PlayerIndex)idJugador;
                        faseDelLogin++;
                    }
                    break;

                case EstadosDelLogin.ForzandoInicioDeSesion:

                    // muestras el menú de inicar sesión necesariamente para poder continuar

                    if (!Guide.IsVisible)
                    {
                        jugador = profileManager.GetProfile(playerIndex);
                        if (jugador != null)
                        {
                            // si has iniciado sesión pasas a la siguiente fase
                            faseDelLogin++;
                            // y recuerdas que el mando que iniciaba sesión se encargará de los menús
                            profileManager.EstablecePlayerIndexControladorMenu(playerIndex);

                            // A profile is initialised only once, the first time it signs in here.
                            if (!jugador.inicializado)
                            {
                                jugador.Inicializa();
                            }
                        }
                        else
                        {
                            // si no, te vuelve a pedir que inicies sesión
                            profileManager.MuestraIniciarSesion();
                        }
                    }

                    break;

                // Fin and any other value do nothing, so the screen change below happens only
                // once.
                default:
                    break;
                case EstadosDelLogin.SesionIniciada:

                    // cuando has iniciado sesión vas al menú de control para seleccionar el lugar donde quieres jugar
                    gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(gestorPantallas), this);
                    // Moves to Fin so the next frame does not create PantallaMenuPrincipal again.
                    faseDelLogin++;

                    break;
            }
        }

        public override void Draw()
        {
            Game1.drawHelper.DibujaFondoMulticolor(TransicionNormalizada);

            // Pulsate(0.5f) + 0.5f oscillates the logo between about 0 and 1 only if Pulsate
            // returns values in -1..1.
            Game1.drawHelper.DibujaLogo(TransicionNormalizada, Game1.drawHelper.Pulsate(0.5f) + 0.5f);

            pulsaStart.Draw(TransicionNormalizada, estadoPantalla);
        }

        private enum EstadosDelLogin
        {
            EsperandoParaPulsarStart,
            ForzandoInicioDeSesion,
            SesionIniciada,
            Fin
        }
    }
}
