/*
 * Shifts the drawn position of board cells for one short-lived effect centred on an origin cell.
 * update is called once per frame. It counts frames, turns activo off when the count reaches
 * tiempoDeVida, widens the wave by a quarter cell and recomputes the 0-to-1 progress. aplicaEfecto
 * takes a cell's column and row plus its piece's drawing coordinates and returns them shifted
 * according to tipoDeEfecto; a type without a case returns them unchanged.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Juego
{
    class EfectoDeCasillas
    {

        public SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas tipoDeEfecto;
        public int columnaDeOrigen, filaDeOrigen;
        public float intensidad;
        public bool activo;
        
        int fotogramasDesdeElPrincipio, tiempoDeVida;
        float tiempoDeVidaNormalizado;
        double tamañoDeOnda;

        Random ran = new Random();

        public EfectoDeCasillas(int columna, int fila, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas tipoDeEfecto, float intensidad, int tiempoDeVida) {
            columnaDeOrigen = columna;
            filaDeOrigen = fila;
            this.tipoDeEfecto = tipoDeEfecto;
            this.intensidad = intensidad;
            this.tiempoDeVida = tiempoDeVida;
            tamañoDeOnda = 0;
            
            fotogramasDesdeElPrincipio = 0;
            activo = true;
        }

        public void update() {
            fotogramasDesdeElPrincipio++;

            #region activación del efecto
            // The test is for equality, so with tiempoDeVida 30 the thirtieth update switches the
            // effect off.
            if (fotogramasDesdeElPrincipio == tiempoDeVida) { activo = false; }
            #endregion

            #region aumentar el radio de la onda
            // The radius is measured in cells: after 8 updates the ring lies 2 cells from the
            // origin.
            tamañoDeOnda += 0.25;
            #endregion

            #region Modificar el tiempo normalizado
            // With tiempoDeVida 30, the fifteenth update gives 0.5.
            tiempoDeVidaNormalizado = (float)fotogramasDesdeElPrincipio / tiempoDeVida;
            #endregion
        }

        public Vector2 aplicaEfecto(int x, int y, Vector2 coordenadasPieza)
        {

            switch (tipoDeEfecto) {
                case SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.Tembleque:
                    // Only the origin column shakes; the row is ignored.
                    if (x == columnaDeOrigen) {
                        // Next excludes its upper bound, and the intensity is truncated. Intensity
                        // 3.7 gives offsets from -3 to 2; below 1, Next(0, 0) returns 0, so
                        // nothing shakes.
                        int temblequeX = ran.Next((int)-intensidad, (int)intensidad);
                        int temblequeY = ran.Next((int)-intensidad, (int)intensidad);
                        coordenadasPieza = new Vector2(coordenadasPieza.X + temblequeX, coordenadasPieza.Y + temblequeY);
                    }

                    break;
                case SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.InerciaDeCaida:
                    if (x == columnaDeOrigen) {
                        // Eases from intensidad pixels down to 0 over the lifetime. With
                        // intensidad 10 at progress 0.5, 10*0.5 + 1*0.125 = 5.125, which the cast
                        // turns into 5.
                        int resultado = (int)MathHelper.Hermite(intensidad, 1, 0, 0, tiempoDeVidaNormalizado);
                        coordenadasPieza = new Vector2(coordenadasPieza.X, coordenadasPieza.Y + resultado);
                    }

                    break;
                case SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.OndaExpansiva:
                {
                    // The offset is in grid units. At the origin itself Atan2(0,0) is 0, so that
                    // cell is pushed along +X while the ring is within one cell of it.
                    Vector2 vector = new Vector2(x - columnaDeOrigen, y - filaDeOrigen);
                    double angulo = Math.Atan2(vector.Y, vector.X);
                    double distancia = Math.Sqrt(Math.Pow(vector.X, 2) + Math.Pow(vector.Y, 2));
                    double grosor = 1;
                    double distanciaOnda = Math.Abs(distancia - tamañoDeOnda);
                    // Only cells within one cell of the ring move, pushed away from the origin.
                    // With the ring at 2 and a cell at 2.5, the push is cos(0.5), about 0.88 times
                    // intensidad. Because the cosine input stays below 1, the push never drops
                    // below about 0.54 times intensidad.
                    if (Math.Abs(distanciaOnda) < grosor)
                    {
                        double valorNormalizado = distanciaOnda / grosor;
                        var resultado = Math.Cos(valorNormalizado / grosor);
                        coordenadasPieza = new Vector2(coordenadasPieza.X + (float)Math.Cos(angulo) * intensidad * (float)resultado,
                            coordenadasPieza.Y + (float)Math.Sin(angulo) * intensidad * (float)resultado);

                    }

                    break;
                }
        
            }

            return coordenadasPieza;
            
        }

    }
}
