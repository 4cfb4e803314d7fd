/*
 * Full-screen statistics view for one player profile. It pairs a basic panel on the left with a
 * detail panel on the right, drawn over the multicolour background. Update pushes the screen's
 * transition state and frame into both panels before updating them, so they animate in step with
 * the screen. Pressing A or B moves on to the screen given at construction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    public class PantallaEstadisticasUnJugador : Pantalla
    {
        public enum TipoEstadistica
        {
            /// <summary>
            /// Passed only to the basic panel, which receives it as its first argument.
            /// </summary>
            ultimoJuego, total,
        }
        Pantalla pantallaSiguiente;

        Estadisticas estadisticasJugador;
        Profile jugador;
        PanelEstadisticasBasico panelEstadisticasJugador;
        PanelEstadisticasDetalle panelEstadisticasDetalle;
        TipoEstadistica tipoEstadistica;

        SpriteBatch spriteBatch = Game1.spriteBatch;
        DrawHelper drawHelper = Game1.drawHelper;

        Random ran = new Random();

        SistemaDeParticulas sistemaDeParticulas = new SistemaDeParticulas();

        public PantallaEstadisticasUnJugador(Profile jugador, TipoEstadistica tipoEstadistica,GestorPantallas gestorPantallas, Estadisticas estadisticas, Pantalla pantallaSiguiente)
            : base(false, true, gestorPantallas)
        {
            this.pantallaSiguiente = pantallaSiguiente;
            estadisticasJugador = estadisticas;
            this.tipoEstadistica = tipoEstadistica;
            this.jugador = jugador;
            // Both panels are 360 by 528 at y 94; the basic one starts at x 172 and the detail one
            // at x 748.
            panelEstadisticasJugador = new PanelEstadisticasBasico(tipoEstadistica, jugador.GamerPicture,estadisticas, new Rectangle(172, 94, 360, 528), this.gestorPantallas);
            panelEstadisticasDetalle = new PanelEstadisticasDetalle(estadisticas, new Rectangle(748, 94, 360, 528), this.gestorPantallas);
        }

        public override void Update()
        {
            // Copied every frame before the panel updates so its transition follows this screen's.
            panelEstadisticasJugador.estadoPantalla = estadoPantalla;
            panelEstadisticasJugador.fotogramaTransicion = fotogramaTransicion;
            panelEstadisticasJugador.Update();

            panelEstadisticasDetalle.estadoPantalla = estadoPantalla;
            panelEstadisticasDetalle.fotogramaTransicion = fotogramaTransicion;
            panelEstadisticasDetalle.Update();
            sistemaDeParticulas.Update();
            base.Update();
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();
            EntradaHelper entrada = Game1.entrada;
            if (entrada.A(jugador.gamer.PlayerIndex) || entrada.B(jugador.gamer.PlayerIndex))
            {
                // Either button leads to the same next screen, with this screen passed as the one
                // being replaced.
                gestorPantallas.CambiaPantalla(pantallaSiguiente, this);
            }
        }

        public override void Draw()
        {
            // The background is drawn first so the panels appear over it.
            drawHelper.DibujaFondoMulticolor(TransicionNormalizada);
            panelEstadisticasJugador.Draw();
            panelEstadisticasDetalle.Draw();
        }
    }
}
