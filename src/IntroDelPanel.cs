/*
 * Drives a panel's start countdown by frame number. Frame 0 starts the game music and counts a
 * started game. Frames 60, 120 and 180 voice three, two and one, each showing a large digit at
 * full opacity. Frame 240 says go and switches the panel to play, and Draw shows the current digit
 * fading.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Another_Puzzle_LIVE.Utils;

#endregion

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Clase encargada de dibujar y ejecutar la intro de juego de cada panel.
    /// Consiste en el conteo de los tres segundos.
    /// </summary>
    /// 
    public class IntroDelPanel
    {
        public IntroDelPanel(PanelDePiezas panel)
        {
            fotogramasDesdeElPrincipio = 0;
            drawHelper = new DrawHelper();

            this.panel = panel;
            alfa = 0;
        }

        public void Update()
        {
            switch (fotogramasDesdeElPrincipio)
            {
                case 0:
                    Game1.reproductorMusica.Play(ReproductorMusica.Musicas.musicaJuego);
                    panel.estadisticas.AumentaJuegosEmpezados();
                    break;

                case 60:
                    Game1.vozRobot.ReproduceFrase(VozRobot.FrasesRobot.tres);
                    // Index 2 is paired with the spoken three, index 1 with two and index 0 with
                    // one.
                    texturaDelNumero = Game1.texturasNumerosGrandes[2];
                    alfa = 255;
                    break;

                case 120:
                    Game1.vozRobot.ReproduceFrase(VozRobot.FrasesRobot.dos);
                    texturaDelNumero = Game1.texturasNumerosGrandes[1];
                    alfa = 255;
                    break;

                case 180:
                    Game1.vozRobot.ReproduceFrase(VozRobot.FrasesRobot.uno);
                    texturaDelNumero = Game1.texturasNumerosGrandes[0];
                    alfa = 255;
                    break;

                case 240:
                    Game1.vozRobot.ReproduceFrase(VozRobot.FrasesRobot.go);
                    panel.estadoDelPanel = PanelDePiezas.EstadosDelPanel.JuegoEnCurso;
                    break;
            }
            fotogramasDesdeElPrincipio++;
            // Each call fades the digit by 4. After a reset to 255 the same call leaves 251, and
            // 59 calls later it is down to 15, just before the next digit resets it.
            alfa = (byte)(alfa - 4);
        }

        public void Draw()
        {
            // No digit is set until frame 60, so nothing is drawn during the first 60 updates.
            if (texturaDelNumero == null) return;
            
            SpriteBatch spriteBatch = Game1.spriteBatch;
            Vector2 CentroDelSprite = drawHelper.CentroDeTextura(texturaDelNumero);

            Vector2 CentroGlobal = drawHelper.centroDelPanel(panel);
       
             // Using the texture center as origin centers the digit on the panel. The caller must
             // already have begun Game1.spriteBatch.
             spriteBatch.Draw(texturaDelNumero,
                    CentroGlobal,
                    null,
                    new Color(255, 255, 255, (int)alfa),
                    0f,//Angulo
                    CentroDelSprite,
                    1f,//Escala
                    SpriteEffects.None,
                    0.0f);//LayerDepth

        }

        #region Variables
        PanelDePiezas panel;
        Random ran = new Random();
        int fotogramasDesdeElPrincipio;

        DrawHelper drawHelper;
        Texture2D texturaDelNumero;
        byte alfa;
        #endregion
    }
}
