using System;
using System.Text;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
namespace Sweep
{
	/// <summary>
	/// Riassume un'intera partita.
	/// </summary>
	internal class Game : IDisposable
	{
		#region Fields
		private short hand;
		private Player dealer;
		private Player player1;
		private Player player2;
		private Player lastPlayerThatTookCards;
		private Table theTable;
		private FormScores pannelloPunti;
		private bool gameIsFinished;
		/// <summary>
		/// One generator for every deal: generators made in the same clock tick repeat each other.
		/// </summary>
		private static Random casualita = new Random();
		#endregion

		#region Events 
		/// <summary>
		/// Si scatena quando i giocatori devono poter mescolare le carte.
		/// </summary>
		internal event EventHandler MixingCards;
		protected virtual void OnMixingCards(EventArgs e)
		{
			MixingCards(this, e);
		}

		/// <summary>
		/// Si scatena quando la mano corrente è stata distribuita.
		/// </summary>
		internal event EventHandler CardsHaveBeenGiven;
		protected virtual void OnCardsHaveBeenGiven(EventArgs e)
		{
			CardsHaveBeenGiven(this, e);
		} 
		#endregion

		#region Constructors
		/// <summary>
		/// Costruttore solito.
		/// </summary>
		/// <param name="pl1">Uno dei giocatori.</param>
		/// <param name="pl2">L'altro giocatore.</param>
		/// <param name="t1">Il tavolo da gioco, dove e' distesa tutta l'azione.</param>
		internal Game(Player pl1, Player pl2, Table t1)
		{
			if (pl1 != null && pl2 != null && t1 != null)
			{
				theTable = t1;
				player1 = pl1;
				player2 = pl2;
				// The first player deals first; Reset restores the same starting dealer.
				dealer = pl1;
				dealer.Deck.EmptyDeck();
				pl2.Deck.Visible = false;
				dealer.HideCardsInHand = true;
			}
		} 
		#endregion

		#region Properties
		/// <summary>
		/// Indica se la partita si è conclusa.
		/// </summary>
		internal bool GameIsFinished
		{
			get
			{
				return gameIsFinished;
			}
		}

		/// <summary>
		/// Il tavolo da gioco.
		/// </summary>
		internal Table TheTable
		{
			get
			{
				return theTable;
			}
		}

		/// <summary>
		/// Il mazziere.
		/// </summary>
		internal Player Dealer
		{
			get
			{
				return dealer;
			}
			set
			{
				dealer = value;
			}
		}

		/// <summary>
		/// Il giocatore 1.
		/// </summary>
		internal Player Player1
		{
			get
			{
				return player1;
			}
		}

		/// <summary>
		/// Il giocatore 2.
		/// </summary>
		internal Player Player2
		{
			get
			{
				return player2;
			}
		}

		/// <summary>
		/// L'ultimo giocatore che ha preso delle carte, di solito corrisponde al mazziere.
		/// </summary>
		internal Player LastPlayerThatTookCards
		{
			set
			{
				lastPlayerThatTookCards = value;
			}
		} 
		#endregion

		#region Public methods
		/// <summary>
		/// Ricomincia la partita corrente.
		/// </summary>
		internal void Reset()
		{
			gameIsFinished = false;
			player2.Reset();
			player1.Reset();
			dealer.Reset();
			theTable.Reset();
			hand = 0;
			// The old dealer's undealt cards go back to the new dealer, so a new game has all 40.
			player1.Deck.Deck.AddRange(player2.Deck.Deck);
			player2.Deck.EmptyDeck();
			dealer = player1;
			player2.Deck.Visible = false;
			dealer.HideCardsInHand = true;
			MessageBox.Show(SharedResources.NewGameText, SharedResources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, SharedResources.RightToLeftOptions());
		}

		/// <summary>
		/// Mescola le carte della partita, solo la prima volta.
		/// </summary>
		internal void ShuffleCardsFirstTime()
		{
			hideActors();
			Dealer.Deck.EmptyDeck();
			char suit = 'B';
			short i;
			// Suit index i runs 0 to 3 and is cast to Suit, so the letters B, C, D, S must stay in
			// the same order as the enum values.
			for (i = 0; i < 4; i++)
			{
				switch (i)
				{
					case 0:
						suit = 'B';
						break;
					case 1:
						suit = 'C';
						break;
					case 2:
						suit = 'D';
						break;
					case 3:
						suit = 'S';
						break;
				}
				short cardValue;
				// Values 1 to 10 in four suits give the 40 cards that DaiCarte checks for.
				for (cardValue = 1; cardValue < 11; cardValue++)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(suit.ToString(CultureInfo.InvariantCulture));
					sb.Append(cardValue.ToString(CultureInfo.InvariantCulture));
					// The image resource key is the suit letter followed by the value, for example
					// "C7" or "S10".
					Image img = (Image)SharedResources.Resource.GetObject(sb.ToString());
					dealer.Deck.AddCard(new Card(cardValue, (Suit)i, img));
				}
			}
			showActors();
			if (MixingCards != null)
			{
				MixingCards(this, new EventArgs());
			}
		}

		/// <summary>
		/// Mescola le carte per la hand successiva, non la prima.
		/// </summary>
		internal void ShuffleCards()
		{
			hideActors();
			dealer.Deck.Location = new Point(dealer.Deck.Location.X, dealer.Card1.Location.Y);
			short i;
			// Each table slot and its container are cleared together, so the list and the
			// containers stay in step.
			for (i = 0; i < theTable.CardsOnTable.Count; i++)
			{
				Card currentCard = (Card)theTable.CardsOnTable[i];
				if (currentCard != null)
				{
					// Cards are deselected before they go back into the deck, so no highlight
					// carries over into the next hand.
					currentCard.Selected = false;
					dealer.Deck.AddCard(currentCard);
					theTable.CardsOnTable[i] = null;
					theTable.FindCardContainer(i).ContainedCard = null;
				}
			}
			short l;
			for (l = 0; l < player1.TakenCards.Deck.Count;)
			{
				Card currentCard = (Card)player1.TakenCards.Deck[l];
				currentCard.Selected = false;
				dealer.Deck.AddCard(currentCard);
				player1.TakenCards.RemoveCard(l);
			}
			player1.TakenCards.Deck.Clear();
			short n;
			for (n = 0; n < player2.TakenCards.Deck.Count;)
			{
				Card currentCard = (Card)player2.TakenCards.Deck[n];
				currentCard.Selected = false;
				dealer.Deck.AddCard(currentCard);
				player2.TakenCards.RemoveCard(n);
			}
			player2.TakenCards.Deck.Clear();
			// Hand points are reset only after every taken card has gone back to the dealer's
			// deck.
			player1.ResetHandPoints();
			player2.ResetHandPoints();
			showActors();
			if (MixingCards != null)
			{
				MixingCards(this, new EventArgs());
			}
		}

		/// <summary>
		/// Assegna le carte tra i giocatori e il tavolo.
		/// </summary>
		internal void DaiCarte()
		{
			// A new deal happens only when both hands are empty.
			if (player1.NumberOfCardsInHand == 0 && player2.NumberOfCardsInHand == 0)
			{
				// Six cards are three for each player; with fewer left, the hand is over and gets
				// scored.
				if (dealer.Deck.NumberOfCardsInDeck >= 6)
				{
					// A full deck of 40 means this is the first deal of the hand, so four cards
					// also go to the table.
					if (dealer.Deck.NumberOfCardsInDeck == CardDeck.MaximumNumberOfCards)
					{
						daiCarteAlTavolo(theTable);
					}
					//Se il primo giocatore è anche il mazziere, ridò le carte prima all'avversario, così come si fa nel gioco vero
					if (Dealer.Equals(player1))
					{
						daiCarteAlGiocatore(player2);
						daiCarteAlGiocatore(player1);
					}
					else
					{
						daiCarteAlGiocatore(player1);
						daiCarteAlGiocatore(player2);
					}
					if (CardsHaveBeenGiven != null)
					{
						// The method returns here only when someone handles the event.
						CardsHaveBeenGiven(this, new EventArgs());
						return;
					}
				}
				else
				{
					// The cards still on the table go to the last player who took cards, before
					// the score is counted.
					if (lastPlayerThatTookCards != null)
					{
						lastPlayerThatTookCards.TakeAllCardsFromTable(theTable);
					}
					mostraPunti();
					if (!gameIsFinished)
					{
						// The dealer changes every hand, and the cards are then gathered for the
						// next one.
						hand++;
						Dealer.Deck.Visible = false;
						if (Dealer.Equals(player1))
						{
							Dealer = player2;
						}
						else
						{
							dealer = player1;
						}
						ShuffleCards();
					}
					else
					{
						Dealer.Deck.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Cambia il resource manager, probabilmente perchè la lingua è cambiata.
		/// </summary>
		internal void ChangeResourceManager()
		{
			theTable.ChangeResourceManager();
			player1.ChangeResourceManager();
			player2.ChangeResourceManager();
		} 
		#endregion

		#region Private methods
		private void mostraPunti()
		{
			player1.MostCards = false;
			player2.MostCards = false;
			// Both flags start false, so a tie in card count gives the point to nobody, for
			// example 20 cards each.
			if (player1.TakenCards.Deck.Count > player2.TakenCards.Deck.Count)
			{
				player1.MostCards = true;
				player2.MostCards = false;
			}
			if (player1.TakenCards.Deck.Count < player2.TakenCards.Deck.Count)
			{
				player1.MostCards = false;
				player2.MostCards = true;
			}
			player1.CoinsCards = false;
			player2.CoinsCards = false;
			if (player1.Coins > player2.Coins)
			{
				player1.CoinsCards = true;
				player2.CoinsCards = false;
			}
			if (player1.Coins < player2.Coins)
			{
				player1.CoinsCards = false;
				player2.CoinsCards = true;
			}
			player1.Prime = false;
			player2.Prime = false;
			// A tie in prime gives the point to neither player.
			if (player1.CalculatePointsInPrime() > player2.CalculatePointsInPrime())
			{
				player1.Prime = true;
			}
			if (player1.CalculatePointsInPrime() < player2.CalculatePointsInPrime())
			{
				player2.Prime = true;
			}
			// Round score is one point for each category won plus one per sweep, for example most
			// cards, seven of coins and 2 sweeps add 4.
			player1.Points += (short)((player1.MostCards == true ? 1 : 0) + (player1.CoinsCards == true ? 1 : 0) + (player1.Prime == true ? 1 : 0) + (player1.SevenCoins == true ? 1 : 0) + player1.TakenCards.NumberOfSweeps);
			player2.Points += (short)((player2.MostCards == true ? 1 : 0) + (player2.CoinsCards == true ? 1 : 0) + (player2.Prime == true ? 1 : 0) + (player2.SevenCoins == true ? 1 : 0) + player2.TakenCards.NumberOfSweeps);
			// The scoreboard is created once, bound to both players, and shown again as a modal
			// dialog every hand.
			if (pannelloPunti == null)
			{
				pannelloPunti = new FormScores();
				pannelloPunti.Player1 = player1;
				pannelloPunti.Player2 = player2;
			}
			pannelloPunti.ShowDialog();
			// Player one, the computer, wins with at least 11 points and a strict lead, or with
			// SevenNil on, at least 7 while the other has 0. At 11 to 11 nobody wins and play goes
			// on.
			if (player1.Points >= 11 && player1.Points > player2.Points || (Options.SevenNil && player1.Points >= 7 && player2.Points == 0))
			{
				if (Options.SevenNil && player1.Points >= 7 && player2.Points == 0)
				{
					MessageBox.Show(SharedResources.ComputerText + SharedResources.CappottoText, SharedResources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, SharedResources.RightToLeftOptions());
				}
				else 
				{
					MessageBox.Show(SharedResources.ComputerText + SharedResources.WonText, SharedResources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, SharedResources.RightToLeftOptions());
				}
				// Statistics are updated and saved only when a game ends.
				Options.GamesPlayed += 1;
				hideActors();
				Sound sndFailure = new Sound("boo2.wav");
				sndFailure.PlayAudioSync();
				gameIsFinished = true;
				Options.Save();
			}
			// The human player is player two; here the won-games count goes up as well.
			if (player2.Points >= 11 && player2.Points > player1.Points || (Options.SevenNil && player2.Points >= 7 && player1.Points == 0))
			{
				if (Options.SevenNil && player2.Points >= 7 && player1.Points == 0)
				{
					MessageBox.Show(Options.PlayerName + SharedResources.CappottoText, SharedResources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, SharedResources.RightToLeftOptions());
				}
				else
				{
					MessageBox.Show(Options.PlayerName + SharedResources.WonText, SharedResources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, SharedResources.RightToLeftOptions());
				}
				Options.GamesPlayed += 1;
				Options.GamesWon += 1;
				hideActors();
				Sound sndApplause = new Sound("clap1.wav");
				sndApplause.PlayAudioSync();
				gameIsFinished = true;
				Options.Save();
			}
		}

		/// <summary>
		/// Nasconde tutti le pedine principali.
		/// </summary>
		private void hideActors()
		{
			player1.Visible = false;
			player2.Visible = false;
			theTable.Visible = false;
			dealer.Deck.Visible = false;
		}

		/// <summary>
		/// Mostra tutti gli attori nascosti.
		/// </summary>
		private void showActors()
		{
			player1.Visible = true;
			player2.Visible = true;
			theTable.Visible = true;
			dealer.Deck.Visible = true;
		}

		/// <summary>
		/// Assegna le carte al tavolo.
		/// </summary>
		/// <param name="tl">Il tavolo da gioco.</param>
		private void daiCarteAlTavolo(Table tl)
		{
			short i, cardsToDeal = 4, randomPosition;
			// Each index is drawn from the cards still in the deck, which shrinks after every
			// removal, so it stays in range.
			for (i = 0; i < cardsToDeal; i++)
			{
				randomPosition = (short)casualita.Next(0, dealer.Deck.NumberOfCardsInDeck);
				tl.TakeCard((Card)dealer.Deck.Deck[randomPosition]);
				dealer.Deck.RemoveCard(randomPosition);
			}
		}

		/// <summary>
		/// Dà le carte al giocatore.
		/// </summary>
		/// <param name="pl">Il giocatore.</param>
		private void daiCarteAlGiocatore(Player pl)
		{
			short i;
			// Cards left over in the hand go to the player's taken cards before the new three are
			// dealt.
			for (i = 0; i < pl.CardInHand.Count; i++)
			{
				if (pl.CardInHand[i] != null)
				{
					pl.AddToTakenCards((Card)pl.CardInHand[i]);
					pl.CardInHand[i] = null;
				}
			}
			short cardsToDeal = 3;
			short j, rndPos;
			for (j = 0; j < cardsToDeal; j++)
			{
				rndPos = (short)casualita.Next(dealer.Deck.NumberOfCardsInDeck);
				pl.TakeCard((Card)dealer.Deck.Deck[rndPos]);
				dealer.Deck.RemoveCard(rndPos);
			}
		} 
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Distrugge tutto l'oggetto corrente.
		/// </summary>
		public void Dispose()
		{
			if (dealer != null)
			{
				dealer.Dispose();
			}
			if (player1 != null)
			{
				player1.Dispose();
			}
			if (player2 != null)
			{
				player2.Dispose();
			}
			if (lastPlayerThatTookCards != null)
			{
				lastPlayerThatTookCards.Dispose();
			}
			if (theTable != null)
			{
				theTable.Dispose();
			}
			Dispose(true);
		}

		/// <summary>
		/// Distrugge anche gli oggetti gestiti.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (pannelloPunti != null)
				{
					pannelloPunti.Dispose();
				}
				GC.SuppressFinalize(this);
			}
		}
		#endregion
	}
}
