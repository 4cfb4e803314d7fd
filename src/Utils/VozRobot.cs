/*
 * Plays the robot announcer's voice lines through the game's XNA SoundBank. Each phrase maps to a
 * cue name and chain counts map to praise phrases, so MensajesCadena only needs the count and the
 * panel. Volume comes from the menu profile's FX volume, falling back to 100 when no profile or
 * statistics are loaded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Another_Puzzle_LIVE.Utils
{
    public class VozRobot
    {
        /// <summary>
        /// Read on every playback, so a volume change in the profile applies from the next phrase
        /// on.
        /// </summary>
        int Volumen { get { if (Game1.profileManager.ProfileMenus != null &&
                                Game1.profileManager.ProfileMenus.Estadisticas != null)
                            { return Game1.profileManager.ProfileMenus.Estadisticas.volumenFX; }
                             else
                             { return 100; } } }

        SoundBank SoundBank { get { return Game1.soundBank; } }

        public enum FrasesRobot
        {
            wellcome,
            tres,
            dos,
            uno,
            go,
            nice,
            sweet,
            excelente,
            increible,
            ohyeah,
            youWon,
            youLose,
            thankYouForPlaying
            
        }

        int numComentarioMin = 5;
        int numComentarioMax = 9;
        Random ran = new Random();
        /// <summary>
        /// The constructor adds every FrasesRobot value, so only a value cast from outside the enum
        /// can miss a lookup.
        /// </summary>
        Dictionary<FrasesRobot, string> dicRobot = new Dictionary<FrasesRobot, string>();
        /// <summary>
        /// Only even counts from 4 to 20 have an entry; 12 and above all share the same phrase.
        /// </summary>
        Dictionary<int, FrasesRobot> dicCadenas = new Dictionary<int, FrasesRobot>();


        public VozRobot()
        {
            dicRobot.Add(FrasesRobot.wellcome, "robot_wellcome");
            dicRobot.Add(FrasesRobot.tres, "robot_tres");
            dicRobot.Add(FrasesRobot.dos, "robot_dos");
            dicRobot.Add(FrasesRobot.uno, "robot_uno");
            dicRobot.Add(FrasesRobot.go, "robot_go");
            dicRobot.Add(FrasesRobot.nice, "robot_nice");
            dicRobot.Add(FrasesRobot.excelente, "robot_excelente");
            dicRobot.Add(FrasesRobot.increible, "robot_increible");
            dicRobot.Add(FrasesRobot.ohyeah, "robot_ohyeah");
            dicRobot.Add(FrasesRobot.sweet, "robot_sweet");
            dicRobot.Add(FrasesRobot.youWon, "robot_youWon");
            dicRobot.Add(FrasesRobot.youLose, "robot_youLose");
            dicRobot.Add(FrasesRobot.thankYouForPlaying, "robot_thankYouForPlaying");

            dicCadenas.Add(4, FrasesRobot.nice);
            dicCadenas.Add(6, FrasesRobot.sweet);
            dicCadenas.Add(8, FrasesRobot.excelente);
            dicCadenas.Add(10, FrasesRobot.increible);
            dicCadenas.Add(12, FrasesRobot.ohyeah);
            dicCadenas.Add(14, FrasesRobot.ohyeah);
            dicCadenas.Add(16, FrasesRobot.ohyeah);
            dicCadenas.Add(18, FrasesRobot.ohyeah);
            dicCadenas.Add(20, FrasesRobot.ohyeah);

        }

        /// <summary>
        /// Looks up the cue name, gets a new cue from the sound bank on each call, sets its
        /// volumenInstancia variable and plays it. A phrase with no entry throws ArgumentException
        /// carrying the phrase's name.
        /// </summary>
        public void ReproduceFrase(FrasesRobot frase)
        {
            string nombreFrase;
            dicRobot.TryGetValue(frase, out nombreFrase);
            if (nombreFrase == null)
            {
                throw new ArgumentException(frase.ToString());
            }
           
            Cue sonido = SoundBank.GetCue(nombreFrase);
            sonido.SetVariable("volumenInstancia", Volumen);
            sonido.Play();
        }

        /// <summary>
        /// Announces praise for a chain count, but only for panels that are neither AI nor remote
        /// network players. For example, 6 plays sweet, while 7 or 22 have no entry and play
        /// nothing.
        /// </summary>
        public void MensajesCadena(int cadenas, PanelDePiezas panel)
        {
            if (panel.tipoJugador == PanelDePiezas.TipoJugador.AI ||
                panel.tipoJugador == PanelDePiezas.TipoJugador.NetworkRemoto)
            {
                return;
            }

            FrasesRobot frase;
            if (dicCadenas.TryGetValue(cadenas, out frase))
            {
                ReproduceFrase(frase);
            }
        }
    }
}
