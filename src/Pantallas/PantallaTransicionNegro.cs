using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE;

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using Another_Puzzle_LIVE.Utils;

#endregion

namespace Another_Puzzle_LIVE.Pantallas
{
    /// <summary>
    /// Ésta pantalla se activa y lo primero que hace es cambiar la pantalla a otra dada. Esto etá pensado para pasar a otra pantalla nada más entrar. 
    /// </summary>
    public class PantallaTransicionNegro : Pantalla
    {
        #region Variables

        private Pantalla pantallaSiguiente;

        #endregion

        #region Inicialización

        /// <summary>
        /// Constructor, recibe la pantalla a la que se pasará.
        /// </summary>
        public PantallaTransicionNegro(Pantalla pantallaSiguiente, GestorPantallas gestorPantallas)
            : base(false, false, gestorPantallas)
        {
            this.pantallaSiguiente = pantallaSiguiente;
        }

        #endregion

        /// <summary>
        /// Cada vez que se ponga la pantalla activa, hamos que nos acompañen a dónde queramos ir.
        /// </summary>
        public override void PantallaActiva()
        {
            base.PantallaActiva();
            gestorPantallas.CambiaPantalla(pantallaSiguiente, this);
        }

    }
}
