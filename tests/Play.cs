using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The game keeps its state in statics (SharedResources, Options): the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sweep.Tests
{
	internal static class Play
	{
		/// <summary>
		/// The main window as Main makes it: showing it reads the decks from the config and applies
		/// the first one.
		/// </summary>
		internal static Form1 MainWindow()
		{
			Form1 form = (Form1)Activator.CreateInstance(typeof(Form1), true);
			form.Show();
			return form;
		}

		internal static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>
		/// Game > New game, then waits for the end of the shuffle sound, when the deck shows.
		/// </summary>
		internal static Game StartGame(Form1 form)
		{
			form.Menu.MenuItems[0].MenuItems[0].PerformClick();
			for (int i = 0; i < 100 && !(bool)Field(form, "Initialized"); i++)
			{
				Thread.Sleep(50);
			}
			return (Game)Field(form, "Lapartita");
		}

		/// <summary>
		/// The players and the table laid out as Form1.InitGame lays them.
		/// </summary>
		internal static Game NewGame()
		{
			if (SharedResources.Resource == null)
			{
				MainWindow();
			}
			Player computer = new Player(new Point(277, 8), new Point(365, 8), new Point(453, 8), new Point(13, 8), new Point(541, 8));
			Player human = new Player(new Point(277, 312), new Point(365, 312), new Point(453, 312), new Point(717, 312), new Point(189, 312));
			Point[] slots = new Point[9];
			for (int i = 0; i < 9; i++)
			{
				slots[i] = new Point(16 + 88 * i, 164);
			}
			return new Game(computer, human, new Table(slots));
		}

		/// <summary>
		/// A card by its image key, such as "D7" for the seven of coins.
		/// </summary>
		internal static Card Card(string key)
		{
			return new Card(short.Parse(key.Substring(1)), (Suit)"BCDS".IndexOf(key[0]), (Image)SharedResources.Resource.GetObject(key));
		}

		internal static void Lay(Table table, params string[] keys)
		{
			foreach (string key in keys)
			{
				table.TakeCard(Card(key));
			}
		}

		/// <summary>
		/// Closes each dialog (message box, scoreboard) that the action opens, as its button would.
		/// </summary>
		internal static void Dismissing(Action action)
		{
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				timer.Interval = 300;
				timer.Tick += delegate
				{
					foreach (Form form in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
					{
						if (form.Modal)
						{
							form.Close();
						}
					}
				};
				timer.Start();
				action();
			}
		}

		/// <summary>
		/// One move as the computer makes it: FindBestCard turns the cards, which are selected as
		/// Form1 selects them, then the card is played.
		/// </summary>
		internal static void Move(Game game, Player player, Player other)
		{
			CardEventHandler select = delegate(object sender, CardEventArgs e)
			{
				if (e.FromWhere == FromWhere.Hand)
				{
					player.SelectCard(e.CardId);
				}
				else
				{
					game.TheTable.SelectCard(e.CardId);
				}
			};
			player.CardHasBeenTurned += select;
			player.FindBestCard(game.TheTable);
			player.CardHasBeenTurned -= select;
			player.PlayCard(game.TheTable, other.NumberOfCardsInHand, game.Dealer.Deck.NumberOfCardsInDeck);
		}

		/// <summary>
		/// Deals and plays the hand to its last card, both players moving as the computer does.
		/// </summary>
		internal static void PlayHand(Game game)
		{
			while (game.Dealer.Deck.NumberOfCardsInDeck >= 6)
			{
				game.DaiCarte();
				Player second = game.Dealer;
				Player first = second == game.Player1 ? game.Player2 : game.Player1;
				for (int round = 0; round < 3; round++)
				{
					Move(game, first, second);
					Move(game, second, first);
				}
			}
		}
	}

	/// <summary>
	/// Puts back the options, saved and in memory, of whoever runs the tests.
	/// </summary>
	internal sealed class SavedOptions : IDisposable
	{
		internal const string KeyPath = "TorvoVex\\Scopa";
		private readonly Dictionary<string, object> saved = new Dictionary<string, object>();
		private readonly string playerName = Options.PlayerName;
		private readonly bool sevenNil = Options.SevenNil;
		private readonly bool viewLastTakenCards = Options.ViewLastTakenCards;
		private readonly int gamesPlayed = Options.GamesPlayed;
		private readonly int gamesWon = Options.GamesWon;

		internal SavedOptions()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
			{
				if (key != null)
				{
					foreach (string name in key.GetValueNames())
					{
						saved[name] = key.GetValue(name);
					}
				}
			}
		}

		/// <summary>
		/// Options.Load, which Main starts on its own thread.
		/// </summary>
		internal static void Load()
		{
			typeof(Options).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		}

		public void Dispose()
		{
			Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
			if (saved.Count > 0)
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
				{
					foreach (KeyValuePair<string, object> value in saved)
					{
						key.SetValue(value.Key, value.Value);
					}
				}
			}
			Options.PlayerName = playerName;
			Options.SevenNil = sevenNil;
			Options.ViewLastTakenCards = viewLastTakenCards;
			Options.GamesPlayed = gamesPlayed;
			Options.GamesWon = gamesWon;
		}
	}
}
