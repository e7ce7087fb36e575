/*
 * Plays single moves on a fresh game from Play.NewGame. Table cards and hand cards are laid by key
 * and selected by 1-based slot, as a click would. PlayCard receives the other player's hand count
 * and the dealer's deck count, which decide whether clearing the table counts as a sweep.
 */
using System.Drawing;
using Xunit;

namespace Sweep.Tests
{
	public class PlayerTests
	{
		private readonly Game game = Play.NewGame();
		private Player Human { get { return game.Player2; } }
		private Table Table { get { return game.TheTable; } }

		[Fact]
		public void TheHumanTakesTheSelectedCardOfTheSameValue()
		{
			Play.Lay(Table, "S4", "C3");
			Human.TakeCard(Play.Card("D4"));
			Human.TakeCard(Play.Card("B9"));
			bool tookCards = false;
			Human.FinishedTurn += delegate(object sender, PlayerEventArgs e) { tookCards = e.TookCards; };

			Human.SelectCard(1);
			Table.SelectCard(1);
			// D4 takes S4, so two cards go to the pile, one of them a coin, and C3 stays on the
			// table.
			Human.PlayCard(Table, 3, 30);

			Assert.True(tookCards);
			Assert.Equal(2, Human.TakenCards.NumberOfCardsInDeck);
			Assert.Equal(1, Human.Coins);
			Assert.Equal(1, Table.NumberOfCardsOnTable);
			Assert.Equal(1, Human.NumberOfCardsInHand);
			Assert.Equal(0, Human.TakenCards.NumberOfSweeps);
		}

		[Theory]
		[InlineData(3, 30, 1)]
		[InlineData(0, 0, 0)]
		public void ClearingTheTableIsASweepButWithTheLastCardOfTheHand(short otherCards, short deckCards, short sweeps)
		{
			Play.Lay(Table, "S3", "C4");
			Human.TakeCard(Play.Card("B7"));

			Human.SelectCard(1);
			Table.SelectCard(1);
			Table.SelectCard(2);
			Human.PlayCard(Table, otherCards, deckCards);

			Assert.Equal(0, Table.NumberOfCardsOnTable);
			Assert.Equal(3, Human.TakenCards.NumberOfCardsInDeck);
			Assert.Equal(sweeps, Human.TakenCards.NumberOfSweeps);
		}

		[Fact]
		public void ACardThatTakesNothingIsLaidOnTheTableAndLeavesNothingSelected()
		{
			Play.Lay(Table, "S4");
			Human.TakeCard(Play.Card("B9"));
			int turns = 0;
			Human.FinishedTurn += delegate { turns++; };

			Human.SelectCard(1);
			// B9 matches nothing on the table, so it is laid there beside S4.
			Human.PlayCard(Table, 3, 30);

			Assert.Equal(2, Table.NumberOfCardsOnTable);
			Assert.Equal(0, Human.NumberOfCardsInHand);

			// A double-click on the emptied slot, with the laid card clicked on the table.
			Human.SelectCard(1);
			Table.SelectCard(2);
			Human.PlayCard(Table, 3, 30);

			// Only the first play finished a turn; the second, from the emptied slot, took
			// nothing.
			Assert.Equal(1, turns);
			Assert.Equal(0, Human.TakenCards.NumberOfCardsInDeck);
		}

		[Fact]
		public void AWrongSumClearsTheSelectionAndKeepsTheCard()
		{
			Play.Lay(Table, "S4", "C3");
			Human.TakeCard(Play.Card("B9"));

			Human.SelectCard(1);
			Table.SelectCard(1);
			// S4 sums to 4, not 9, so the play is refused and the table selection is emptied.
			Human.PlayCard(Table, 3, 30);

			Assert.Equal(0, Table.NumberOfCardSelected());
			Assert.Equal(0, Table.SelectedValue);
			Assert.Equal(1, Human.NumberOfCardsInHand);
			Assert.Equal(2, Table.NumberOfCardsOnTable);
		}

		[Theory]
		[InlineData(new short[0])]
		[InlineData(new short[] { 2, 3 })]
		public void AMissedCaptureOrASumBesideACardOfTheSameValueIsRefused(short[] selected)
		{
			Play.Lay(Table, "S4", "C1", "B3");
			Human.TakeCard(Play.Card("D4"));

			Human.SelectCard(1);
			foreach (short index in selected)
			{
				Table.SelectCard(index);
			}
			// With nothing selected, S4 could still be taken. With C1 and B3, their sum of four
			// sits beside an S4 of the same value. Either way the move is refused, and Dismissing
			// closes any dialog it opens.
			Play.Dismissing(() => Human.PlayCard(Table, 3, 30));

			Assert.Equal(1, Human.NumberOfCardsInHand);
			Assert.Equal(3, Table.NumberOfCardsOnTable);
			Assert.Equal(0, Table.NumberOfCardSelected());
		}

		[Fact]
		public void TheComputerTurnsItsBestCaptureAndPlaysIt()
		{
			Player computer = game.Player1;
			Play.Lay(Table, "B3", "D7", "S4");
			computer.TakeCard(Play.Card("S3"));
			computer.TakeCard(Play.Card("C7"));
			computer.TakeCard(Play.Card("B9"));
			string turned = "";
			computer.CardHasBeenTurned += delegate(object sender, CardEventArgs e) { turned += e.FromWhere + " " + e.CardId + "; "; };

			Play.Move(game, computer, Human);

			// The computer turns D7, the second table card, then C7, the second in hand, and so
			// takes the seven of coins.
			Assert.Equal("Table 2; Hand 2; ", turned);
			Assert.True(computer.SevenCoins);
			Assert.Equal(2, Table.NumberOfCardsOnTable);
		}

		[Fact]
		public void HoldingTheButtonOnTheTakenPileShowsTheLastCapture()
		{
			Play.Lay(Table, "S4");
			Human.TakeCard(Play.Card("D4"));
			Human.SelectCard(1);
			Table.SelectCard(1);
			Human.PlayCard(Table, 3, 30);
			Human.Visible = true;
			// The human's last taken cards are laid leftwards of the taken pile at 717,312.
			Point firstCard = new Point(717 - 71 + 2, 312 + 2);
			Bitmap shown = new Bitmap(800, 416);
			Bitmap hidden = new Bitmap(800, 416);

			Human.ShowLastTakenCards = true;
			Human.Paint(Graphics.FromImage(shown));
			Human.ShowLastTakenCards = false;
			Human.Paint(Graphics.FromImage(hidden));

			Assert.Equal(((Bitmap)Play.Card("S4").CardImage).GetPixel(2, 2), shown.GetPixel(firstCard.X, firstCard.Y));
			// With the option off nothing is drawn there, so the pixel stays transparent.
			Assert.Equal(0, hidden.GetPixel(firstCard.X, firstCard.Y).A);
		}
	}
}
