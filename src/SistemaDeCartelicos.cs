#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Another_Puzzle_LIVE.Utils;
#endregion

namespace Another_Puzzle_LIVE
{
    class SistemaDeCartelicos
    {
        public SistemaDeCartelicos()
        {
            carteles = new List<Cartelico>();
            cartelesCopy = new List<Cartelico>();
        }

        /// <summary>
        /// Each label gets a back-reference to this system so it can remove itself from the list
        /// when it expires.
        /// </summary>
        public void creaCartel(Vector2 posicion, Vector2 velocidad, float aceleracion, int tiempoDeVida, float escalaInicial, float escalaFinal, Texture2D textura, string texto)
        {
            Cartelico nuevoCartelico = new Cartelico(this, posicion, velocidad, aceleracion, tiempoDeVida, escalaInicial, escalaFinal, textura, texto);

            carteles.Add(nuevoCartelico);
        }

        /// <summary>
        /// Elimina un cartelico determinado de la lista.
        /// </summary>
        /// <param name="cartel">El cartel que se eliminará.</param>
        internal void EliminaCartel(Cartelico cartel)
        {
            carteles.Remove(cartel);
        }

        /// <summary>
        /// update de los carteles que componen la lista del sistema. Para ello nos sumamos los cartelicos en la lita copy.
        /// </summary>
        public void Update()
        {
            // A la hora de hacer update de los cartelicos, no podemos enumerarlos directamente
            // porque uno de ellos puede estar a punto de morir y cuando lo compruebe llamara
            // al metodo EliminaCartel, el cual modifica la lista de carteles.
            // Lo he solucionado usando este metodo.

            // Cada loop crea su propia lista de carteles y la recorre para hacer update
            // y asi de cualquier modo que borre carteles de la lista original no afectara
            // a la lista que estamos recorriendo en este loop. 
            cartelesCopy.Clear();
            foreach (Cartelico i in carteles)
            {
                cartelesCopy.Add(i);
            }

            foreach (Cartelico i in cartelesCopy)
            {
                i.update();
            }
        }

        /// <summary>
        /// draw de los carteles que componen la lista del sistema.
        /// </summary>
        public void Draw()
        {
            // Draw enumerates the real list directly, so no label may be removed or added during
            // draw().
            foreach (Cartelico i in carteles)
            {
                i.draw();
            }
        }

        List<Cartelico> carteles;   //Estos son nuestros carteles
        List<Cartelico> cartelesCopy;   //Para iterar en el update
    }
}
