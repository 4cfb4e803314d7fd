using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Esta clase es un componente GameTime que se puede añadir a la GUI del Game1 para mostrar los FPS en pantalla
    /// </summary>
    public class FotogramasPorSegundo : DrawableGameComponent
    {
        /// <summary>
        /// Cuenta de fotogramas por ciclo
        /// </summary>
        int fotogramas;
        /// <summary>
        /// Número de FPS a mostrar en pantalla
        /// </summary>
        int fotogramasAMostrar;
        /// <summary>
        /// Tiempo que ha pasado de juego do tocaba hacer cálculos
        /// </summary>
        float tiempoPasado;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game">expone el Game</param>
        public FotogramasPorSegundo(Game game)
            : base(game) { }

        /// <summary>
        /// Inicializa el componente de GameTime
        /// </summary>
        public override void Initialize()
        {
            this.fotogramas = 0;
            this.fotogramasAMostrar = 0;
            this.tiempoPasado = 0;
            base.Initialize();
        }

        /// <summary>
        /// Actualiza el componente, calculando FPS
        /// </summary>
        /// <param name="gameTime">GameTime, tiempo que ha pasado del juego</param>
        public override void Update(GameTime gameTime)
        {
            // Milliseconds is only the milliseconds part of the elapsed time, so a frame of a
            // second or more adds less than its real length.
            tiempoPasado += gameTime.ElapsedGameTime.Milliseconds;

            this.fotogramas++;

            // Counts over half-second windows; 31 frames in one window shows as 62 FPS.
            if (tiempoPasado > 500)
            {
                // Subtracting 500 instead of resetting to zero keeps the leftover time, so windows
                // don't drift.
                tiempoPasado -= 500;
                fotogramasAMostrar = fotogramas * 2;
                fotogramas = 0;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Dibuja el componente
        /// </summary>
        /// <param name="gameTime">GameTime, tiempo que ha pasado del juego</param>
        public override void Draw(GameTime gameTime)
        {
            Game1.spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // The "000" format pads to three digits, so 60 shows as "FPS: 060".
            Game1.spriteBatch.DrawString(Game1.fuenteCartelicos, this.fotogramasAMostrar.ToString("FPS: 000"), new Vector2(640, 0), Color.White);
            Game1.spriteBatch.End();
            base.Draw(gameTime);
        }

    }
}
