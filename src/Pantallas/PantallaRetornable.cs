/*
 * Screen base that keeps a screen to go back to. RetornaALaPantallaAnterior sets that screen to
 * TransicionON and hands it to the screen manager in place of this one.
 */
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE.Pantallas
{
    public class PantallaRetornable:Pantalla
    {

        protected Pantalla pantallaRetorno;

        public PantallaRetornable(bool esPopUp, bool esPausable, GestorPantallas gestorPantallas,
            Pantalla pantallaRetorno)
            : base(esPopUp, esPausable, gestorPantallas)
        {
            this.pantallaRetorno = pantallaRetorno;
        }

        public void RetornaALaPantallaAnterior()
        {
            pantallaRetorno.estadoPantalla = EstadosPantalla.TransicionON;
            gestorPantallas.CambiaPantalla(pantallaRetorno, this);
        }

    }
}
