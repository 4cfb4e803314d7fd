using Microsoft.Xna.Framework;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Cada ataque inserta una "carta" en el panel de ataques, el cual se encargará 
    /// de gestionar los ataques y defensas que hacemos entre nosotros.
    /// </summary>
    public class Ataque
    {
        /// <summary>
        /// Con este byte sabremos quién ha enviado el ataque y así no atacaremos a nosotros mismos
        /// </summary>
        public byte deQuien;
        /// <summary>
        /// Jugador que recibirá el ataque
        /// </summary>
        public PlayerIndex paraQuien;
        /// <summary>
        /// Número de bloques cuando hemos creado el ataque
        /// </summary>
        public int numBloques;
        /// <summary>
        /// Número de cadenas que tenía el panel cuando lanzamos el ataque. Sin uso.
        /// </summary>
        public int numCadenas;
        /// <summary>
        /// Número de bloques que contiene el ataque, vital para gestionar los ataques
        /// </summary>
        public int totalBloques;
        /// <summary>
        /// Tipo de ataque del ataque. se usa para mostrar algo diferente en la partida. que puedes crear un ataque de bataalla y transformar en un slot, pasa.
        /// </summary>
        public Game1.tiposDeAtaque tipoDeAtaque;
        /// <summary>
        /// Para los bordes del ataque se usa este param
        /// </summary>
        public int numBloquesIniciales;
        /// <summary>
        /// Constructor, se crea con los ajustes que nos dan los tipos de ataque
        /// </summary>
        /// <param name="deQuien"></param>
        /// <param name="totalBloques"></param>
        /// <param name="numBloques"></param>
        /// <param name="numCadenas"></param>
        public Ataque(byte deQuien, int totalBloques, int numBloques, int numCadenas, Game1.tiposDeAtaque tipoDeAtaque)
        {
            //Número único para saber quién ha hecho el ataque. Sin uso, antes era para las dadas negativas en versus
            this.deQuien = deQuien;
            // totalBloques is expected to change as the attack is handled; numBloquesIniciales
            // keeps the starting size for drawing the borders.
            this.totalBloques = totalBloques;
            numBloquesIniciales = totalBloques;

            this.numBloques = numBloques;
            this.numCadenas = numCadenas;
            this.tipoDeAtaque = tipoDeAtaque;
        }
    }
}
