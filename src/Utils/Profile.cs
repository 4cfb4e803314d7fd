#region Using statements.

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using Another_Puzzle_LIVE.Pantallas;

#endregion

namespace Another_Puzzle_LIVE.Utils
{
    /// <summary>
    /// Perfil de usuario.
    /// </summary>
    public class Profile
    {
        // ¿Está prohibido el menú de pausa en esta máquina?
        public bool controlMenu;


        public SignedInGamer gamer;

        /// <summary>
        /// The container name and the file name together locate the saved statistics on the device.
        /// Changing either leaves earlier saves unfound.
        /// </summary>
        String nombreJuego = "GarvaTec Puzzle";
        String ficheroEstadisticas = "estadisticas.sav";

        GamerProfile gamerProfile;                // The gamer's profile.
        StorageDevice storageDevice;
        ProfileManager profileManager;
        Estadisticas estadisticas;

        /// <summary>
        /// ¿Se ha inicializado?
        /// </summary>
        internal bool inicializado;
        /// <summary>
        /// Perfil del gamer
        /// </summary>
        private GamerProfile GamerProfile
        {
            // Lazy retry: if the constructor failed to get the profile, this tries again and shows
            // any error. It returns null when the profile still cannot be read.
            get
            {
                if (gamerProfile == null)
                {
                    try
                    {
                        gamerProfile = this.gamer.GetProfile();
                    }
                    catch (Exception e)
                    {
                        Game1.MensajeEnPantalla(e.Message);
                    }
                }
                return gamerProfile;
            }
        }

        /// <summary>
        /// Fotograma del perfil. Si no tiene, sacamos el logotipo del juego.
        /// </summary>
        public Texture2D GamerPicture
        {
            get
            {
                // Reads the field directly, not the lazy property, so no retry happens here and
                // the game logo is used instead.
                if (gamerProfile != null)
                {
                    return gamerProfile.GamerPicture;
                }
                else
                {
                    return Game1.texturaLogoK;
                }
            }
        }

        /// <summary>
        /// Estadísticas.
        /// </summary>
        public Estadisticas Estadisticas
        {
            get
            {
                return estadisticas;
            }
            set
            {
                estadisticas = value;
            }
        }

        public Profile(SignedInGamer gamer, ProfileManager profileManager)
        {
            this.profileManager = profileManager;
            this.gamer = gamer;
            // Recuperamos su Gamerprofile
            try
            {
                // A failure here is ignored, and gamerProfile stays null until the property
                // retries.
                this.gamerProfile = this.gamer.GetProfile();
            }
            
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Inicializa la pantalla
        /// </summary>
        internal void Inicializa()
        {
            // Esperamos a que desaparezca la pantalla de selección de mando 
            // para pedir la selección de dispositivo para almacenar datos.
            Game1.gestorPantallas.AñadePantalla(new InicializadorProfiles(this, Game1.gestorPantallas));
        }

        internal void InicializaHelper()
        {
            // Called by InicializadorProfiles once the Guide is no longer visible; the Guide
            // selector cannot be opened while it is showing.
            SeleccionaDeviceBegin();
        }

        /// <summary>
        /// Selecciona el dispositivo de almacenamiento.
        /// </summary>
        public void SeleccionaDeviceBegin()
        {

            // Aparece el cuadro de selección de dispositivo
            Guide.BeginShowStorageDeviceSelector(
               this.gamer.PlayerIndex, SeleccionaDeviceEnd, null);



        }

        /// <summary>
        /// Selecciona el dispositivo de almacenamiento.
        /// </summary>
        private void SeleccionaDeviceEnd(IAsyncResult result)
        {
            // Null if the player cancels the dialog. DoLoadGame and DoSaveGame then skip storage,
            // and the profile keeps statistics in memory only.
            this.storageDevice =
                Guide.EndShowStorageDeviceSelector(result);
            // Esto para que no se "cuelgue" el juego
            profileManager.game1.ResetElapsedTime();
            DoLoadGame();
            // Configuro volumen de música de menú, lo bajo un poco.
            if (Game1.reproductorMusica != null)
            {
                Game1.reproductorMusica.ActualizaVolumen();
            }

            // Si no hay estadísticas o no tenemos dispositivo de almacenamiento, creamos un
            // jugador. 
            if (this.estadisticas == null)
            {
                this.estadisticas = new Estadisticas();
                DoSaveGame();
            }
            // Set even when nothing was saved, since it only marks that device selection has
            // finished.
            inicializado = true;
        }

        /// <summary>
        /// Carga los datos del juego para este gamer
        /// </summary>
        internal void DoLoadGame()
        {
            // ¿Disponemos de dispositivo de almacenamiento?
            if (this.storageDevice != null && this.storageDevice.IsConnected)
            {
               
                // Abrimos el contenedor.
                try
                {
                    using StorageContainer container =
                        storageDevice.OpenContainer(this.nombreJuego);

                    // Get the path of the save game.
                    String filename =
                        Path.Combine(container.Path, this.ficheroEstadisticas);

                    // ¿Existe el fichero de estadísticas?
                    if (!File.Exists(filename))
                    {
                        // Cerramos el contenedor.
                        container.Dispose();
                        // With no file, the statistics stay unset and the caller creates and saves
                        // new ones.
                        return;
                    }
                    
                    // Open the file.
                    Game1.MensajeEnPantalla(Strings.cargando + " "+ this.gamer.Gamertag);
                    // If reading or deserialising fails, the catch only shows a message; the
                    // stream and container are closed on that path too, as the block is left.
                    using FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                    XmlSerializer serializer = new XmlSerializer(typeof(Estadisticas));
                    // Leemos las estadísticas
                    this.estadisticas = (Estadisticas)serializer.Deserialize(stream);
                    
                    // Close the file.
                    stream.Close();

                    // Cerramos el contenedor.
                    container.Dispose();
                }
                catch (Exception e)
                {
                    Game1.MensajeEnPantalla(e.Message);
                }

                    
            }
            // Runs even with no device, because the file access may have taken long enough to
            // stall the frame timing.
            Game1.profileManager.game1.ResetElapsedTime();
        }
        internal void DoSaveGame()
        {
            //
            // Miramos si hay dispositivo de almacenamiento
            //

            if (this.storageDevice != null && this.storageDevice.IsConnected)
            {

                // Abrimos el contenedor.
                try
                {
                    using StorageContainer container =
                        storageDevice.OpenContainer(this.nombreJuego);

                    Game1.MensajeEnPantalla(Strings.guardando + " " + this.gamer.Gamertag);
                    // Get the path of the save game.
                    String filename =
                        Path.Combine(container.Path, this.ficheroEstadisticas);

                    // Open the file, creating it if necessary; it and the container are closed
                    // when the block is left, also when saving fails.
                    using FileStream stream = File.Open(filename, FileMode.Create);

                    // Convert the object to XML data and put it in the stream.
                    XmlSerializer serializer = new XmlSerializer(typeof(Estadisticas));
                    serializer.Serialize(stream, estadisticas);

                    // Close the file.
                    stream.Close();


                    // Cerramos el contenedor.
                    container.Dispose();
                }
                catch (Exception e)
                {
                    Game1.MensajeEnPantalla(e.Message);
                }

                    
            }
            Game1.profileManager.game1.ResetElapsedTime();
        }
    }

    /// <summary>
    /// Pantalla que inicializa Profile
    /// </summary>
    class InicializadorProfiles : Pantalla
    {
        Profile jugador;

        internal InicializadorProfiles(Profile jugador, GestorPantallas gestorPantallas)
            : base(false, false, gestorPantallas)
        {
            this.jugador = jugador;
        }

        /// <summary>
        /// Helper screen that waits until the Guide is hidden before opening the device selector,
        /// and then removes itself.
        /// </summary>
        public override void Update()
        {
            // Si se ha desconectado el gamer, eliminamos la Pantalla.
            if (jugador.gamer.IsDisposed)
            {
                gestorPantallas.EliminaPantalla(this);
                return;
            }
            // Una vez que no hay ninguna pantalla de la guía visible
            // mostramos el dispositivo de selección
            if (!Guide.IsVisible)
            {
                // If opening the selector fails, the screen stays and tries again on the next
                // Update while the Guide is hidden.
                try
                {
                    jugador.InicializaHelper();
                    gestorPantallas.EliminaPantalla(this);
                }
                catch
                {
                }
            }
        }
    }
}
