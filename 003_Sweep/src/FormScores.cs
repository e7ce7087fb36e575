/*
 * A fixed dialog that sums up a hand for two players: their names and point totals, a tick beside
 * each scoring-category picture box, and thumbnails of each player's taken cards in groups. Load
 * fetches the tick image and sets the text layout. Paint then draws everything from Player1 and
 * Player2, so both must be set before the form is painted. Game creates one instance and calls
 * ShowDialog on it after each hand; clicking pictureBox1 hides it, which ends that dialog.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

namespace Sweep
{
	/// <summary>
	/// Riepilogo punteggi.
	/// </summary>
	internal sealed class FormScores : Form
	{
		/// <summary>
		/// Variabile di designer.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Fields
		private Player player1;
		private Player player2;
		private PictureBox allungoBox;
		private PictureBox denariBox;
		private PictureBox primieraBox;
		private PictureBox settebelloBox;
		private PictureBox scopaBox;
		private Image tick;
		private PictureBox pictureBox1;
		private Font textFont = new Font("Matisse", 15, FontStyle.Bold);
		private Rectangle player1Rectangle;
		private Rectangle player1ScoreRectangle;
		private Rectangle player2Rectangle;
		private Rectangle player2ScoreRectangle;
		private StringFormat stringFormat;
		private string player2Text = string.Empty;

		#endregion //Fields

		#region Constructors
		/// <summary>
		/// Costruttore solito.
		/// </summary>
		internal FormScores()
		{
			// Everything is drawn in Paint, so user painting with double buffering and background
			// erasing inside WM_PAINT keeps redraws from flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			// CreateSpecificCulture turns a neutral culture name into a specific one; this changes
			// the whole UI thread, not just this form.
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(System.Globalization.CultureInfo.CurrentCulture.Name);
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// Runs after the UI culture is set, so resources.ApplyResources picks the localized
			// layout and images for that culture.
			InitializeComponent();
		} //Solito costruttore
		#endregion

		#region Dispose
		/// <summary>
		/// Distrugge oggetti allocati internamente, chiamati vari stage.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Frees the tick image and the StringFormat made in Load, along with the picture
			// boxes.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (stringFormat != null)
				{
					stringFormat.Dispose();
				}
				if (allungoBox != null)
				{
					allungoBox.Dispose();
				}
				if (denariBox != null)
				{
					denariBox.Dispose();
				}
				if (primieraBox != null)
				{
					primieraBox.Dispose();
				}
				if (settebelloBox != null)
				{
					settebelloBox.Dispose();
				}
				if (scopaBox != null)
				{
					scopaBox.Dispose();
				}
				if (tick != null)
				{
					tick.Dispose();
				}
				if (pictureBox1 != null)
				{
					pictureBox1.Dispose();
				}

			}
			base.Dispose(disposing);
		}
		#endregion

		#region Designer
		/// <summary>
		/// Initializza il designer.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormScores));
			this.allungoBox = new System.Windows.Forms.PictureBox();
			this.denariBox = new System.Windows.Forms.PictureBox();
			this.scopaBox = new System.Windows.Forms.PictureBox();
			this.primieraBox = new System.Windows.Forms.PictureBox();
			this.settebelloBox = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.allungoBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.denariBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.scopaBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.primieraBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.settebelloBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// allungoBox
			// 
			this.allungoBox.AccessibleDescription = null;
			this.allungoBox.AccessibleName = null;
			resources.ApplyResources(this.allungoBox, "allungoBox");
			this.allungoBox.BackgroundImage = null;
			this.allungoBox.Font = null;
			this.allungoBox.ImageLocation = null;
			this.allungoBox.Name = "allungoBox";
			this.allungoBox.TabStop = false;
			// 
			// denariBox
			// 
			this.denariBox.AccessibleDescription = null;
			this.denariBox.AccessibleName = null;
			resources.ApplyResources(this.denariBox, "denariBox");
			this.denariBox.BackgroundImage = null;
			this.denariBox.Font = null;
			this.denariBox.ImageLocation = null;
			this.denariBox.Name = "denariBox";
			this.denariBox.TabStop = false;
			// 
			// scopaBox
			// 
			this.scopaBox.AccessibleDescription = null;
			this.scopaBox.AccessibleName = null;
			resources.ApplyResources(this.scopaBox, "scopaBox");
			this.scopaBox.BackgroundImage = null;
			this.scopaBox.Font = null;
			this.scopaBox.ImageLocation = null;
			this.scopaBox.Name = "scopaBox";
			this.scopaBox.TabStop = false;
			// 
			// primieraBox
			// 
			this.primieraBox.AccessibleDescription = null;
			this.primieraBox.AccessibleName = null;
			resources.ApplyResources(this.primieraBox, "primieraBox");
			this.primieraBox.BackgroundImage = null;
			this.primieraBox.Font = null;
			this.primieraBox.ImageLocation = null;
			this.primieraBox.Name = "primieraBox";
			this.primieraBox.TabStop = false;
			// 
			// settebelloBox
			// 
			this.settebelloBox.AccessibleDescription = null;
			this.settebelloBox.AccessibleName = null;
			resources.ApplyResources(this.settebelloBox, "settebelloBox");
			this.settebelloBox.BackgroundImage = null;
			this.settebelloBox.Font = null;
			this.settebelloBox.ImageLocation = null;
			this.settebelloBox.Name = "settebelloBox";
			this.settebelloBox.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.AccessibleDescription = null;
			this.pictureBox1.AccessibleName = null;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.BackgroundImage = null;
			this.pictureBox1.Font = null;
			this.pictureBox1.ImageLocation = null;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			// 
			// FormScores
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.Green;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.settebelloBox);
			this.Controls.Add(this.primieraBox);
			this.Controls.Add(this.scopaBox);
			this.Controls.Add(this.denariBox);
			this.Controls.Add(this.allungoBox);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormScores";
			this.ShowInTaskbar = false;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormScores_Paint);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormScores_Closing);
			this.Load += new System.EventHandler(this.FormScores_Load);
			((System.ComponentModel.ISupportInitialize)(this.allungoBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.denariBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.scopaBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.primieraBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.settebelloBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Riepilogo dei punteggi, relativo al primo giocatore.
		/// </summary>
		internal Player Player1
		{
			// Drawn under SharedResources.ComputerText on the left half; Paint reads it unchecked,
			// so it must be set before the form is shown.
			get { return player1; }
			set { player1 = value; }
		}

		/// <summary>
		/// Riepilogo dei punteggi, relativo al secondo giocatore.
		/// </summary>
		internal Player Player2
		{
			get { return player2; }
			set { player2 = value; }
		}
		#endregion


		#region Drawing
		/// <summary>
		/// Disegna una spunta se la condizione è vera.
		/// </summary>
		/// <param name="graphic">Interfaccia di disegno.</param>
		/// <param name="score">condizione in input per la stampa o meno dell'immagine</param>
		/// <param name="point">punto in cui disegnare l'eventuale spunta</param>
		private void drawTick(Graphics graphic, bool score, Point point)
		{
			// The tick is drawn at its own size, so Load must have run to load it first.
			if (score)
			{
				graphic.DrawImage(tick, point.X, point.Y, tick.Width, tick.Height);
			}
		}

		/// <summary>
		/// Disegna le spunte relative alle scope.
		/// </summary>
		/// <param name="graphics">Interfaccia di disegno.</param>
		/// <param name="player">Il giocatore per cui disegnare le spunte relative alle scope.</param>
		/// <param name="point">Il punto dove le spunte dovrebbero cominciare ad essere parcheggiate.</param>
		private void drawSweepsTicks(Graphics graphics, Player player, Point point)
		{
			// Draws one tick per sweep, stacked 20 pixels apart; with 3 sweeps they land at Y,
			// Y+20 and Y+40.
			if (player.TakenCards.NumberOfSweeps > 0)
			{
				for (short i = 0; i < player.TakenCards.NumberOfSweeps; i++)
				{
					graphics.DrawImage(tick, point.X, point.Y + (20*i), tick.Width, tick.Height);
				}
			}
		}

		/// <summary>
		/// Disegna la vetrina delle carte prese.
		/// </summary>
		/// <param name="player">Il giocatore i cui punteggi sono da mostrare.</param>
		/// <param name="graphic">Interfaccia di disegno.</param>
		/// <param name="xgap">la distanza tra i bordi delle carte sulle x.</param>
		/// <param name="ygap">la distanza tra i bordi delle carte sulle y.</param>
		/// <param name="ncarteprese">The valore dell'indice delle carte prese al momento..</param>
		/// <param name="startX">Le x da dove cominciare a disegnare.</param>
		/// <param name="startY">Le y da dove cominciare a disegnare.</param>
		/// <param name="currentX">Le x correnti.</param>
		/// <param name="currentY">Le y correnti.</param>
		/// <param name="heightgap">The heightgap.</param>
		private static void drawPlayerCards(Player player, Graphics graphic, int xgap, int ygap, int ncarteprese, int startX, int startY, int currentX, int currentY, int heightgap)
		{
			// Lays out four groups (non-coin taken cards, coin cards, prime cards, sweep cards),
			// each in rows of ten. Column is ncarteprese % 10 times xgap and row is ncarteprese /
			// 10 times ygap. For example, with startX 5, startY 65 and gaps 23/40, the twelfth
			// card (ncarteprese 11) goes at (28, 105).
			for (short i = 0; i < player.TakenCards.Deck.Count; i++)
			{
				Card currentCard = (Card)player.TakenCards.Deck[i];
				if (currentCard.CardSuit != Suit.Coins)
				{
					currentX = startX + ((ncarteprese % 10) * xgap);
					currentY = startY + ((ncarteprese / 10) * ygap);
					graphic.DrawImage(currentCard.CardImage, currentX, currentY, SharedResources.ThumbSize.Width, SharedResources.ThumbSize.Height);
					ncarteprese++;
				}
			}
			// The next group starts below the last row just drawn, plus heightgap; an empty group
			// leaves currentY at 0 and takes one row below its own start.
			startY = Math.Max(startY, currentY) + SharedResources.ThumbSize.Height + heightgap;
			currentX = 0;
			currentY = 0;
			ncarteprese = 0;
			// Second pass over the same deck, keeping only coin cards, so the two groups together
			// show every taken card once.
			for (short i = 0; i < player.TakenCards.Deck.Count; i++)
			{
				Card currentCard = (Card)player.TakenCards.Deck[i];
				if (currentCard.CardSuit == Suit.Coins)
				{
					currentX = startX + ((ncarteprese % 10) * xgap);
					currentY = startY + ((ncarteprese / 10) * ygap);
					graphic.DrawImage(currentCard.CardImage, currentX, currentY, SharedResources.ThumbSize.Width, SharedResources.ThumbSize.Height);
					ncarteprese++;
				}
			}
			// Example: if the coin group drew 12 cards from startY 65, its last currentY is 105,
			// so the next group starts at 105 + thumb height + 15.
			startY = Math.Max(startY, currentY) + SharedResources.ThumbSize.Height + heightgap;
			ncarteprese = 0;
			currentX = 0;
			currentY = 0;
			// Null slots in CardsInPrime are skipped and take no position, so the drawn prime
			// cards stay contiguous.
			for (short i = 0; i < player.CardsInPrime.Count; i++)
			{
				if (player.CardsInPrime[i] != null)
				{
					currentX = startX + ((ncarteprese % 10) * xgap);
					currentY = startY + ((ncarteprese / 10) * ygap);
					graphic.DrawImage(((Card)player.CardsInPrime[i]).CardImage, currentX, currentY, SharedResources.ThumbSize.Width, SharedResources.ThumbSize.Height);
					ncarteprese++;
				}
			}
			startY = Math.Max(startY, currentY) + SharedResources.ThumbSize.Height + heightgap;
			ncarteprese = 0;
			currentX = 0;
			currentY = 0;
			// Sweep cards are drawn as the last group; nothing is placed after them, so startY is
			// not advanced here.
			for (short i = 0; i < player.TakenCards.Sweeps.Count; i++)
			{
				currentX = startX + ((ncarteprese % 10) * xgap);
				currentY = startY + ((ncarteprese / 10) * ygap);
				graphic.DrawImage(((Card)player.TakenCards.Sweeps[i]).CardImage, currentX, currentY, SharedResources.ThumbSize.Width, SharedResources.ThumbSize.Height);
				ncarteprese++;
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Carica il form.  
		/// </summary>
		private void FormScores_Load(object sender, EventArgs e)
		{
			// The tick is loaded only once per form instance, because the form is kept and reshown
			// after each hand.
			if (tick == null)
			{
				//Carico il file in memoria, leggero, ci mette poco
				Assembly thisAssembly = Assembly.GetExecutingAssembly();
				tick = System.Drawing.Image.FromStream(thisAssembly.GetManifestResourceStream("Scopa.punteggi_tick.gif"));
			}
			// If the player name is blank or only whitespace, player2Text keeps its empty default
			// and no name is drawn on the right.
			if (Options.PlayerName.Trim().Length > 0)
			{
				player2Text = Options.PlayerName;
			}
			// Two 317-pixel columns, left at X 0 and right at X 318. Each has a name row (Y 0–38)
			// and a score row (Y 40–64); the card thumbnails start at Y 65, just below them.
			player1Rectangle = new Rectangle(0, 0, 317, 39);
			player1ScoreRectangle = new Rectangle(0, 40, 317, 25);
			player2Rectangle = new Rectangle(318, 0, 317, 39);
			player2ScoreRectangle = new Rectangle(318, 40, 317, 25);
			stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;
		}

		/// <summary>
		/// Nasconde il form, che viene chiuso e poi mostrato.
		/// </summary>
		private void pictureBox1_Click(object sender, EventArgs e)
		{
			// Hiding a form shown with ShowDialog ends the dialog and returns control to the
			// caller, while keeping the instance for the next hand.
			this.Hide();
		}

		/// <summary>
		/// Disegna la forma.
		/// </summary>
		private void FormScores_Paint(object sender, PaintEventArgs e)
		{
			Graphics graphic = e.Graphics;
			graphic.DrawString(SharedResources.ComputerText, textFont, Brushes.White, player1Rectangle, stringFormat);
			graphic.DrawString(player1.Points.ToString(System.Globalization.CultureInfo.InvariantCulture), textFont, Brushes.White, player1ScoreRectangle, stringFormat);
			graphic.DrawString(player2Text, textFont, Brushes.White, player2Rectangle, stringFormat);
			graphic.DrawString(player2.Points.ToString(System.Globalization.CultureInfo.InvariantCulture), textFont, Brushes.White, player2ScoreRectangle, stringFormat);

			// With a tie on card count both flags are false, so no tick is drawn. Otherwise the
			// left player's tick goes 17 pixels left of the box and the right player's 3 pixels
			// past its right edge.
			if (player1.MostCards != player2.MostCards)
			{
				drawTick(graphic, player1.MostCards, new Point(allungoBox.Location.X - 17, allungoBox.Location.Y));
				drawTick(graphic, player2.MostCards, new Point(allungoBox.Location.X + allungoBox.Width + 3, allungoBox.Location.Y));
			}
			if (player1.CoinsCards || player2.CoinsCards)
			{
				drawTick(graphic, player1.CoinsCards, new Point(denariBox.Location.X - 17, denariBox.Location.Y));
				drawTick(graphic, player2.CoinsCards, new Point(denariBox.Location.X + denariBox.Width + 3, denariBox.Location.Y));
	
			}
			// No guard is needed here, because drawTick draws only for a true flag.
			drawTick(graphic, player1.SevenCoins, new Point(settebelloBox.Location.X - 17, settebelloBox.Location.Y));
			drawTick(graphic, player2.SevenCoins, new Point(settebelloBox.Location.X + settebelloBox.Width + 3, settebelloBox.Location.Y));
			if (player1.Prime || player2.Prime)
			{
				drawTick(graphic, player1.Prime, new Point(primieraBox.Location.X - 17, primieraBox.Location.Y));
				drawTick(graphic, player2.Prime, new Point(primieraBox.Location.X + primieraBox.Width + 3, primieraBox.Location.Y));
			}
			// Sweep ticks hang down from the top of scopaBox on each side, one per sweep.
			drawSweepsTicks(graphic, player1, new Point(scopaBox.Location.X - 17, scopaBox.Location.Y));
			drawSweepsTicks(graphic, player2, new Point(scopaBox.Location.X + scopaBox.Width + 3, scopaBox.Location.Y));

			// Both columns start at Y 65 under the score rows: the left player at X 5 and the
			// right at X 379. Each uses a 23-pixel horizontal step, a 40-pixel row step and a
			// 15-pixel gap between groups.
			drawPlayerCards(player1, graphic, 23, 40, 0, 5, 65, 0, 0, 15);
			drawPlayerCards(player2, graphic, 23, 40, 0, 379, 65, 0, 0, 15);
		}
		#endregion

		/// <summary>
		/// Hides the form on close, just as a click on pictureBox1 does.
		/// </summary>
		private void FormScores_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Hide();
		}
	}
}
