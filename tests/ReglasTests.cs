/*
 * Checks the puzzle rules directly on PanelDePiezas objects instead of going through the menus.
 * PanelVacio builds an empty 6x12 panel, and Invoca reaches the panel's private methods by
 * reflection. Matching is tested for each game type by laying green pieces and running
 * CompruebaTipoDeJuego. Other tests cover chain scoring and attack size, the pieces each attack
 * type drops on the rival, game-over timing, new-row generation with a single colour, panel
 * raising per frame, an AI search that ran out of time, and the arcade ladder of rivals. Panel
 * state is set and read inside juego.EnJuego, except for the row-generation call, the AI state
 * wait and the arcade ladder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using Ordenes = Another_Puzzle_LIVE.Juego.Sistemas.SistemaDeControl.Ordenes;

namespace Another_Puzzle_LIVE.Tests
{
    /// <summary>
    /// The rules the games rest on, on panels built as the arcade builds them; they run on the
    /// game thread, which holds the content they draw with.
    /// </summary>
    public partial class JuegoTests
    {
        /// <summary>
        /// Waits until profileManager exists, labelled as the loading, before using Game1 content.
        /// It then builds a 6-column, 12-row panel with a one-block cursor and the given game and
        /// attack types, and empties every cell so each test lays only the pieces it needs.
        /// </summary>
        PanelDePiezas PanelVacio(Game1.tiposDeJuego tipoJuego, Game1.tiposDeAtaque tipoAtaque = Game1.tiposDeAtaque.Rocas)
        {
            juego.Espera(() => Game1.profileManager != null, "the loading");
            return juego.EnJuego(() =>
            {
                Marcadores marcador = new Marcadores(Marcadores.Justificacion.Izquierda, Game1.texturaPersonajeEnMarcadores[0], tipoJuego, tipoAtaque, 0);
                PanelDePiezas panel = new PanelDePiezas(6, 12, Cursor.tiposDeCursor.UnBloque, tipoAtaque, tipoJuego, null, 5, 1, 1, marcador, new Estadisticas());
                foreach (Pieza pieza in panel.casillas) pieza.Vacia();
                return panel;
            });
        }

        static object Invoca(PanelDePiezas panel, string metodo, params object[] argumentos)
        {
            // Calls a private instance method of PanelDePiezas by name with the given arguments
            // and returns its result, which is null for void methods.
            return typeof(PanelDePiezas).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, argumentos);
        }

        /// <summary>Lays green pieces on the cells given as "x,y" and looks for matches.</summary>
        int Desaparecen(PanelDePiezas panel, string celdas)
        {
            return juego.EnJuego(() =>
            {
                // celdas is a space-separated list of x,y pairs, with x the column from 0 to 5 and
                // y the row from 0 to 11, where 11 is the bottom row; "0,11 1,11" marks the two
                // leftmost bottom cells.
                foreach (string celda in celdas.Split(' '))
                {
                    int[] xy = celda.Split(',').Select(int.Parse).ToArray();
                    panel.casillas[xy[0], xy[1]].tipoPieza = Pieza.tiposDePieza.Verde;
                }
                // CompruebaTipoDeJuego receives the cells and the panel's own backupSeleccion
                // array; its effect is measured as the number of pieces it switched to
                // Desapareciendo.
                Invoca(panel, "CompruebaTipoDeJuego", panel.casillas, Juego.Campo<bool[]>(panel, "backupSeleccion"));
                return panel.casillas.Cast<Pieza>().Count(p => p.estadoPieza == Pieza.estadosDePieza.Desapareciendo);
            });
        }

        /// <summary>
        /// Each row gives a game type, the green cells and how many must vanish. Three in a row is
        /// enough for TresEnLinea, but an L of three is not, while the same L does vanish under
        /// TresConectadas. Four connected cells are too few for CincoConectadas, and DosPorDos
        /// needs a 2x2 square rather than a line of four.
        /// </summary>
        [Theory]
        [InlineData(Game1.tiposDeJuego.DosConnectadas, "0,11 1,11", 2)]
        [InlineData(Game1.tiposDeJuego.TresEnLinea, "0,11 1,11 2,11", 3)]
        [InlineData(Game1.tiposDeJuego.TresEnLinea, "0,11 1,11 0,10", 0)]
        [InlineData(Game1.tiposDeJuego.CuatroEnLinea, "5,11 5,10 5,9 5,8", 4)]
        [InlineData(Game1.tiposDeJuego.TresConectadas, "0,11 1,11 0,10", 3)]
        [InlineData(Game1.tiposDeJuego.CincoConectadas, "0,11 1,11 0,10 2,11", 0)]
        [InlineData(Game1.tiposDeJuego.DosPorDos, "0,11 1,11 0,10 1,10", 4)]
        [InlineData(Game1.tiposDeJuego.DosPorDos, "0,11 1,11 2,11 3,11", 0)]
        public void CadaTipoDeJuegoHaceDesaparecerSuFigura(Game1.tiposDeJuego tipoJuego, string celdas, int esperadas)
        {
            Assert.Equal(esperadas, Desaparecen(PanelVacio(tipoJuego), celdas));
        }

        [Fact]
        public void UnComboEnCadenaPuntuaPorElCuboDeLaCadenaYSeConvierteEnAtaque()
        {
            PanelDePiezas panel = PanelVacio(Game1.tiposDeJuego.TresEnLinea);
            juego.EnJuego(() =>
            {
                // The panel starts with a chain count of 2 and the four bottom-left cells marked
                // as chain candidates, so the match below counts as the next link of the chain.
                panel.temporalCadenas = 2;
                for (int x = 0; x < 4; x++) panel.casillas[x, 11].candidataACadena = true;
                return 0;
            });
            Assert.Equal(4, Desaparecen(panel, "0,11 1,11 2,11 3,11"));
            juego.EnJuego(() =>
            {
                // After the match the chain has reached 3 and one combo is counted. Points are 4
                // pieces x 3 cubed (27) = 108.
                Assert.Equal(3, panel.temporalCadenas);
                Assert.Equal(1, panel.temporalCombos);
                Assert.Equal(4 * 27, panel.estadisticas.puntos);
                panel.ActualizaBloquesQueMandoAMiEnemigo();
                // (3 chains - 1) x multiplier 1 + 1 combo block.
                Assert.Equal(3, panel.ataqueEnPreparacion.totalBloques);
                return 0;
            });
        }

        [Theory]
        [InlineData(Game1.tiposDeAtaque.Rocas, 4)]
        [InlineData(Game1.tiposDeAtaque.RocasCongeladas, 4)]
        [InlineData(Game1.tiposDeAtaque.PiezasGrises, 4)]
        [InlineData(Game1.tiposDeAtaque.PiezasEncapsuladas, 4)]
        [InlineData(Game1.tiposDeAtaque.PiezasTemporizadas, 4)]
        [InlineData(Game1.tiposDeAtaque.Diamante, 2)]
        [InlineData(Game1.tiposDeAtaque.RelojBomba, 2)]
        public void LaCadenaYElComboCaenSobreElOtroPanelComoSuAtaque(Game1.tiposDeAtaque tipoAtaque, int bloques)
        {
            PanelDePiezas atacante = PanelVacio(Game1.tiposDeJuego.TresEnLinea, tipoAtaque);
            PanelDePiezas atacado = PanelVacio(Game1.tiposDeJuego.TresEnLinea);
            List<Pieza> caidas = juego.EnJuego(() =>
            {
                // casillasDeArriba is the attacked panel's area above its board. It is emptied
                // first so that only this attack's pieces are counted.
                Pieza[,] deArriba = Juego.Campo<Pieza[,]>(atacado, "casillasDeArriba");
                foreach (Pieza pieza in deArriba) pieza.Vacia();
                // A chain of 3 and 2 combos are set on the attacker. CompruebaMomentoSerAtacado
                // then runs on the attacker and after it on the attacked panel, and the non-empty
                // cells above the attacked board are collected.
                atacante.temporalCadenas = 3;
                atacante.temporalCombos = 2;
                Invoca(atacante, "CompruebaMomentoSerAtacado");
                Invoca(atacado, "CompruebaMomentoSerAtacado");
                return deArriba.Cast<Pieza>().Where(p => p.tipoPieza != Pieza.tiposDePieza.Vacio).ToList();
            });
            Func<Pieza, bool> deSuTipo;
            switch (tipoAtaque)
            {
                case Game1.tiposDeAtaque.Rocas: deSuTipo = p => p.tipoPieza == Pieza.tiposDePieza.RocaNormal; break;
                case Game1.tiposDeAtaque.RocasCongeladas: deSuTipo = p => p.tipoPieza == Pieza.tiposDePieza.RocaHielo; break;
                // Grey pieces are recognised only by their counter, which must be at least 60*3*2
                // = 360.
                case Game1.tiposDeAtaque.PiezasGrises: deSuTipo = p => p.contadorPiezaGris >= 60 * 3 * 2; break;
                case Game1.tiposDeAtaque.PiezasEncapsuladas: deSuTipo = p => p.tipoPieza >= Pieza.tiposDePieza.VerdeEncapsulada && p.tipoPieza <= Pieza.tiposDePieza.RosaEncapsulada; break;
                // Timed pieces must have a timed colour and carry number 2.
                case Game1.tiposDeAtaque.PiezasTemporizadas: deSuTipo = p => p.tipoPieza >= Pieza.tiposDePieza.VerdeTemporizada && p.tipoPieza <= Pieza.tiposDePieza.RosaTemporizada && p.numeroDePiezaTemporizada == 2; break;
                case Game1.tiposDeAtaque.Diamante: deSuTipo = p => p.tipoPieza == Pieza.tiposDePieza.Diamante; break;
                default: deSuTipo = p => p.tipoPieza == Pieza.tiposDePieza.RelojBomba; break;
            }
            // Per the InlineData rows, the block attacks drop four pieces here and Diamante or
            // RelojBomba drop two; every piece must match the attack type.
            Assert.Equal(bloques, caidas.Count);
            Assert.All(caidas, p => Assert.True(deSuTipo(p), p.tipoPieza.ToString()));
        }

        [Fact]
        public void UnPanelLlenoHastaArribaPierdeAlCabo()
        {
            PanelDePiezas panel = PanelVacio(Game1.tiposDeJuego.TresEnLinea);
            juego.EnJuego(() =>
            {
                // Every cell is filled with rock, leaving no free space.
                for (int x = 0; x < 6; x++)
                    for (int y = 0; y < 12; y++)
                        panel.casillas[x, y].tipoPieza = Pieza.tiposDePieza.RocaNormal;
                panel.estadoDelPanel = PanelDePiezas.EstadosDelPanel.JuegoEnCurso;
                // After 119 checks the game is still running and the 120th ends it, so a full
                // panel loses only after that many consecutive CompruebaGameOver calls.
                for (int fotograma = 0; fotograma < 119; fotograma++) Invoca(panel, "CompruebaGameOver");
                Assert.Equal(PanelDePiezas.EstadosDelPanel.JuegoEnCurso, panel.estadoDelPanel);
                Invoca(panel, "CompruebaGameOver");
                Assert.Equal(PanelDePiezas.EstadosDelPanel.GameOver, panel.estadoDelPanel);
                return 0;
            });
        }

        [Fact]
        public void UnaFilaNuevaDeUnSoloColorSeGeneraSinQuedarseEnBucle()
        {
            PanelDePiezas panel = PanelVacio(Game1.tiposDeJuego.TresEnLinea);
            juego.EnJuego(() =>
            {
                // With totalColores at 1, every generated piece can take only one colour, and the
                // green at (0,11) gives the generator something to match against.
                Juego.PonCampo(panel, "totalColores", 1);
                panel.casillas[0, 11].tipoPieza = Pieza.tiposDePieza.Verde;
                return 0;
            });
            // RellenaNextCasillas runs on a thread-pool task, off the game thread, so a generator
            // that never finishes fails the test after 10 seconds instead of hanging it; the task
            // itself is not stopped.
            Assert.True(System.Threading.Tasks.Task.Run(() => Invoca(panel, "RellenaNextCasillas")).Wait(TimeSpan.FromSeconds(10)), "the new row never came");
        }

        [Fact]
        public void SubirElPanelSeAplicaUnaVezPorFotogramaHayaOrdenesONo()
        {
            // The cursor's moves sound at the signed-in menu player's volume.
            juego.AlMenuPrincipal();
            PanelDePiezas panel = PanelVacio(Game1.tiposDeJuego.TresEnLinea);
            juego.EnJuego(() =>
            {
                // Three orders are queued before a single Update: the raise and two cursor moves.
                panel.sistemaControl.EncolaOrden(Ordenes.SubirPanel);
                panel.sistemaControl.EncolaOrden(Ordenes.MoverAbajo);
                panel.sistemaControl.EncolaOrden(Ordenes.MoverArriba);
                panel.sistemaControl.Update();
                // The first Update applies SubirPanel once, setting the increment to 0.1. The
                // second Update has nothing queued but still adds a step of 0.1 * 1.01 = 0.101,
                // giving 0.201 in all, compared to 4 decimal places.
                Assert.Equal(0.1f, panel.incrementoVelocidadEscrolVertical, 4);
                panel.sistemaControl.Update();
                Assert.Equal(0.1f + 0.1f * 1.01f, panel.incrementoVelocidadEscrolVertical, 4);
                return 0;
            });
        }

        [Fact]
        public void LaIAEncuentraLaJugadaDeDosPiezasTrasUnaBusquedaQueAgotoSuTiempo()
        {
            juego.Espera(() => Game1.profileManager != null, "the loading");
            // The AI panel uses personality 0 at Facil, with the same 6x12 size, cursor and types
            // as PanelVacio's panels.
            PanelDePiezas_AI ia = juego.EnJuego(() => new PanelDePiezas_AI(
                new GestorPartidaArcade.PersonalidadAI(0, GestorPartidaArcade.PersonalidadAI.Dificultad.Facil),
                6, 12, Cursor.tiposDeCursor.UnBloque, Game1.tiposDeAtaque.Rocas, Game1.tiposDeJuego.TresEnLinea, 5, 1, 1,
                new Marcadores(Marcadores.Justificacion.Derecha, Game1.texturaPersonajeEnMarcadores[0], Game1.tiposDeJuego.TresEnLinea, Game1.tiposDeAtaque.Rocas, 0),
                new Estadisticas()));
            juego.EnJuego(() =>
            {
                foreach (Pieza pieza in ia.casillas) pieza.Vacia();
                // The carried green can make no line; the red at (4,10) carried to the green at
                // (1,11) makes three reds on the bottom row.
                Pieza.tiposDePieza[] fondo = { Pieza.tiposDePieza.Roja, Pieza.tiposDePieza.Verde, Pieza.tiposDePieza.Roja,
                    Pieza.tiposDePieza.Amarilla, Pieza.tiposDePieza.Azul, Pieza.tiposDePieza.Amarilla };
                for (int x = 0; x < 6; x++) ia.casillas[x, 11].tipoPieza = fondo[x];
                ia.casillas[4, 10].tipoPieza = Pieza.tiposDePieza.Roja;
                ia.cursor.piezaEnCursor.tipoPieza = Pieza.tiposDePieza.Verde;
                ia.cursor.posicionCursor = new Vector2(2, 10);
                ia.porcentageLibreDePanel = 90;
                // The last search ran out of its frames.
                Juego.PonCampo(ia, "numCiclos", 60);
                // BuscandoOrdenes is private and is invoked directly. The test then waits outside
                // the game thread, for up to 20 seconds, until estadoAI reads NadaQueHacer,
                // comparing the state by name through ToString.
                typeof(PanelDePiezas_AI).GetMethod("BuscandoOrdenes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ia, null);
                return 0;
            });
            bool terminada = System.Threading.SpinWait.SpinUntil(() => Juego.Campo<object>(ia, "estadoAI").ToString() == "NadaQueHacer", TimeSpan.FromSeconds(20));
            // reiniciarAI is set before the assertions so it is set whether or not they pass.
            ia.reiniciarAI = true;
            Assert.True(terminada, "the search went on");
            // The plan that was found must press A exactly twice.
            Assert.Equal(2, ia.listaDeOrdenes.Count(o => o == PanelDePiezas_AI.Orden.PulsarA));
        }

        [Fact]
        public void LaEscaleraArcadeSonSeisRivalesDistintosCadaVezMasRapidos()
        {
            // Starting from the first rival, AvanzaAlPersonajeSiguiente is called until it returns
            // false, recording each rival and its pause between moves.
            GestorPartidaArcade arcade = new GestorPartidaArcade(GestorPartidaArcade.PersonalidadAI.Dificultad.Normal);
            List<Game1.Personajes> rivales = new List<Game1.Personajes> { arcade.DatosPersonajeActual().personaje };
            List<int> pausas = new List<int> { arcade.PersonalidadActual().PausaEntreMovimientos };
            while (arcade.AvanzaAlPersonajeSiguiente())
            {
                rivales.Add(arcade.DatosPersonajeActual().personaje);
                pausas.Add(arcade.PersonalidadActual().PausaEntreMovimientos);
            }
            // There must be six different rivals and never Custom. Pauses may stay equal from one
            // step to the next but never grow, because the list must equal itself sorted
            // descending. The sixth pause must be strictly shorter than the first, and pausas[5]
            // exists because six distinct rivals were already asserted.
            Assert.Equal(6, rivales.Distinct().Count());
            Assert.DoesNotContain(Game1.Personajes.Custom, rivales);
            Assert.Equal(pausas.OrderByDescending(p => p), pausas);
            Assert.True(pausas[0] > pausas[5]);
            // Difficulty alone also orders the pause: for the same personality 0, Extremo waits
            // less than MuyFacil.
            Assert.True(new GestorPartidaArcade.PersonalidadAI(0, GestorPartidaArcade.PersonalidadAI.Dificultad.Extremo).PausaEntreMovimientos
                < new GestorPartidaArcade.PersonalidadAI(0, GestorPartidaArcade.PersonalidadAI.Dificultad.MuyFacil).PausaEntreMovimientos);
        }
    }
}
