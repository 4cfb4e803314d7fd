using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Another_Puzzle_LIVE 
{
    /// <summary>
    /// Vertical carousel of icons: the selected icon sits at the origin, two neighbours on each
    /// side, animating between slots when the selection moves.
    /// </summary>
    public class MenuIconos
    {
        private sealed class Icono
        {
            #region Miembros
            Texture2D textura;
            Vector2 centro;
            float escala;
            Color color;
            Vector2 posicion;
            #endregion

            #region Propiedades
            public Texture2D Textura
            {
                get { return textura; }
            }
            public Vector2 Centro
            {
                get { return centro; }
            }
            public float Escala
            {
                get { return escala; }
                set { escala = value; }
            }
            public Color Color
            {
                get { return color; }
                set { color = value; }
            }
            public Vector2 Posicion
            {
                get { return posicion; }
                set { posicion = value; }
            }
            #endregion

            #region Constructores
            /// <summary>
            /// Constructor de la clase Icono, no puede ser accedido por la clase menú
            /// </summary>
            public Icono(Texture2D textura, Vector2 centro, float escala, Color color)
            {
                this.textura = textura;
                this.centro = centro;
                this.escala = escala;
                this.color = color;
            }

            /// <summary>
            /// Constructor de copia, utilizado para desplazamientos y esas cosas...
            /// El método MenuIconos.AjustaPosicionYTamañoSegunDesfase modifica el icono
            /// que recibe, así se trabaja sobre un clon y no sobre el icono real.
            /// </summary>
            /// <param name="otroIcono"></param>
            public Icono(Icono otroIcono)
            {
                textura = otroIcono.textura;
                centro = otroIcono.centro;
                escala = otroIcono.escala;
                color = otroIcono.color;
                posicion = otroIcono.posicion;
            }
            #endregion
        }

        #region Miembros....

        List<Icono> listadoIconos;
        #region OTROS

        DrawHelper drawHelper = Game1.drawHelper;

        /// <summary>
        /// Multiplies both the icon sizes and the spacing between slots.
        /// </summary>
        float escalaGeneral;//Esto es la escala del primero icono que aparece(a través de ella se controlan las demás) y también la distancia por la que se moverán los iconos entre si
        int seleccion;//Indice del icono seleccionado(está colocado en posición 0)
        #region valores != 0, posición, distancia entre iconos y escala relativa con respecto a escala general
        Vector2 coordenadaOrigen;//coordenada en la que deben de estar la posición del icono seleccionado original
        int distanciaEntreIconos;
        float escalaEntreIconos;
        
        #endregion
        #region TRANSICION
        float transicion;//Normalizada
        float transicionAumento;//Velocidad de aumento de la transicion normalizada(positivo o negativo)
        #endregion
        #endregion
        #endregion

        #region PROPIEDADES

        /// <summary>
        /// Seleccion
        /// </summary>
        public int Seleccion
        {
            // Wraps the stored index; with an empty icon list the modulo divides by zero and
            // throws.
            get { return SeleccionEnvuelta(seleccion); }
        }
        #endregion

        #region Metodos
        protected float velocidadTransicion = 0.1f;
        /// <summary>
        /// Constructor MenuIconos
        /// </summary>
        /// <param name="escalaGeneral">Escala del primer icono del Star</param>
        public MenuIconos(float escalaGeneral)
        {
            listadoIconos = new List<Icono>();
            coordenadaOrigen = new Vector2(640,360);
            this.escalaGeneral = escalaGeneral;
            seleccion = 0;
            distanciaEntreIconos = 120;
            escalaEntreIconos = .5f;
            transicion=0;
            transicionAumento = 0f;
        }

        /// <summary>
        /// Método para añadir iconos al menú
        /// </summary>
        /// <param name="textura">Textura2D del icono</param>
        /// <param name="color">Color del icono</param>
        public void AñadirIcono(Texture2D textura, Color color, int ancho, int alto)
        {
            Vector2 centro = drawHelper.CentroDeTextura(textura);
            float escala = drawHelper.ajustaEscalaDeTextura(textura,ancho,alto,true).X;
            Icono icono = new Icono(textura, centro, escala, color);
            listadoIconos.Add(icono);
        }

        /// <summary>
        /// Presupongo que como las clases que heredan de esta clase serán interactivos(ya que el menú del Star es un menú no el personaje del Star)
        /// necesitarán un método Update,un HaPulsadoArriba y uno HaPulsadoAbajo
        /// </summary>
        public virtual void Update()
        {
            // The transition runs from 0 toward +1 or -1 by velocidadTransicion per Update (10
            // updates at 0.1) and then resets to 0 with no speed, which unlocks input again.
            transicion += transicionAumento;
            if (transicion <= -1)
            {
                transicionAumento = 0;
                transicion = 0;
            }
            else if (transicion >= 1)
            {
                transicionAumento = 0;
                transicion = 0;
            }
            seleccion = Seleccion;
        }
        /// <summary>
        /// Método para ejecutar para decirle al bicho éste que el jugador ha pulsado arriba
        /// </summary>
        public void HaPulsadoArriba()
        {
            // Input is ignored while an animation is in progress.
            if (transicionAumento == 0)
            {
                Menu.ReproduceSonido(Menu.Sonidos.Arriba);
                transicionAumento = -velocidadTransicion;
                // The selection changes at once; Draw animates the icons from their old slots to
                // the new ones.
                seleccion = SeleccionEnvuelta(seleccion - 1);
            }
        }
        /// <summary>
        /// Método para ejecutar para decirle al bicho éste que el jugador ha pulsado abajo
        /// </summary>
        public void HaPulsadoAbajo()
        {
            if (transicionAumento == 0)
            {
                Menu.ReproduceSonido(Menu.Sonidos.Abajo);
                transicionAumento = velocidadTransicion;
                seleccion = SeleccionEnvuelta(seleccion+1);
            }
        }
        /// <summary>
        /// Values below zero wrap as many turns as they need: with 1 icon, -2 gives 0.
        /// </summary>
        private int SeleccionEnvuelta(int numero)
        {
            if (numero < 0)
            {
                numero = (numero % listadoIconos.Count + listadoIconos.Count) % listadoIconos.Count;
            }
            else
            {
                numero = numero % listadoIconos.Count;
            }

            return numero;
        }
        /// <summary>
        /// Draw del menú
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 origenPanel, float visibilidadNormalizada)
        {
            coordenadaOrigen = origenPanel;
            
            // Five slots from -2 to 2 are drawn; the same icon can appear in several slots when
            // there are fewer than five.
            for (int i = -2; i <= 2; i++)
            {
                // Works on a copy, since AjustaPosicionYTamañoSegunDesfase changes the icon it
                // receives.
                Icono iconoAux = new Icono(listadoIconos[SeleccionEnvuelta(Seleccion + i)]);
                int desfasePosicionamiento = 0;
                // The icon starts at its previous slot i - desfase and moves into slot i, eased by
                // SmoothStep over |transicion|. Moving up (negative speed) enters from slot i-1.
                if (transicionAumento < 0)
                {
                    desfasePosicionamiento = 1;
                }
                else if(transicionAumento>0)
                {
                    // When |transicion| is 0 both ends of the interpolation are the same slot, so
                    // an idle carousel does not move.
                    desfasePosicionamiento = -1;
                }
                // Each call gets its own copy, so scaling for one slot does not carry into the
                // next.
                iconoAux.Posicion = new Vector2(coordenadaOrigen.X,
                    MathHelper.SmoothStep(
                        AjustaPosicionYTamañoSegunDesfase(new Icono(iconoAux),i - desfasePosicionamiento).Posicion.Y,
                        AjustaPosicionYTamañoSegunDesfase(new Icono(iconoAux),i).Posicion.Y,
                        Math.Abs(transicion)));

                iconoAux.Escala = 
                    MathHelper.SmoothStep(
                        AjustaPosicionYTamañoSegunDesfase(new Icono(iconoAux),i - desfasePosicionamiento).Escala,
                        AjustaPosicionYTamañoSegunDesfase(new Icono(iconoAux),i).Escala,
                        Math.Abs(transicion));
                
                

                iconoAux.Color = Color.Lerp(Color.TransparentWhite, iconoAux.Color, visibilidadNormalizada);
           
                spriteBatch.Draw(iconoAux.Textura, iconoAux.Posicion, null, iconoAux.Color, 0f, iconoAux.Centro, iconoAux.Escala, SpriteEffects.None, 0f);
            }
        }
        /// <summary>
        /// Método para aplicar desfases de escala y posición a un icono
        /// </summary>
        /// <param name="miIcono"></param>
        /// <param name="desfase"></param>
        /// <returns></returns>
        private Icono AjustaPosicionYTamañoSegunDesfase(Icono miIcono, int desfase)
        {
            // Slots ±1 are one distanciaEntreIconos * escalaGeneral from the centre, half size;
            // for example 120 pixels at scale 1. Slots ±2 are 3 * 120 * 0.5 = 180 pixels away at
            // scale 0, so icons shrink away at the edges.
            switch (desfase)
            {
                case -2:
                    miIcono.Escala = 0;
                    miIcono.Posicion = new Vector2(coordenadaOrigen.X, coordenadaOrigen.Y - (distanciaEntreIconos * 3 * escalaEntreIconos * escalaGeneral));//La escala no es necesaria
                    break;
                case -1:
                    miIcono.Escala = miIcono.Escala * escalaEntreIconos * escalaGeneral;
                    miIcono.Posicion = new Vector2(coordenadaOrigen.X, coordenadaOrigen.Y - (distanciaEntreIconos * escalaGeneral));
                    break;
                case 0:
                        miIcono.Posicion = coordenadaOrigen;
                        miIcono.Escala = miIcono.Escala * escalaGeneral;
                    break;
                case 1:
                    miIcono.Escala = miIcono.Escala * escalaEntreIconos * escalaGeneral;
                    miIcono.Posicion = new Vector2(coordenadaOrigen.X, coordenadaOrigen.Y + (distanciaEntreIconos * escalaGeneral));
                    break;
                case 2:
                    miIcono.Escala = 0;
                    miIcono.Posicion = new Vector2(coordenadaOrigen.X, coordenadaOrigen.Y + (distanciaEntreIconos * 3 * escalaEntreIconos * escalaGeneral));//La escala no es necesaria
                    break;
                // Slots past ±2 (slots ±3, reached only in the middle of an animation) are drawn
                // at scale 0, keeping their copied position.
                default:
                    miIcono.Escala = 0;
                    break;
            }
            return miIcono;
        }


        #endregion
    }
}
