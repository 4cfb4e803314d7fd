using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;


namespace Another_Puzzle_LIVE.Utils
{
    /// <summary>
    /// Esta clase es la responsable de reproducir la música.
    /// Detecta cuando la música actual es la misma, y si no, la para y pone la nueva.
    /// También actualiza el volumen de la música.
    /// </summary>
    public class ReproductorMusica
    {
        private Musicas musicaActual;
        private Cue cueActual;
        /// <summary>
        /// Falls back to 100 whenever no menu profile or no statistics are loaded, so music always
        /// has a volume even before a profile exists.
        /// </summary>
        private int volumenMusica
        {
            get
            {
                if (Game1.profileManager.ProfileMenus != null)
                {
                    if (Game1.profileManager.ProfileMenus.Estadisticas != null)
                    {
                        return Game1.profileManager.ProfileMenus.Estadisticas.volumenMusica;
                    }
                }

                return 100;
            }
        }
        private SoundBank soundBank = Game1.soundBank;
        Dictionary<Musicas, String> dicMusicas = new Dictionary<Musicas, String>();

        /// <summary>
        /// Crea un nuevo reproductor de música.
        /// </summary>
        public ReproductorMusica()
        {
            dicMusicas.Add(Musicas.musicaJuego, "musicaJuego");
            dicMusicas.Add(Musicas.musicaMenu, "musicaMenus");
            dicMusicas.Add(Musicas.musicaCreditos, "musicaCreditos");
        }


        /// <summary>
        /// Reproduce la canción deseada. Si ya estabamos con ella, música continua. Dónde hayamos pausado se mantiene.
        /// </summary>
        /// <param name="musica"></param>
        public void Play(Musicas musica)
        {
            // Restarts only when nothing is playing, the cue has finished, or a different track is
            // asked for; the same track keeps playing from where it is.
            if (cueActual == null ||
                (cueActual != null && cueActual.IsStopped) ||
                musicaActual != musica)
            {
                CambiaMusica(musica);
            }
        }

        /// <summary>
        /// Inicia la musica nueva y cambia la variable musicaActual
        /// </summary>
        private void CambiaMusica(Musicas musica)
        {
            // Stop the old cue first so two tracks never overlap; AsAuthored lets the sound bank's
            // own fade or tail play out.
            if (cueActual != null)
            {
                cueActual.Stop(AudioStopOptions.AsAuthored);
            }

            string nombreCancion = null;
            dicMusicas.TryGetValue(musica, out nombreCancion);

            // A track with no entry in dicMusicas leaves the old cue stopped and musicaActual
            // unchanged, so the next Play call tries again.
            if (nombreCancion == null)
            {
                return;
            }

            Cue nuevaCancion = soundBank.GetCue(nombreCancion);
            // Volume is set before Play so the new cue starts at the profile volume rather than at
            // its default.
            nuevaCancion.SetVariable("volumenInstancia", volumenMusica);
            nuevaCancion.Play();

            cueActual = nuevaCancion;
            musicaActual = musica;
        }

        /// <summary>
        /// Para la música actual.
        /// </summary>
        public void Stop()
        {
            if (cueActual != null)
            {
                cueActual.Stop(AudioStopOptions.AsAuthored);
            }
        }

        /// <summary>
        /// Actualiza el volumen de la música actual.
        /// </summary>
        public void ActualizaVolumen()
        {
            // Only the current cue is updated; a cue started later reads the volume itself in
            // CambiaMusica.
            if (cueActual != null)
            {
                cueActual.SetVariable("volumenInstancia", volumenMusica);
            }
        }


        public enum Musicas { musicaJuego, musicaMenu, musicaCreditos }
    }
}
