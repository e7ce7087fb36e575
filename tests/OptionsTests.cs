/*
 * Checks that the options and statistics dialogs save to the registry. Each test changes values
 * through a dialog, overwrites them in memory, then calls Options.Load by reflection to show what
 * was really stored. SavedOptions restores the tester's own values afterwards.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Sweep.Tests
{
	public class OptionsTests
	{
		[Fact]
		public void TheOptionsDialogShowsTheDefaultNameAndSavesWhatIsSet()
		{
			using (new SavedOptions())
			using (Settings settings = new Settings())
			{
				settings.Show();
				Assert.Equal("Player1", settings.Controls["nameBox"].Text);

				settings.Controls["nameBox"].Text = "Alice";
				((CheckBox)settings.Controls["sevenNilBox"]).Checked = true;
				((CheckBox)settings.Controls["lastTakenCardsBox"]).Checked = true;
				((Button)settings.Controls["okButton"]).PerformClick();
				// Overwriting the in-memory values means the asserts below pass only if Save wrote
				// the new ones.
				Options.PlayerName = "";
				Options.SevenNil = false;
				Options.ViewLastTakenCards = false;
				SavedOptions.Load();

				Assert.Equal("Alice", Options.PlayerName);
				Assert.True(Options.SevenNil);
				Assert.True(Options.ViewLastTakenCards);
			}
		}

		[Fact]
		public void ASavedValueThatFailsToDecryptFallsBackAndTheOthersStillLoad()
		{
			using (new SavedOptions())
			{
				Options.SevenNil = true;
				Options.PlayerName = "Alice";
				Options.Save();
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SavedOptions.KeyPath))
				{
					// Replaces the stored seven-nil value with bytes that do not decrypt. Load
					// must fall back to false for that value, yet still read the name.
					key.SetValue("cappotto", Convert.ToBase64String(new byte[16]));
				}
				Options.PlayerName = "";

				SavedOptions.Load();

				Assert.False(Options.SevenNil);
				Assert.Equal("Alice", Options.PlayerName);
			}
		}

		[Fact]
		public void TheStatisticsShowTheGamesAndResetThem()
		{
			using (new SavedOptions())
			using (Stats stats = new Stats())
			{
				Options.GamesPlayed = 5;
				Options.GamesWon = 2;
				stats.Show();
				Assert.Equal("5", stats.Controls["playedValue"].Text);
				Assert.Equal("2", stats.Controls["wonValue"].Text);

				((Button)stats.Controls["resetButton"]).PerformClick();
				// Set back in memory, so only the stored count, zeroed by Reset, can bring it to
				// 0.
				Options.GamesPlayed = 5;
				SavedOptions.Load();

				Assert.Equal("0", stats.Controls["playedValue"].Text);
				Assert.Equal(0, Options.GamesPlayed);
				Assert.Equal(0, Options.GamesWon);
			}
		}
	}
}
