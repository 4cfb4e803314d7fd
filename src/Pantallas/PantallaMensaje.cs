/*
 * Shows a transient on-screen message, stacked with the others in the bottom-right corner. Every
 * instance registers a Renglon in a static list shared by all messages; its row number sets the
 * height above the baseline, and when a message expires it leaves the list and the rows above it
 * shift down. The drawn position eases toward its target each frame and slides in from below the
 * screen as the transition runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Pantallas
{
	public class PantallaMensaje : Pantalla
	{
		private Vector2 coordenada;

		private Vector2 escala = Vector2.One;

		private DrawHelper drawHelper = Game1.drawHelper;

		private SpriteFont fuente = Game1.fuenteCartelicos;

		private float velocidad = 8f;

		/// <summary>
		/// Static, so it spans all live messages; row numbers start at 1.
		/// </summary>
		private static List<Renglon> listaMensajes;

		private Renglon renglon;

		private Vector2 coordenadaFuera;

		internal string mensaje;

		private Color color;

		private int contador = 0;

		private int totalFotogramasVisible;

		private Vector2 coordenadaGrafica;

		public PantallaMensaje(int fotogramasVisible, string mensaje, Color color, GestorPantallas gestorPantallas)
			: base(true, false, gestorPantallas)
		{
			if (listaMensajes == null)
			{
				listaMensajes = new List<Renglon>();
			}
			// New messages take the next row up. With two already listed, this one gets row 3 and,
			// at 60 frames per message, stays 180 frames, so later messages outlast earlier ones.
			renglon = new Renglon(listaMensajes.Count + 1);
			listaMensajes.Add(renglon);
			totalFotogramasVisible = fotogramasVisible * listaMensajes.Count;
			this.color = color;
			this.mensaje = mensaje;
			// Shrinks the horizontal scale in 5% steps until the text fits in 972 pixels; a width
			// of 1100 gives 1045, 992.75, then 943.1 at a scale of about 0.857. Height is not
			// scaled.
			while (fuente.MeasureString(mensaje).X * escala.X > 972f)
			{
				escala.X *= 0.95f;
			}
			// Right edge at x 1126; each row lifts the text one line height above y 622.
			coordenada = new Vector2(1126f - fuente.MeasureString(mensaje).X * escala.X, 622f - fuente.MeasureString(mensaje).Y * renglon.renglon);
			coordenadaFuera = new Vector2(coordenada.X, 720f + fuente.MeasureString(mensaje).Y);
			coordenadaGrafica = coordenada;
		}

		public override void Update()
		{
			// Set before base.Update so the base transition runs over 15 frames.
			totalFotogramasTransicion = 15;
			base.Update();
			contador++;
			if (contador == totalFotogramasVisible)
			{
				estadoPantalla = EstadosPantalla.TransicionOFF;
				// Each remaining message above it drops one row so the stack closes the gap.
				listaMensajes.Remove(renglon);
				for (int i = 0; i < listaMensajes.Count; i++)
				{
					if (listaMensajes[i].renglon > renglon.renglon)
						listaMensajes[i].renglon--;
				}
			}
			// Recomputed every frame so a row drop caused by another message expiring moves this
			// one too.
			coordenada = new Vector2(1126f - fuente.MeasureString(mensaje).X * escala.X, 622f - fuente.MeasureString(mensaje).Y * renglon.renglon);
		}

		public override void Draw()
		{
			// Eases the drawn position an eighth of the remaining distance per frame; with a
			// 40-pixel gap it moves 5, then 4.375, and so on.
			float distanciaX = coordenada.X - coordenadaGrafica.X;
			float distanciaY = coordenada.Y - coordenadaGrafica.Y;
			coordenadaGrafica.X += distanciaX / velocidad;
			coordenadaGrafica.Y += distanciaY / velocidad;
			base.Draw();
			SpriteBatch spriteBatch = Game1.spriteBatch;
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
			// The transition value both slides the text up from below the screen and fades in its
			// alpha.
			drawHelper.imprimeTextoConSombra(fuente, mensaje, Vector2.Lerp(coordenadaFuera, coordenadaGrafica, TransicionNormalizada), new Color(color, TransicionNormalizada), escala);
			spriteBatch.End();
		}

		private sealed class Renglon
		{
			public int renglon;

			public Renglon(int renglon)
			{
				this.renglon = renglon;
			}
		}
	}
}
