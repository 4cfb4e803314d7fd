// Stand-in for XNA's Microsoft.Xna.Framework.Storage: a signed-in gamer's local storage device,
// whose containers are folders under that gamer's folder (named by gamertag) in a data folder
// (the PUZZLE_DATA_DIR setting, or the user's application data).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        readonly string gamertag;

        internal StorageDevice(string gamertag) { this.gamertag = gamertag; }

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            string carpeta = Environment.GetEnvironmentVariable("PUZZLE_DATA_DIR");
            if (string.IsNullOrEmpty(carpeta))
                carpeta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Another_Puzzle_LIVE");
            return new StorageContainer(Directory.CreateDirectory(Path.Combine(carpeta, gamertag, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path) { Path = path; }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
