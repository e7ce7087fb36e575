/*
 * Models the table's nine card places. cardsOnTable holds the cards, with null marking an empty
 * place, and place i is tied to one CardContainer holding its screen rectangle. TakeCard fills the
 * first empty place, and Paint centres the occupied places on an 800-pixel row. SelectCard toggles
 * a card while keeping selectedValue, the sum of selected values, at 10 or below.
 * GetAllCombinations lists the table cards a played card can capture by value.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;

namespace Sweep{
	internal class Table:IDisposable {
		#region Fields
		private CardContainer card1;
		private CardContainer card2;
		private CardContainer card3;
		private CardContainer card4;
		private CardContainer card5;
		private CardContainer card6;
		private CardContainer card7;
		private CardContainer card8;
		private CardContainer card9;
		/// <summary>
		/// Created with nine entries, where null is an empty place, so the card count comes from
		/// NumberOfCardsOnTable, not Count.
		/// </summary>
		private ArrayList cardsOnTable;
		private short selectedValue;
		private bool visible;
		#endregion
		#region Properties
		internal short SelectedValue{
			get{
				return selectedValue;
			}
			set{
				selectedValue=value;
			}
		}
		internal bool Visible{
			set{
				visible=value;
			}
		}
		internal ArrayList CardsOnTable{
			get{
				return cardsOnTable;
			}
		}
		internal short NumberOfCardsOnTable{
			get{
				short cnt=0;
				for (short i=0;i<cardsOnTable.Count;i++) {
					if (cardsOnTable[i]!=null) {
						cnt++;
					}
				}
				return cnt;
			}
		}
		internal CardContainer Card1{
			get{
				return card1;
			}
		}
		internal CardContainer Card2{
			get{
				return card2;
			}
		}
		internal CardContainer Card3{
			get{
				return card3;
			}
		}
		internal CardContainer Card4{
			get{
				return card4;
			}
		}
		internal CardContainer Card5{
			get{
				return card5;
			}
		}
		internal CardContainer Card6{
			get{
				return card6;
			}
		}
    internal CardContainer Card7{
      get{
        return card7;
      }
    }
    internal CardContainer Card8{
      get{
        return card8;
      }
    }
    internal CardContainer Card9{
      get{
        return card9;
      }
    }
		#endregion
		#region Methods
		/// <summary>
		/// Needs at least nine points: fewer throw IndexOutOfRangeException, and extra points are
		/// ignored.
		/// </summary>
		internal Table(params Point[] locations) {
			card1=new CardContainer(locations[0],SharedResources.BackImage.Size);
			card2=new CardContainer(locations[1],SharedResources.BackImage.Size);
			card3=new CardContainer(locations[2],SharedResources.BackImage.Size);
			card4=new CardContainer(locations[3],SharedResources.BackImage.Size);
			card5=new CardContainer(locations[4],SharedResources.BackImage.Size);
			card6=new CardContainer(locations[5],SharedResources.BackImage.Size);
			card7=new CardContainer(locations[6],SharedResources.BackImage.Size);
			card8=new CardContainer(locations[7],SharedResources.BackImage.Size);
			card9=new CardContainer(locations[8],SharedResources.BackImage.Size);
			cardsOnTable=new ArrayList();
			for (short i=0;i<9;i++) {
				cardsOnTable.Add(null);
			}
		}
		internal void ChangeResourceManager() {
			for (short i=0;i<CardsOnTable.Count;i++) {
				Card card=(Card)CardsOnTable[i];
				if (card!=null) {
					char suit='D';
					switch (card.CardSuit.ToString()) {
						case "Coins":
							suit='D';
							break;
						case "Clubs":
							suit='B';
							break;
						case "Cups":
							suit='C';
							break;
						case "Swords":
							suit='S';
							break;
					}
					if (card.CardImage!=null) {
						card.CardImage.Dispose();
					}
					card.CardImage=(Image)SharedResources.Resource.GetObject(suit+card.CardValue.ToString(CultureInfo.InvariantCulture));
				}
			}
			// Slots are resized after the images reload, so their rectangles match the new back
			// image size.
			card1.Resize(SharedResources.BackImage.Size);
			card2.Resize(SharedResources.BackImage.Size);
			card3.Resize(SharedResources.BackImage.Size);
			card4.Resize(SharedResources.BackImage.Size);
			card5.Resize(SharedResources.BackImage.Size);
			card6.Resize(SharedResources.BackImage.Size);
			card7.Resize(SharedResources.BackImage.Size);
			card8.Resize(SharedResources.BackImage.Size);
			card9.Resize(SharedResources.BackImage.Size);
		}
		internal void Reset() {
			// Clears the sum but leaves each card's Selected flag as it was.
			selectedValue=0;
			visible=false;
		}
		internal short NumberOfCardSelected(){
			short cnt=0;
			for (short i=0;i<cardsOnTable.Count;i++) {
				if (cardsOnTable[i]!=null && ((Card)cardsOnTable[i]).Selected) {
					cnt++;
				}
			}
			return cnt;
		}
		internal ArrayList GetAllCombinations(Card card) {
			// numCards is the number of places (nine), not the number of cards, so the loops below
			// visit every place and skip gaps by null checks.
			short numCards=(short)cardsOnTable.Count;
			short numCardsOnTable=NumberOfCardsOnTable;
			ArrayList result=new ArrayList();
			ArrayList c1;
			ArrayList c2;
			ArrayList c3;
			ArrayList c4;
			bool combinationFound=false;

			// A null card gives an empty list. Each entry starts with the played card. If any
			// single table card matches, only those pairs are returned; otherwise every two-,
			// three- and four-card set summing to the value is returned. Example: play 7 on 3, 4,
			// 2, 5 gives [7,3,4] and [7,2,5].
			if (card!=null) {
				// Find all the one card combinations
				if (numCardsOnTable>=1) {
					for (short i=0;i<numCards;i++) {
						if (cardsOnTable[i]!=null && ((Card)cardsOnTable[i]).CardValue==card.CardValue) {
							c1=new ArrayList();
							c1.Add(card);
							c1.Add(cardsOnTable[i]);
							result.Add(c1);
							combinationFound=true;
						}
					}
				}
				// Find all the two card combinations
				if (!combinationFound && numCardsOnTable>=2) {
					for (short i=0;i<=numCards-2;i++) {
						for (short j=(short)(i+1);j<=numCards-1;j++) {
							if (cardsOnTable[j]!=null && cardsOnTable[i]!=null && ((Card)cardsOnTable[i]).CardValue+((Card)cardsOnTable[j]).CardValue==card.CardValue) {
								c2=new ArrayList();
								c2.Add(card);
								c2.Add(cardsOnTable[i]);
								c2.Add(cardsOnTable[j]);
								result.Add(c2);
							}
						}
					}
				}
				// Find all the three card combinations
				if (!combinationFound && numCardsOnTable>=3) {
					for (short i=0;i<=numCards-3;i++) {
						for (short j=(short)(i+1);j<=numCards-2;j++) {
							for (short k=(short)(j+1);k<=numCards-1;k++) {
								if (cardsOnTable[j]!=null && cardsOnTable[i]!=null && cardsOnTable[k]!=null && ((Card)cardsOnTable[i]).CardValue+((Card)cardsOnTable[j]).CardValue+((Card)cardsOnTable[k]).CardValue==card.CardValue) {
									c3=new ArrayList();
									c3.Add(card);
									c3.Add(cardsOnTable[i]);
									c3.Add(cardsOnTable[j]);
									c3.Add(cardsOnTable[k]);
									result.Add(c3);
								}
							}
						}
					}
				}
				// Find all the four card combinations
				if (!combinationFound && numCardsOnTable>=4) {
					for (short i=0;i<=numCards-4;i++) {
						for (short j=(short)(i+1);j<=numCards-3;j++) {
							for (short k=(short)(j+1);k<=numCards-2;k++) {
								for (short l=(short)(k+1);l<=numCards-1;l++) {
									if (cardsOnTable[j]!=null && cardsOnTable[i]!=null && cardsOnTable[k]!=null && cardsOnTable[l]!=null && ((Card)cardsOnTable[i]).CardValue+((Card)cardsOnTable[j]).CardValue+((Card)cardsOnTable[k]).CardValue+((Card)cardsOnTable[l]).CardValue==card.CardValue) {
										c4=new ArrayList();
										c4.Add(card);
										c4.Add(cardsOnTable[i]);
										c4.Add(cardsOnTable[j]);
										c4.Add(cardsOnTable[k]);
										c4.Add(cardsOnTable[l]);
										result.Add(c4);
									}
								}
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Returns Count (nine) when no place is empty; TakeCard then throws, so callers must
		/// ensure fewer than nine cards.
		/// </summary>
		private short FindFirstAvailableSpace(){
			bool space=false;
			short i=0;
			while (i<cardsOnTable.Count && !space) {
				if (cardsOnTable[i]==null) {
					space=true;
				}
				else {
					i++;
				}
			}
			return i;
		}
		internal void TakeCard(Card card) {
			if (card!=null) {
				// The card is stored in both the list and the matching container so hit-testing
				// and painting agree.
				card.Selected=false;
				short index=FindFirstAvailableSpace();
				cardsOnTable[index]=card;
				FindCardContainer(index).ContainedCard=card;
			}
		}
		internal void DeselectAllCards() {
			for (short i=0;i<cardsOnTable.Count;i++) {
				if (cardsOnTable[i]!=null) {
					((Card)cardsOnTable[i]).Selected=false;
				}
			}
			selectedValue=0;
		}
		/// <summary>
		/// Takes a zero-based index from 0 to 8; any other value returns null.
		/// </summary>
		internal CardContainer FindCardContainer(short index) {
			switch (index) {
				case 0:
					return card1;
				case 1:
					return card2;
				case 2:
					return card3;
				case 3:
					return card4;
				case 4:
					return card5;
				case 5:
					return card6;
        case 6:
          return card7;
        case 7:
          return card8;
        case 8:
          return card9;
        default:
					return null;
			}
		}
		internal void Paint(Graphics graphic) {
			if (visible && graphic!=null) {
				short numCardsOnTable=NumberOfCardsOnTable;
				// Each card is given 71 pixels with 16 between neighbours, a step of 87. Example:
				// 3 cards start at (800-213-32)/2 = 277, then 364 and 451; 1 card starts at 364.
				short x=(short)(numCardsOnTable>1?(800-numCardsOnTable*71-(numCardsOnTable-1)*16)/2:(800-numCardsOnTable*71)/2);
				for (short i=0;i<cardsOnTable.Count;i++) {
					CardContainer container=FindCardContainer(i);
					if (container.ContainedCard!=null) {
						// Painting moves each occupied container to its drawn position, so later
						// clicks hit-test against where it was last painted.
						container.Location=new Point(x,container.Location.Y);
						container.ContainedCard.Paint(graphic,container.Location);
						x+=87;
					}
				}
			}
		}
    protected void ChangeStatus(CardContainer cardContainer) {
      if (cardContainer!=null && cardContainer.ContainedCard!=null) {
        if (cardContainer.ContainedCard.Selected) {
          cardContainer.ContainedCard.Selected=false;
          selectedValue-=cardContainer.ContainedCard.CardValue;
        }
        else {
          // A card is selected only if the sum stays at 10 or below, e.g. with 6 selected a 5 is
          // refused but a 4 is accepted.
          if (cardContainer.ContainedCard.CardValue+selectedValue<=10) {
            cardContainer.ContainedCard.Selected=true;
            selectedValue+=cardContainer.ContainedCard.CardValue;
          }
        }
      }
    }
    internal void SelectCard(short index) {
      // Takes a one-based index from 1 to 9, unlike FindCardContainer; other values are ignored.
      switch (index) {
        case 1:
          ChangeStatus(card1);
          break;
        case 2:
          ChangeStatus(card2);
          break;
        case 3:
          ChangeStatus(card3);
          break;
        case 4:
          ChangeStatus(card4);
          break;
        case 5:
          ChangeStatus(card5);
          break;
        case 6:
          ChangeStatus(card6);
          break;
        case 7:
          ChangeStatus(card7);
          break;
        case 8:
          ChangeStatus(card8);
          break;
        case 9:
          ChangeStatus(card9);
          break;
      }
    }
		#region IDisposable Members
		public void Dispose() {
			if (card1!=null) {
				card1.Dispose();
			}
			if (card2!=null) {
				card2.Dispose();
			}
			if (card3!=null) {
				card3.Dispose();
			}
			if (card4!=null) {
				card4.Dispose();
			}
			if (card5!=null) {
				card5.Dispose();
			}
			if (card6!=null) {
				card6.Dispose();
			}
			if (card7!=null) {
				card7.Dispose();
			}
			if (card8!=null) {
				card8.Dispose();
			}
			if (card9!=null) {
				card9.Dispose();
			}
			if (cardsOnTable!=null) {
				foreach (Card card in cardsOnTable) {
					if (card!=null) {
						card.Dispose();
					}
				}
			}
		}
		#endregion
		#endregion
	}
}
