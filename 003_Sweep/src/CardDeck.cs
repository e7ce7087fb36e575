/*
 * Holds one side's face-down pile and a separate list of captured sweep cards, and draws them: the
 * pile as a short stack of back images and the sweeps as face-up cards fanned sideways. Callers
 * add and remove cards through the list wrappers. ChangeResourceManager reloads every card image
 * after SharedResources switches image sets. Dispose disposes the cards in both lists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Globalization;

namespace Sweep {
	internal class CardDeck:IDisposable {
		#region Fields
		internal const short MaximumNumberOfCards=40;
		private Point location;
		private short gap;
		private short frequency;
		private short sweepGap;
		private bool visible;
		private Rectangle container;
		private bool isDisabled;
		private ArrayList sweeps;
		private ArrayList deck;
		private bool isDealer;
		#endregion
		#region Constructor(s)
		internal CardDeck(Point deckLocation,bool dealer) {
			location=deckLocation;
			gap=2;
			frequency=5;
			visible=true;
			// The rectangle copies the starting location and the back image size; afterwards only
			// ChangeResourceManager updates it, and only its size.
			container=new Rectangle(Location.X,Location.Y,SharedResources.BackImage.Size.Width,SharedResources.BackImage.Size.Height);
			sweeps=new ArrayList();
			deck=new ArrayList();
			isDealer=dealer;
			sweepGap=25;
		}
		#endregion
		#region Properties
		internal bool IsDisabled {
			get {
				return isDisabled;
			}
			set {
				isDisabled=value;
			}
		}
		internal Point Location {
			get {
				return location;
			}
			set {
				location=value;
			}
		}
		internal Rectangle Container {
			get {
				return container;
			}
		}
		internal short NumberOfCardsInDeck {
			get {
				return (short)deck.Count;
			}
		}
		internal bool Visible {
			get {
				return visible;
			}
			set {
				visible=value;
			}
		}
		internal ArrayList Sweeps {
			get {
				return sweeps;
			}
		}
		internal ArrayList Deck {
			get {
				return deck;
			}
		}
		internal short NumberOfSweeps {
			get {
				return (short)sweeps.Count;
			}
		}
		#endregion
		internal void ChangeResourceManager() {
			container.Size=SharedResources.BackImage.Size;
			foreach (Card card in deck) {
				if (card!=null) {
					// The resource key is a suit letter followed by the card value, e.g. Cups with
					// value 7 gives "C7"; a suit name not listed falls back to 'D'.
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
						// The old image is disposed before the reloaded one replaces it.
						card.CardImage.Dispose();
					}
					card.CardImage=(Image)SharedResources.Resource.GetObject(suit+card.CardValue.ToString(CultureInfo.InvariantCulture));
				}
			}
			foreach (Card card in sweeps) {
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
		}
		internal void Paint(Graphics graphic) {
			if (graphic!=null && Visible) {
        if (deck.Count>0) {
          // Sweeps are drawn only while the pile still has cards. Drawing starts from the last
          // sweep at the largest offset, e.g. 3 sweeps sit 75, 50 and 25 pixels from the pile, so
          // earlier sweeps overlap later ones. Decks left of x 400 fan right, others fan left, and
          // the pile drawn afterwards covers any overlap.
          short cnt=(short)(sweepGap*sweeps.Count);
          if (!isDealer) {
            for (short i=(short)(sweeps.Count-1);i>=0;i--) {
              if (location.X<400) {
                graphic.DrawImage(((Card)sweeps[i]).CardImage,location.X+cnt,location.Y,SharedResources.BackImage.Width,SharedResources.BackImage.Height);
                cnt-=sweepGap;
              }
              else {
                graphic.DrawImage(((Card)sweeps[i]).CardImage,location.X-cnt,location.Y,SharedResources.BackImage.Width,SharedResources.BackImage.Height);
                cnt-=sweepGap;
              }
            }
          }
          // One back image is drawn per five cards, each 2 pixels lower, e.g. 12 cards hit i = 0,
          // 5 and 10, giving images at Y, Y+2 and Y+4.
          for (short j=(short)Location.Y,i=0;i<deck.Count;i++) {
            if (i%frequency==0) {
              graphic.DrawImage(SharedResources.BackImage,Location.X,j,SharedResources.BackImage.Width,SharedResources.BackImage.Height);
              j+=gap;
            }
          }
        }
				else {
					// With an empty pile the dealer shows LastImage and a player's deck draws
					// nothing.
					if (isDealer) {
						graphic.DrawImage(SharedResources.LastImage,Location.X,Location.Y,SharedResources.LastImage.Width,SharedResources.LastImage.Height);
					}
				}
			}
		}
		internal void RemoveCard(short index) {
			// ArrayList.RemoveAt throws ArgumentOutOfRangeException for an index outside the pile.
			deck.RemoveAt(index);
		}
		internal void AddCard(Card card) {
			deck.Add(card);
		}
		internal void AddSweep(Card card) {
			sweeps.Add(card);
		}
		internal void EmptyDeck() {
			// Clearing drops the references without disposing the cards.
			deck.Clear();
		}
		internal void EmptySweeps() {
			sweeps.Clear();
		}
		#region IDisposable Members
		public void Dispose() {
			if (deck!=null) {
				foreach (Card card in deck) {
					if (card!=null) {
						card.Dispose();
					}
				}
			}
			if (sweeps!=null) {
				foreach (Card card in sweeps) {
					if (card!=null) {
						card.Dispose();
					}
				}
			}
		}
		#endregion
	}
}
