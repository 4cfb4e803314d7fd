/*
 * Plays the animated versus intro before a match and then hands control to the screen passed in.
 * Update steps through the phases in FasesAnimacion: the two icons slide in from off-screen and
 * meet at the centre, then burst into particles with a sound and bounce apart. After a pause, they
 * spin and shrink toward two corner slots while the VS text fades out. Finally the next screen is
 * activated. Each phase reads the inherited fotogramaTransicion counter, and AumentaFotograma
 * resets it and advances to the next phase. A separate 60-frame fade darkens the background
 * throughout. Draw layers the background overlay first, then the base panels in the last two
 * phases, then the text, icons and particles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    internal class PantallaPresentacionVersus : Pantalla2Paneles
    {
        /// <summary>
        /// The order matters because FaseAnimacionSiguiente increments the enum to reach the next
        /// phase. The field starts at the first member, and Fin never calls AumentaFotograma, so
        /// Fin is where the sequence stops.
        /// </summary>
        private enum FasesAnimacion
        {
            EntradaParaChoque,
            ReboteDelChoque,
            Pausa,
            IrMarcador,
            Fin
        }

        private FasesAnimacion faseAnimacion;
        //clases
        private IconoPersonaje iconoIzquierda;
        private IconoPersonaje iconoDerecha;
        private TextoVersus textoVersus;
        private Pantalla pantallaSiguiente;
        private OpacidadFondoClase opacidadFondo;
        private SistemaDeParticulas sistemaParticulas;
        //configuración
        private int numParticulas = 300;

        public PantallaPresentacionVersus(GestorPantallas gestorPantallas,
            Texture2D texturaJugadorIzquierda, Texture2D texturaJugadorDerecha, Pantalla pantallaSiguiente)
            : base(gestorPantallas)
        {
            iconoIzquierda = new IconoPersonaje(texturaJugadorIzquierda);
            iconoDerecha = new IconoPersonaje(texturaJugadorDerecha);
            textoVersus = new TextoVersus();
            this.pantallaSiguiente = pantallaSiguiente;
            sistemaParticulas = new SistemaDeParticulas();
            opacidadFondo = new OpacidadFondoClase();
        }

        public override void Update()
        {
            // The particles and the background fade are updated every frame whatever the phase, so
            // the burst keeps moving after the bounce phase ends.
            sistemaParticulas.Update();
            opacidadFondo.Update();
            switch (faseAnimacion)
            {
                case FasesAnimacion.EntradaParaChoque:
                    EntradaParaChoque();
                    break;
                case FasesAnimacion.ReboteDelChoque:
                    ReboteDelChoque();
                    break;
                case FasesAnimacion.Pausa:
                    Pausa();
                    break;
                case FasesAnimacion.IrMarcador:
                    IrMarcador();
                    break;
                case FasesAnimacion.Fin:
                    Fin();
                    break;
            }
        }

        private void Fin()
        {
            // The next screen is set active and added, a 30-frame fade is created, and this screen
            // removes itself from the manager.
            pantallaSiguiente.estadoPantalla = EstadosPantalla.Activo;
            gestorPantallas.AñadePantalla(pantallaSiguiente);
            Game1.drawHelper.CreaFundido(gestorPantallas, 30);
            gestorPantallas.EliminaPantalla(this);
        }

        private void IrMarcador()
        {
            // The 60 frames give 61 updates, with the normalized value going from 0 to exactly 1,
            // because AumentaFotograma resets only after the counter passes the total.
            const int totalFotogramas = 60;
            DrawHelper dHelper = Game1.drawHelper;
            float fotogramaActualNormalizado = (float)fotogramaTransicion / totalFotogramas;
            // The start points (311,241) and (968,462) are where the bounce phase ends, so the
            // motion is continuous. The icons end at (516,126) and (764,558), scaling from a
            // 320x320 fit down to a 120x99 fit.
            iconoIzquierda.Update(
                Vector2.SmoothStep(new Vector2(311, 241), new Vector2(516, 126), fotogramaActualNormalizado),
                MathHelper.ToRadians(MathHelper.SmoothStep(0, 360, fotogramaActualNormalizado)),
                Vector2.SmoothStep(dHelper.ajustaEscalaDeTextura(iconoIzquierda.texturaIcono, 320, 320, false),
                dHelper.ajustaEscalaDeTextura(iconoIzquierda.texturaIcono, 120, 99, true), fotogramaActualNormalizado));
            iconoDerecha.Update(
                Vector2.SmoothStep(new Vector2(968, 462), new Vector2(764, 558), fotogramaActualNormalizado),
                MathHelper.ToRadians(MathHelper.SmoothStep(0, 360, fotogramaActualNormalizado)),
                Vector2.SmoothStep(dHelper.ajustaEscalaDeTextura(iconoDerecha.texturaIcono, 320, 320, false),
                dHelper.ajustaEscalaDeTextura(iconoDerecha.texturaIcono, 120, 99, true), fotogramaActualNormalizado));
            // The VS text fades out here, the reverse of the fade-in during the bounce.
            textoVersus.Update(1.0f - fotogramaActualNormalizado);
            AumentaFotograma(totalFotogramas);
        }

        private void Pausa()
        {
            // This phase only counts frames, holding icons and text where the bounce left them for
            // 31 updates.
            const int totalFotogramas = 30;
            AumentaFotograma(totalFotogramas);
        }

        private void ReboteDelChoque()
        {
            DrawHelper dHelper = Game1.drawHelper;
            const int totalFotogramas = 30;
            // The explosion and sound fire only on the phase's first frame, when the counter has
            // just been reset to 0.
            if (fotogramaTransicion == 0)
            {
                CreaExplosion(new Vector2(640, 360));
                Cue explosion = Game1.soundBank.GetCue("golpeConRever");
                // The cue's volume comes from the FX volume in the menu profile's statistics.
                explosion.SetVariable("volumenInstancia", Game1.profileManager.ProfileMenus.Estadisticas.volumenFX);
                explosion.Play();
            }

            float fotogramaActualNormalizado = (float)fotogramaTransicion / totalFotogramas;

            // The icons start 300 pixels apart at the contact points (488 and 788) and are pushed
            // outward along the aceleracionRapida curve.
            iconoIzquierda.Update(Vector2.Lerp(new Vector2(488, 360), new Vector2(311, 241),
                Game1.aceleracionRapida.Evaluate(fotogramaActualNormalizado)), 0.0f,
                dHelper.ajustaEscalaDeTextura(iconoIzquierda.texturaIcono, 320, 320, false));

            iconoDerecha.Update(Vector2.Lerp(new Vector2(788, 360), new Vector2(968, 462),
                Game1.aceleracionRapida.Evaluate(fotogramaActualNormalizado)), 0.0f,
                dHelper.ajustaEscalaDeTextura(iconoDerecha.texturaIcono, 320, 320, false));

            // The VS text fades in from 0 to 1 as the icons separate.
            textoVersus.Update(fotogramaActualNormalizado);

            AumentaFotograma(totalFotogramas);
        }

        private void EntradaParaChoque()
        {
            DrawHelper dHelper = Game1.drawHelper;
            const int totalFotogramas = 30;
            float fotogramaActualNormalizado = (float)fotogramaTransicion / totalFotogramas;
            // The icons enter from x = -300 and x = 1580, both outside the 1280-wide screen, and
            // move to the contact points at 488 and 788 on the slower curve.
            iconoIzquierda.Update(Vector2.Lerp(new Vector2(-300, 360), new Vector2(488, 360),
                Game1.aceleracionLenta.Evaluate(fotogramaActualNormalizado)), 0.0f,
                dHelper.ajustaEscalaDeTextura(iconoIzquierda.texturaIcono, 320, 320, false));

            iconoDerecha.Update(Vector2.Lerp(new Vector2(1580, 360), new Vector2(788, 360),
                Game1.aceleracionLenta.Evaluate(fotogramaActualNormalizado)), 0.0f,
                dHelper.ajustaEscalaDeTextura(iconoDerecha.texturaIcono, 320, 320, false));

            AumentaFotograma(totalFotogramas);
        }

        private void CreaExplosion(Vector2 centroExplosion)
        {
            Random numeroAleatorio = new Random();

            // There are 300 particles. velocidadNormalizada goes from 0 up to 299/300, and it
            // drives both the speed blend and the colour blend from white to wheat.
            for (int i = 0; i < numParticulas; i++)
            {
                float velocidadNormalizada = (float)i / numParticulas;

                Vector2 particulaCentro = centroExplosion;
                float particulaAngulo = numeroAleatorio.Next(0, 360);
                // Early particles take mostly a random speed up to 20, late ones mostly a random
                // speed up to 10, so the first particles tend to fly faster.
                float particulaVelocidad =
                    MathHelper.Lerp
                    (
                       (float)numeroAleatorio.NextDouble() * 20.0f,
                       (float)numeroAleatorio.NextDouble() * 10.0f,
                       velocidadNormalizada
                    );

                float particulaAceleracion = -0.2f;
                // Next(30, 60) excludes its upper bound, so lifetimes are 30 to 59.
                int particulaTiempoDeVida = numeroAleatorio.Next(30, 60);
                int particulaRotacion = numeroAleatorio.Next(0, 360);
                // Next(5) gives 0 to 4, so this value is 0 to 0.2.
                float particulaVelocidadRotacion = numeroAleatorio.Next(5) / 20f;
                // Next(10) gives 0 to 9, so the scale ranges from 0 to 3 in steps of 1/3.
                float particulaEscala = numeroAleatorio.Next(10) / 3.0f;
                Vector2 particulaGravedad = Vector2.Zero;


                sistemaParticulas.creaParticulas(
                particulaCentro,
                particulaAceleracion,
                particulaVelocidad,
                particulaAngulo,
                particulaTiempoDeVida,
                particulaRotacion,
                particulaVelocidadRotacion,
                particulaEscala,
                particulaGravedad,
                Game1.texturaEstrellita,
                Color.Lerp(Color.White, Color.Wheat, velocidadNormalizada),
                true,
                false);
            }
        }

        private void AumentaFotograma(int total)
        {
            // The counter is read by the phase before it is incremented here. With a total of 30,
            // the phase sees the values 0 to 30, then the counter resets to 0 and the next phase
            // begins.
            fotogramaTransicion++;
            if (fotogramaTransicion > total)
            {
                fotogramaTransicion = 0;
                FaseAnimacionSiguiente();
            }
        }

        private void FaseAnimacionSiguiente()
        {
            faseAnimacion++;
        }

        public override void Draw()
        {

            SpriteBatch spriteBatch = Game1.spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // The overlay covers the full 1280x720 screen, with alpha taken from the background
            // fade, rising from 0 to 1 over 60 updates.
            spriteBatch.Draw(Game1.fondoNegroTransparente,
                new Rectangle(
                    0,
                    0,
                    1280,
                    720),
                new Color(Color.White, opacidadFondo.OpacidadFondo));
            spriteBatch.End();
            switch (faseAnimacion)
            {
                // The base panels are drawn only while the icons head to their slots and after the
                // animation ends.
                case FasesAnimacion.IrMarcador:
                    base.Draw();
                    break;
                case FasesAnimacion.Fin:
                    // In Fin the counter is no longer advanced, so it is set to the inherited
                    // total before the base draw.
                    fotogramaTransicion = totalFotogramasTransicion;
                    base.Draw();
                    break;
                default:
                    break;
            }



            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // The text, icons and particles are drawn last, on top of the overlay and the panels.
            textoVersus.Draw(spriteBatch);
            iconoIzquierda.Draw(spriteBatch);
            iconoDerecha.Draw(spriteBatch);
            sistemaParticulas.Draw(spriteBatch);
            spriteBatch.End();
        }

        //clases
        private class IconoPersonaje
        {
            public Texture2D texturaIcono;
            private Vector2 centro;
            private Vector2 escala;
            private float rotacionZ;
            private Vector2 posicion;

            /// <summary>
            /// The origin is the texture's centre, so the position is the icon's centre and any
            /// scaling happens around it.
            /// </summary>
            internal IconoPersonaje(Texture2D textura)
            {
                DrawHelper dHelper = Game1.drawHelper;
                texturaIcono = textura;
                centro = dHelper.CentroDeTextura(texturaIcono);
                rotacionZ = 0;
            }

            public void Update(Vector2 posicion, float rotacionZ, Vector2 escala)
            {
                this.posicion = posicion;
                this.rotacionZ = rotacionZ;
                this.escala = escala;
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                // The rotation is not passed to SpriteBatch as a rotation angle. Instead, the
                // horizontal scale is multiplied by |cos(angle)|, which looks like a turn around
                // the vertical axis: at 90° the width is 0, and at 180° it is full again.
                Vector2 escalaRotada = RotacionZaEscala(rotacionZ);
                spriteBatch.Draw(texturaIcono,
                    posicion,
                    null,
                    Color.White,
                    0,
                    centro,
                    escalaRotada,
                    SpriteEffects.None,
                    0.0f);
            }

            private Vector2 RotacionZaEscala(float rotacionZ)
            {
                return new Vector2(Math.Abs(escala.X * (float)Math.Cos(rotacionZ)), escala.Y);
            }
        }

        private class TextoVersus
        {
            private float opacidad;
            private Vector2 centro;
            private string texto;
            private SpriteFont fuente;

            public TextoVersus()
            {
                fuente = Game1.fuenteGrande;
                texto = "VS";
                // Half the measured size is used as the origin, so the text is centred on
                // (640,360).
                centro = fuente.MeasureString(texto) / 2;
                opacidad = 0;
            }

            public void Update(float opacidad)
            {
                this.opacidad = opacidad;
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                int desplazamientoSombra = 3;
                // Eight copies in 45° steps, 3 pixels out and in black at a quarter of the
                // opacity, form an outline behind the white text drawn last.
                for (int angulo = 0; angulo < 360; angulo += 45)
                {
                    float anguloRadianes = MathHelper.ToRadians(angulo);
                    spriteBatch.DrawString(
                        fuente,
                        texto,
                        new Vector2(
                            640 + desplazamientoSombra * (float)Math.Cos(anguloRadianes),
                            360 + desplazamientoSombra * (float)Math.Sin(anguloRadianes)),
                        new Color(Color.Black, opacidad / 4),
                        0,
                        centro,
                        1.0f,
                        SpriteEffects.None,
                        0.0f);
                }
                spriteBatch.DrawString(
                    fuente,
                    texto,
                    new Vector2(640, 360),
                    new Color(Color.White, opacidad),
                    0,
                    centro,
                    1.0f,
                    SpriteEffects.None,
                    0.0f);
            }
        }

        private class OpacidadFondoClase
        {
            private float opacidadFondo;
            private int fotogramaActual;
            private const int totalFotogramas = 60;

            public float OpacidadFondo
            {
                get { return opacidadFondo; }
            }

            public void Update()
            {
                // The counter stops at 60, so the opacity rises linearly and then stays at 1. For
                // example, after 15 updates it is 15 / 60 = 0.25.
                if (fotogramaActual < totalFotogramas)
                {
                    fotogramaActual++;
                }
                opacidadFondo = MathHelper.Lerp(0, 1, (float)fotogramaActual / totalFotogramas);
            }
        }
    }
}
