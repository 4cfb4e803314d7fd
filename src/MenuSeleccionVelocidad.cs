/*
 * A text menu of five speed entries whose selection maps to a multiplier through
 * MultiplicadorVelocidad. The entries are added in the same order as the Velocidad values, so the
 * selected index casts straight to the enum. The menu starts on Normal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Another_Puzzle_LIVE
{
    
    public class MenuSeleccionVelocidad : Menu
    {
        #region Properties

        public float MultiplicadorVelocidad
        {
            get
            {
                // Index 0 is MuyRapido and gives 2.0, index 2 is Normal and gives 0.5, and index 4
                // is MuyLento and gives 0.1. Any index outside 0..4 falls to default and throws.
                switch ((MenuSeleccionVelocidad.Velocidad)SeleccionMenu)
                {
                    case Velocidad.MuyRapido:
                        return 2.0f;

                    case Velocidad.Rapido:
                        return 1.0f;

                    case Velocidad.Normal:
                        return 0.5f;

                    case Velocidad.Lento:
                        return 0.25f;

                    case Velocidad.MuyLento:
                        return 0.1f;

                    default:
                        throw new Exception("Velocidad no programada");
                }
            }
        }
        #endregion


        #region Constructor

        public MenuSeleccionVelocidad(SpriteFont fuente, Vector2 coordenada, JustificacionTexto justificacion, TransicionBase transicion)
            : base(fuente, coordenada, justificacion, transicion)
        {
            AñadeEntrada(Game1.fuenteCartelicos, Strings.vel_muyRapido, Color.Bisque);
            AñadeEntrada(Game1.fuenteCartelicos, Strings.vel_rapido, Color.Bisque);
            AñadeEntrada(Game1.fuenteCartelicos, Strings.vel_normal, Color.Bisque);
            AñadeEntrada(Game1.fuenteCartelicos, Strings.vel_lento, Color.Bisque);
            AñadeEntrada(Game1.fuenteCartelicos, Strings.vel_muyLento, Color.Bisque);

            // Relies on the Normal entry being added third, at index 2.
            SeleccionMenu = (int)Velocidad.Normal;
        }
        #endregion

        #region Enumeradores

        public enum Velocidad
        {
            MuyRapido,
            Rapido,
            Normal,
            Lento,
            MuyLento
        }
        #endregion
    }
}
