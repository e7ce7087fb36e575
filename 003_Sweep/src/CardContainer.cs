/*
 * Pairs a screen rectangle with at most one card, so callers can move or resize a table slot and
 * toggle its card's selection without reaching into the card; disposing the slot disposes the card
 * it holds.
 */
using System;
using System.Drawing;

namespace Sweep {
	internal class CardContainer:IDisposable {
		#region Fields
		private Card containedCard;
		private Rectangle container;
		#endregion
		#region Properties
		internal Point Location {
			get {
				return container.Location;
			}
			set {
				container.Location=value;
			}
		}
		internal Card ContainedCard {
			get {
				return containedCard;
			}
			set {
				containedCard=value;
			}
		}
		internal Rectangle Container {
			get {
				return container;
			}
		}
		#endregion
		/// <summary>
		/// This form leaves the rectangle at zero location and size until Location is set and
		/// Resize is called.
		/// </summary>
		internal CardContainer() {
		}
		internal CardContainer(Point containerLocation,Size size) {
			container=new Rectangle(containerLocation,size);
		}
		internal void Resize(Size size) {
			container.Size=size;
		}
		/// <summary>
		/// Does nothing when the slot is empty.
		/// </summary>
		internal void SelectCard(bool selected) {
			if (ContainedCard!=null) {
				ContainedCard.Selected=selected;
			}
		}
		#region IDisposable Members
		public void Dispose() {
			if (containedCard!=null) {
				containedCard.Dispose();
			}
		}
		#endregion
	}
}
