using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Another_Puzzle_LIVE.Pantallas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Another_Puzzle_LIVE.Tests
{
    /// <summary>
    /// Runs the real Game1 on a thread of its own, one for the whole test run, and lets a test
    /// act on it between its frames.
    /// </summary>
    public sealed class Juego : IDisposable
    {
        readonly Thread hilo;
        readonly ConcurrentQueue<Action> pendientes = new ConcurrentQueue<Action>();
        readonly ManualResetEventSlim arrancado = new ManualResetEventSlim();
        Exception fallo;
        Action captura;

        public Game1 Game { get; private set; }

        /// <summary>The screens in the list on the first frame drawn.</summary>
        public Type[] PrimerasPantallas { get; private set; }

        /// <summary>The brightest back-buffer centre seen while the splash was drawn.</summary>
        public int BrilloSplash { get; private set; }

        public Juego()
        {
            Environment.SetEnvironmentVariable("PUZZLE_DATA_DIR", Directory.CreateTempSubdirectory("puzzle").FullName);
            hilo = new Thread(() =>
            {
                try
                {
                    using (Game1 game = new Game1())
                    {
                        Game = game;
                        game.Components.Add(new Sonda(game, this));
                        game.Run();
                    }
                }
                catch (Exception e)
                {
                    fallo = e;
                    arrancado.Set();
                }
            });
            hilo.Start();
            Assert.True(arrancado.Wait(TimeSpan.FromSeconds(60)), "the game did not start");
            Assert.Null(fallo);
        }

        /// <summary>Runs the function on the game thread, between two frames.</summary>
        public T EnJuego<T>(Func<T> funcion)
        {
            T resultado = default(T);
            Exception error = null;
            using (ManualResetEventSlim hecho = new ManualResetEventSlim())
            {
                pendientes.Enqueue(() =>
                {
                    try { resultado = funcion(); }
                    catch (Exception e) { error = e; }
                    hecho.Set();
                });
                if (!hecho.Wait(TimeSpan.FromSeconds(30)))
                    throw new TimeoutException("the game stopped running frames" + (fallo != null ? ": " + fallo : ""));
            }
            if (error != null) throw new Exception("on the game thread", error);
            return resultado;
        }

        public void Fotogramas(int cuantos)
        {
            for (int i = 0; i < cuantos; i++) EnJuego(() => 0);
        }

        /// <summary>The back buffer in that rectangle, read after the next frame's drawing.</summary>
        public Color[] Captura(Rectangle zona)
        {
            Color[] pixeles = new Color[zona.Width * zona.Height];
            using (ManualResetEventSlim leida = new ManualResetEventSlim())
            {
                captura = () => { Game.GraphicsDevice.GetBackBufferData(zona, pixeles, 0, pixeles.Length); leida.Set(); };
                Assert.True(leida.Wait(TimeSpan.FromSeconds(30)), "no frame was drawn");
            }
            return pixeles;
        }

        /// <summary>Waits, frame by frame, until the condition holds on the game thread.</summary>
        public void Espera(Func<bool> condicion, string que, int segundos = 30)
        {
            DateTime limite = DateTime.UtcNow.AddSeconds(segundos);
            while (!EnJuego(condicion))
            {
                if (DateTime.UtcNow > limite) throw new TimeoutException("waited for " + que + "; screens: " + EnJuego(() =>
                    string.Join(", ", Game1.gestorPantallas.ListaPantallas.Select(p => p.GetType().Name + " " + p.estadoPantalla))));
            }
        }

        /// <summary>Waits until a screen of that type has finished its transition in.</summary>
        public T Activa<T>(int segundos = 30) where T : Pantalla
        {
            T pantalla = null;
            Espera(() => (pantalla = Game1.gestorPantallas.ListaPantallas.OfType<T>().FirstOrDefault(
                p => p.estadoPantalla == Pantalla.EstadosPantalla.Activo)) != null, typeof(T).Name, segundos);
            return pantalla;
        }

        /// <summary>Signs pad One in from the login screen, or puts the main menu back.</summary>
        public void AlMenuPrincipal()
        {
            Espera(() => Game1.profileManager != null, "the loading");
            if (EnJuego(() => Game1.profileManager.GetProfile(PlayerIndex.One) == null))
            {
                Activa<PantallaLogin>();
                Pulsa(PlayerIndex.One, Buttons.Start);
            }
            else if (!EnJuego(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaMenuPrincipal)))
            {
                EnJuego(() => { Game1.gestorPantallas.AñadeEnExclusiva(new PantallaMenuPrincipal(Game1.gestorPantallas)); return 0; });
            }
            Activa<PantallaMenuPrincipal>();
        }

        /// <summary>Messages on screen are pop-ups, and much of the game takes no input under one.</summary>
        public void SinMensajes()
        {
            Espera(() => !Game1.gestorPantallas.HayUnPopUp(), "the messages to go");
        }

        /// <summary>Goes down the menu of the screen that is active and presses A.</summary>
        public void Elige(int bajando, PlayerIndex mando = PlayerIndex.One)
        {
            SinMensajes();
            for (int i = 0; i < bajando; i++) Pulsa(mando, Buttons.DPadDown);
            Pulsa(mando, Buttons.A);
        }

        /// <summary>Presses a button of a virtual pad and lets it go.</summary>
        public void Pulsa(PlayerIndex mando, Buttons boton)
        {
            PulsaALaVez(boton, mando);
        }

        /// <summary>Presses a button of several virtual pads in the same frame and lets it go.</summary>
        public void PulsaALaVez(Buttons boton, params PlayerIndex[] mandos)
        {
            // The pad is read once a tick: each change is waited for until a frame has read it.
            EnJuego(() => { foreach (PlayerIndex mando in mandos) MandosVirtuales.Pulsa(mando, boton, true); return 0; });
            Espera(() => mandos.All(mando => GamePad.GetState(mando).IsButtonDown(boton)), boton + " down");
            EnJuego(() => { foreach (PlayerIndex mando in mandos) MandosVirtuales.Pulsa(mando, boton, false); return 0; });
            Espera(() => mandos.All(mando => GamePad.GetState(mando).IsButtonUp(boton)), boton + " up");
        }

        /// <summary>A private field of one of the game's objects.</summary>
        public static T Campo<T>(object objeto, string nombre)
        {
            return (T)BuscaCampo(objeto, nombre).GetValue(objeto);
        }

        /// <summary>Sets a private field of one of the game's objects.</summary>
        public static void PonCampo(object objeto, string nombre, object valor)
        {
            BuscaCampo(objeto, nombre).SetValue(objeto, valor);
        }

        static FieldInfo BuscaCampo(object objeto, string nombre)
        {
            FieldInfo campo = null;
            for (Type tipo = objeto.GetType(); campo == null; tipo = tipo.BaseType)
                campo = tipo.GetField(nombre, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return campo;
        }

        /// <summary>Whether the game's run loop ends by itself within a few seconds.</summary>
        public bool Termina()
        {
            return hilo.Join(TimeSpan.FromSeconds(20));
        }

        public void Dispose()
        {
            if (Game != null && hilo.IsAlive)
            {
                pendientes.Enqueue(() => Game.Exit());
                hilo.Join(TimeSpan.FromSeconds(30));
            }
        }

        sealed class Sonda : DrawableGameComponent
        {
            readonly Juego juego;

            public Sonda(Game game, Juego juego) : base(game)
            {
                this.juego = juego;
                DrawOrder = int.MaxValue;
            }

            public override void Update(GameTime gameTime)
            {
                Action accion;
                while (juego.pendientes.TryDequeue(out accion)) accion();
            }

            public override void Draw(GameTime gameTime)
            {
                if (juego.PrimerasPantallas == null)
                    juego.PrimerasPantallas = Game1.gestorPantallas.ListaPantallas.ConvertAll(p => p.GetType()).ToArray();
                if (Game1.gestorPantallas.ListaPantallas.Count == 1 && Game1.gestorPantallas.ListaPantallas[0] is PantallaCalralia)
                {
                    Color[] centro = new Color[1];
                    GraphicsDevice.GetBackBufferData(new Rectangle(640, 360, 1, 1), centro, 0, 1);
                    juego.BrilloSplash = Math.Max(juego.BrilloSplash, centro[0].R + centro[0].G + centro[0].B);
                }
                Action accion = Interlocked.Exchange(ref juego.captura, null);
                if (accion != null) accion();
                juego.arrancado.Set();
            }
        }
    }

    [CollectionDefinition("Juego")]
    public class ColeccionJuego : ICollectionFixture<Juego>
    {
    }

    /// <summary>
    /// Runs the tests of a class by name, those marked Orden=Primero (start-up) first and those
    /// marked Orden=Ultimo (quitting) last.
    /// </summary>
    public class OrdenTests : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            return testCases.OrderBy(t => !t.Traits.ContainsKey("Orden") ? 1 : t.Traits["Orden"].Contains("Primero") ? 0 : 2)
                .ThenBy(t => t.TestMethod.Method.Name);
        }
    }
}
