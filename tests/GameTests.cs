/*
 * Checks scoring and dealing rules on a game built by Play.NewGame, where Player1 is the computer
 * and Player2 the human. EndTheHand gives both players fixed taken piles and ends the hand through
 * DaiCarte, whose dialogs Play.Dismissing closes. The tests then read the points, the dealer and
 * whether the game ended. SavedOptions restores the options that the scoring writes.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Sweep.Tests
{
	public class GameTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test starts from its own fresh game.
		/// </summary>
		private readonly Game game = Play.NewGame();
		private Player Computer { get { return game.Player1; } }
		private Player Human { get { return game.Player2; } }

		private static void Take(Player player, params string[] keys)
		{
			foreach (string key in keys)
			{
				player.AddToTakenCards(Play.Card(key));
			}
		}

		/// <summary>
		/// The computer takes more cards, more coins, the seven of coins and the prime; the human
		/// takes the card left on the table and, with humanSweeps, has swept once.
		/// </summary>
		private void EndTheHand(bool humanSweeps)
		{
			// Cards are six to two before the table card goes to the human, and coins three to
			// two, with the seven of coins: hence the computer's four points.
			Take(Computer, "D7", "D1", "D6", "B7", "C7", "S7");
			Take(Human, "D2", "D3");
			if (humanSweeps)
			{
				Human.TakenCards.AddSweep((Card)Human.TakenCards.Deck[1]);
			}
			// The leftover B1 goes to the last player that took cards, here the human, so the
			// table ends empty.
			game.TheTable.TakeCard(Play.Card("B1"));
			game.LastPlayerThatTookCards = Human;
			Play.Dismissing(game.DaiCarte);
		}

		[Fact]
		public void TheDeckDealsFourToTheTableAndThreeToEachPlayer()
		{
			game.ShuffleCardsFirstTime();

			game.DaiCarte();

			Assert.Equal(4, game.TheTable.NumberOfCardsOnTable);
			Assert.Equal(3, Computer.NumberOfCardsInHand);
			Assert.Equal(3, Human.NumberOfCardsInHand);
			// Forty cards, less four on the table and three in each hand, leave 30.
			Assert.Equal(30, game.Dealer.Deck.NumberOfCardsInDeck);
		}

		[Fact]
		public void TheEndOfAHandScoresEachPointAndTheOtherPlayerDealsNext()
		{
			using (new SavedOptions())
			{
				EndTheHand(true);
			}

			Assert.Equal(4, Computer.Points);
			Assert.Equal(1, Human.Points);
			Assert.Same(Human, game.Dealer);
			Assert.Equal(9, Human.Deck.NumberOfCardsInDeck);
			Assert.Equal(0, game.TheTable.NumberOfCardsOnTable);
			Assert.False(game.GameIsFinished);
		}

		[Fact]
		public void TheScoreboardDrawsTheCoinsOfAPlayerWithNoOtherCardsBelowTheScore()
		{
			Take(Human, "D2", "D3");
			using (FormScores scores = new FormScores())
			{
				scores.Player1 = Computer;
				scores.Player2 = Human;
				scores.Show();
				Bitmap board = new Bitmap(scores.ClientSize.Width, scores.ClientSize.Height);

				// The private paint handler is invoked on a bitmap, so its pixels can be read back
				// without any screen.
				typeof(FormScores).GetMethod("FormScores_Paint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scores, new object[] { scores, new PaintEventArgs(Graphics.FromImage(board), scores.ClientRectangle) });

				// The human's thumbnails start at x 379, below the score row that ends at y 65.
				Assert.Equal(0, board.GetPixel(381, 45).A);
				Assert.Equal(((Bitmap)Play.Card("D2").CardImage).GetPixel(2, 2), board.GetPixel(381, 65 + 28 + 15 + 2));
			}
		}

		[Fact]
		public void TiedCardsCoinsAndPrimeGiveNoPoint()
		{
			Take(Computer, "D5", "B6");
			Take(Human, "D6", "B5");

			// Both piles hold two cards, one coin and the same two values, so every count ties and
			// neither player scores.
			Play.Dismissing(game.DaiCarte);

			Assert.Equal(0, Computer.Points);
			Assert.Equal(0, Human.Points);
		}

		[Fact]
		public void ElevenPointsWithALeadWinTheGameAndAreCounted()
		{
			using (new SavedOptions())
			{
				int played = Options.GamesPlayed;
				int won = Options.GamesWon;
				// Ten plus the sweep makes eleven against the computer's four: a lead that ends
				// the game with a human win.
				Human.Points = 10;

				EndTheHand(true);

				Assert.True(game.GameIsFinished);
				Assert.Equal(played + 1, Options.GamesPlayed);
				Assert.Equal(won + 1, Options.GamesWon);
				Assert.NotNull(Registry.CurrentUser.OpenSubKey(SavedOptions.KeyPath).GetValue("partiteVinte"));
			}
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void SevenToNilWinsOnlyWithTheSevenNilOption(bool sevenNil)
		{
			using (new SavedOptions())
			{
				int played = Options.GamesPlayed;
				int won = Options.GamesWon;
				Options.SevenNil = sevenNil;
				// Three plus four makes seven to the human's nil. The game ends only with SevenNil
				// set, and the loss never adds to the games won.
				Computer.Points = 3;

				EndTheHand(false);

				Assert.Equal(sevenNil, game.GameIsFinished);
				Assert.Equal(sevenNil ? played + 1 : played, Options.GamesPlayed);
				Assert.Equal(won, Options.GamesWon);
			}
		}

		[Fact]
		public void ANewGameDuringAHandThatTheHumanDealtStartsFromFortyCards()
		{
			game.ShuffleCardsFirstTime();
			Play.PlayHand(game);
			Play.Dismissing(game.DaiCarte);
			Assert.Same(Human, game.Dealer);
			game.DaiCarte();

			Play.Dismissing(game.Reset);
			game.ShuffleCards();

			Assert.Same(Computer, game.Dealer);
			Assert.Equal(40, game.Dealer.Deck.NumberOfCardsInDeck);
		}
	}
}
