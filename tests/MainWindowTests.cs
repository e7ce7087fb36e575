/*
 * Drives the main window the way a player would: clicking its menu items, playing a move and
 * closing it. Each test then checks what the window and the game show. Play.StartGame waits for
 * the deck to appear, and Play.Dismissing answers the dialogs that an action opens.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Sweep.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void StartShowsTheMenusTheDecksAndTheVersion()
		{
			using (new Splash(true))
			{
				Assert.False(string.IsNullOrEmpty(SharedResources.VersionText));
			}
			Form1 form = Play.MainWindow();

			Assert.Equal(new[] { "Game", "Decks", "?" }, new[] { form.Menu.MenuItems[0].Text, form.Menu.MenuItems[1].Text, form.Menu.MenuItems[2].Text });
			Menu decks = form.Menu.MenuItems[1];
			Assert.Equal(new[] { "Poker cards", "Neapolitan cards" }, new[] { decks.MenuItems[0].Text, decks.MenuItems[1].Text });
			Assert.NotNull(SharedResources.BackImage);
			Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SharedResources.HelpFile)));
		}

		[Fact]
		public void NewGameShufflesAndShowsTheDeck()
		{
			Game game = Play.StartGame(Play.MainWindow());

			Assert.True(game.Dealer.Deck.Visible);
			Assert.Equal(40, game.Dealer.Deck.NumberOfCardsInDeck);
		}

		[Fact]
		public void ChoosingADeckSwapsTheCardImagesOfAGameUnderWay()
		{
			Form1 form = Play.MainWindow();
			Game game = Play.StartGame(form);
			Card card = (Card)game.Dealer.Deck.Deck[0];
			Color before = ((Bitmap)card.CardImage).GetPixel(2, 2);

			// The second item of the Decks menu is the second plug-in, whose images must replace
			// those of cards already in the deck.
			form.Menu.MenuItems[1].MenuItems[1].PerformClick();

			Color after = ((Bitmap)card.CardImage).GetPixel(2, 2);
			Assert.NotEqual(before, after);
			Assert.Equal(((Bitmap)SharedResources.Resource.GetObject("B1")).GetPixel(2, 2), after);
		}

		[Fact]
		public void AfterTheHumansMoveTheComputerTurnsItsCardAndPlaysItOnTheWindowsThread()
		{
			Game game = Play.StartGame(Play.MainWindow());
			game.DaiCarte();
			Thread computerMoves = null;
			game.Player1.FinishedTurn += delegate { computerMoves = Thread.CurrentThread; };

			Play.Move(game, game.Player2, game.Player1);
			// Pumps the message loop for at most 200 × 50 ms, ten seconds, until the computer's
			// hand drops from three cards.
			for (int i = 0; i < 200 && game.Player1.NumberOfCardsInHand == 3; i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}

			Assert.Equal(2, game.Player1.NumberOfCardsInHand);
			// The FinishedTurn handler ran on the test thread, the one pumping messages, so the
			// computer's move ran on the window's thread.
			Assert.Same(Thread.CurrentThread, computerMoves);
		}

		[Fact]
		public void ExitAsksFirstAndCancelKeepsTheWindow()
		{
			Form1 form = Play.MainWindow();

			Play.Dismissing(form.Close);

			Assert.False(form.IsDisposed);
			Assert.True(form.Visible);
		}
	}
}
