/*
 * Shows the end-of-match statistics of two players side by side, one basic stats panel each, over
 * a multicoloured background. On every frame, Update copies this screen's state and transition
 * frame into both panels before updating them, so the panels fade in and out together. While the
 * screen is active, A or B on either player's controller hands over to the next screen through the
 * screen manager. Any open network session also keeps being updated.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas;

// Estadisticas de uno o dos jugadores al terminar la partida

namespace Another_Puzzle_LIVE
{
    public class PantallaEstadisticasDosJugadores : Pantalla
    {

        Pantalla pantallaSiguiente;
        Estadisticas estadisticasJugador,estadisticasEnemigo;
        Another_Puzzle_LIVE.Utils.Profile profileJugador, profileEnemigo;
        Another_Puzzle_LIVE.Pantallas.PanelEstadisticasBasico panelEstadisticasJugador, panelEstadisticasEnemigo;
        SpriteBatch spriteBatch = Game1.spriteBatch;
        DrawHelper drawHelper = Game1.drawHelper;
        Random ran = new Random();
        SistemaDeParticulas sistemaDeParticulas = new SistemaDeParticulas();

        public PantallaEstadisticasDosJugadores(Another_Puzzle_LIVE.Utils.Profile profileJugador, Texture2D fotoJugador,
            Another_Puzzle_LIVE.Utils.Profile profileEnemigo, Texture2D fotoEnemigo,
            GestorPantallas gestorPantallas, Estadisticas estadisticasJugador,Estadisticas estadisticasEnemigo, Pantalla pantallaSiguiente)
            : base(false, true, gestorPantallas)
        {
           
            this.pantallaSiguiente = pantallaSiguiente;
            this.estadisticasJugador=estadisticasJugador;
            this.estadisticasEnemigo = estadisticasEnemigo;

            this.profileJugador=profileJugador;
            this.profileEnemigo = profileEnemigo;

            // Both panels are 360x528 and sit at X 172 and X 748.
            this.panelEstadisticasJugador = new Another_Puzzle_LIVE.Pantallas.PanelEstadisticasBasico(PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego, fotoJugador, estadisticasJugador, new Rectangle(172, 94, 360, 528), this.gestorPantallas);
            this.panelEstadisticasEnemigo = new Another_Puzzle_LIVE.Pantallas.PanelEstadisticasBasico(PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego, fotoEnemigo, estadisticasEnemigo, new Rectangle(748, 94, 360, 528), this.gestorPantallas);
        }

        public override void Update()
        {

            // The state and transition frame are copied first so the panels never run ahead of, or
            // behind, this screen's own transition.
            panelEstadisticasJugador.estadoPantalla = this.estadoPantalla;
            panelEstadisticasJugador.fotogramaTransicion = this.fotogramaTransicion;
            panelEstadisticasJugador.Update();

            panelEstadisticasEnemigo.estadoPantalla = this.estadoPantalla;
            panelEstadisticasEnemigo.fotogramaTransicion = this.fotogramaTransicion;
            panelEstadisticasEnemigo.Update();

            sistemaDeParticulas.Update();

            base.Update();
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();
                    
            EntradaHelper entrada = Game1.entrada;

            // A null profile skips that player's input. CambiaPantalla marks this screen as
            // leaving and adds the next one, and it throws if this screen is not in the manager's
            // list.
            if (profileJugador != null)
            {
                if (entrada.A(profileJugador.gamer.PlayerIndex) || entrada.B(profileJugador.gamer.PlayerIndex))
                {
                    // Both checks can fire in one frame; the second one only runs while this
                    // screen is still active, so the next screen is added once.
                    this.gestorPantallas.CambiaPantalla(this.pantallaSiguiente, this);
                }
            }

            if (profileEnemigo != null && estadoPantalla == EstadosPantalla.Activo)
            {
                if (entrada.A(profileEnemigo.gamer.PlayerIndex) || entrada.B(profileEnemigo.gamer.PlayerIndex))
                {
                    this.gestorPantallas.CambiaPantalla(this.pantallaSiguiente, this);
                }
            }

            // The session is updated here, when one exists, so networking keeps running while the
            // players read the results.
            if (Game1.networkHelper.session != null)
            {
                Game1.networkHelper.session.Update();
            }

        }

        public override void Draw()
        {
            // The background goes first and both panels are drawn over it, all driven by the same
            // transition progress.
            drawHelper.DibujaFondoMulticolor(this.TransicionNormalizada);
            panelEstadisticasJugador.Draw();
            panelEstadisticasEnemigo.Draw();
        }

   
    }
}
