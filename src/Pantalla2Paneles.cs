/*
 * Lays out two player panels, their score markers and energy bars, and slides them into place as
 * the screen transition runs. Each Origen property blends with SmoothStep on
 * TransicionNormalizada, going from an off-screen offset to the resting origin set in the
 * constructor. Draw places the frame textures at those positions, fades every sprite through the
 * alpha of colorTransicion, and spins a centred logo on top. Derived screens draw their game
 * content at the same properties, so it moves with the frames.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    public class Pantalla2Paneles : Pantalla
    {

        #region fotrmato y metodos

        public Vector2 OrigenPanel0 
        {
            // Panel 0 enters from the left: at transition 0 it sits at (100-640, 70) = (-540, 70),
            // and at 1 it sits at (100, 70). SmoothStep clamps its amount, so values outside 0..1
            // hold the end positions.
            get { return Vector2.SmoothStep(Vector2.Subtract(origenPanel[0], new Vector2(640,0)), origenPanel[0],
            TransicionNormalizada); }
        }
        public Vector2 OrigenPanel1
        {
            get { return Vector2.SmoothStep(Vector2.Add(origenPanel[1], new Vector2(640, 0)), origenPanel[1], 
                TransicionNormalizada); }
        }
        public Vector2 OrigenMarcadores0
        {
            // Marker 0 drops from above, from (436, 70-408) = (436, -338) to (436, 70); marker 1
            // rises from below, from (492, 910) to (492, 502).
            get { return Vector2.SmoothStep(Vector2.Subtract(origenMarcadores[0], new Vector2(0, 408)),
                origenMarcadores[0], TransicionNormalizada); }
        }
        public Vector2 OrigenMarcadores1
        {
            get { return Vector2.SmoothStep(Vector2.Add(origenMarcadores[1], new Vector2(0, 408)),
                origenMarcadores[1], TransicionNormalizada); }
        }
        public static Vector2 TamañoPanel
        {
            get { return new Vector2(288, 576); }
        }

        public Vector2 CentroPanel0
        {
            // Half of the 288x576 panel size is added to the moving origin, so at the end of the
            // transition the centre of panel 0 is (100+144, 70+288) = (244, 358).
            get { return Vector2.Add(OrigenPanel0, new Vector2(Pantalla2Paneles.TamañoPanel.X / 2, Pantalla2Paneles.TamañoPanel.Y / 2)); }
        }
        public Vector2 CentroPanel1
        {
            get { return Vector2.Add(OrigenPanel1, new Vector2(Pantalla2Paneles.TamañoPanel.X / 2, Pantalla2Paneles.TamañoPanel.Y / 2)); }
        }

        #endregion

        #region Definiciones y construct

        public Vector2[] origenPanel = new Vector2[2];
        public Vector2[] origenBarra = new Vector2[2];
        public Vector2[] origenMarcadores = new Vector2[2];
        /// <summary>
        /// This offset is subtracted from each content origin when drawing the panel, marker and
        /// bar textures, so the textures start 48 px up and left of where content is drawn.
        /// </summary>
        private Vector2 margenMarco = new Vector2(48,48);
        private Color colorTransicion = Color.White;

        public Pantalla2Paneles(GestorPantallas gestorPantallas)
            :base(false, true, gestorPantallas)
        {

            origenPanel[0] = new Vector2(100, 70);
            origenBarra[0] = new Vector2(404, 70);
            origenMarcadores[0] = new Vector2(436, 70);

            origenPanel[1] = new Vector2(892, 70);
            origenBarra[1] = new Vector2(860, 70);
            origenMarcadores[1] = new Vector2(492, 502);

        }
        #endregion

        public override void Draw()
        {
            SpriteBatch spritebatch = Game1.spriteBatch;
            DrawHelper drawHelper = Game1.drawHelper;
            // Only the alpha changes and the colour stays white, so sprites go from invisible at
            // transition 0 to opaque (255) at 1.
            colorTransicion.A = (byte)(255 * TransicionNormalizada);

            // Deferred sorting draws in call order, so later calls appear on top: background, left
            // panel, bars and markers, right panel, then the logo.
            spritebatch.Begin(SpriteBlendMode.AlphaBlend,
            SpriteSortMode.Deferred, SaveStateMode.None);
            spritebatch.Draw(Game1.fondoDegradado, Vector2.Zero, colorTransicion);

            spritebatch.Draw(Game1.panelSuelto, Vector2.Subtract(OrigenPanel0, margenMarco), colorTransicion);
            // Bar 0 comes down from above and to the left, from (404-320, 70-768) = (84, -698) to
            // (404-48, 70-48) = (356, 22).
            spritebatch.Draw(Game1.barraEnergiaSuelta, Vector2.SmoothStep(Vector2.Subtract(
                origenBarra[0], new Vector2(320, 768)), Vector2.Subtract(
                origenBarra[0], margenMarco), TransicionNormalizada), colorTransicion);

            spritebatch.Draw(Game1.marcadorSuelto, Vector2.Subtract(
                OrigenMarcadores0, margenMarco), colorTransicion);
            spritebatch.Draw(Game1.marcadorSuelto, Vector2.Subtract(
                OrigenMarcadores1, margenMarco), colorTransicion);

            // Energy bar 1 rises from below; the 48 px x offset matches margenMarco, so it only moves
            // vertically.
            spritebatch.Draw(Game1.barraEnergiaSuelta, Vector2.SmoothStep(Vector2.Subtract(
                origenBarra[1], new Vector2(48, -768)), Vector2.Subtract(
                origenBarra[1], margenMarco), TransicionNormalizada), colorTransicion);

            spritebatch.Draw(Game1.panelSuelto, Vector2.Subtract(OrigenPanel1, margenMarco), colorTransicion);

            // logoPresentacion
            spritebatch.Draw(Game1.texturaLogoPresentacion, new Vector2(640, 360),
                null, new Color(Color.White, TransicionNormalizada),
                MathHelper.SmoothStep((float)Math.PI * 2, 0, TransicionNormalizada),
                new Vector2(Game1.texturaLogoPresentacion.Width / 2,
                Game1.texturaLogoPresentacion.Height / 2),
                TransicionNormalizada * 0.6f, SpriteEffects.None, 0);

            spritebatch.End();
            base.Draw();
        }

    }
}
