/*
 * Checks Table.GetAllCombinations, which returns each capture as a list: the played card first,
 * then the table cards it takes.
 */
using System.Collections;
using Xunit;

namespace Sweep.Tests
{
	public class TableTests
	{
		private static string Keys(ArrayList combination)
		{
			string keys = "";
			foreach (Card card in combination)
			{
				keys += "BCDS"[(int)card.CardSuit].ToString() + card.CardValue + " ";
			}
			return keys.Trim();
		}

		[Fact]
		public void ACardOfTheSameValueIsTheOnlyCapture()
		{
			Table table = Play.NewGame().TheTable;
			Play.Lay(table, "B3", "D7", "S4");

			ArrayList combinations = table.GetAllCombinations(Play.Card("C7"));

			// B3 and S4 also sum to seven, but a card of the same value rules out sums.
			Assert.Equal("C7 D7", Keys((ArrayList)Assert.Single(combinations)));
		}

		[Fact]
		public void SumsOfTwoThreeAndFourCardsAreFound()
		{
			Table table = Play.NewGame().TheTable;
			Play.Lay(table, "B1", "C2", "D3", "S4");

			ArrayList seven = table.GetAllCombinations(Play.Card("B7"));
			ArrayList ten = table.GetAllCombinations(Play.Card("C10"));

			// 3 + 4 and 1 + 2 + 4 make seven, and 1 + 2 + 3 + 4 makes ten.
			Assert.Equal(new[] { "B7 D3 S4", "B7 B1 C2 S4" }, new[] { Keys((ArrayList)seven[0]), Keys((ArrayList)seven[1]) });
			Assert.Equal(2, seven.Count);
			Assert.Equal("C10 B1 C2 D3 S4", Keys((ArrayList)Assert.Single(ten)));
		}
	}
}
