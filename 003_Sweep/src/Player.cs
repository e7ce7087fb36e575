/*
 * Models one card player: a three-slot hand mirrored into three on-screen containers, a pile of
 * captured cards, a second pile created as the deck, and the per-hand scoring state built up as
 * cards are captured. A human move takes two calls: SelectCard picks a hand slot, then PlayCard
 * checks that card against what is selected on the Table. PlayCard then captures the selected
 * table cards, drops the card onto the table, or refuses the move with a message. FindBestCard
 * picks a move by scoring every combination offered by Table.GetAllCombinations, then raises
 * CardHasBeenTurned once for each table or hand position the move uses. Reset clears everything
 * between games, ResetHandPoints only the per-hand tallies, and Paint draws the hand, the captured
 * pile and, when enabled, the last capture.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace Sweep
{
    // Aggiunto Dispose & Generato Codice XML Documentation 11/07/2008
    internal class Player : IDisposable
    // Chiusura 11/07/2008

    // Modificato 10/07/2008
    {
        /// <summary>
        /// Three fixed slots, with null meaning an empty slot. Slot i is shown by the container
        /// findCardContainer(i) returns, so every write here is paired with a write to that
        /// container's ContainedCard.
        /// </summary>
        private ArrayList cardInHand;
        /// <summary>
        /// Cards of the most recent capture: the selected table cards in table order, then the hand
        /// card that took them. Paint lays them out beside the captured pile while
        /// showLastTakenCards is set.
        /// </summary>
        private ArrayList lastTakenCards;
        /// <summary>
        /// Receives every captured card through AddToTakenCards, plus any hand cards still held
        /// when Reset runs. The size of its Deck list feeds the more-than-20-cards test in the move
        /// scoring.
        /// </summary>
        private CardDeck takenCards;
        /// <summary>
        /// Paint draws nothing while this is false. Reset clears it, and outside code can only set
        /// it through Visible.
        /// </summary>
        private bool visible;
        /// <summary>
        /// Created with the flag true, unlike takenCards. It is only shown or hidden here, through
        /// ShowDeck and Reset.
        /// </summary>
        private CardDeck deck;
        private CardContainer card1;
        private CardContainer card2;
        private CardContainer card3;
        /// <summary>
        /// These tallies, together with points and prime, are set from outside or by
        /// AddToTakenCards. ResetHandPoints clears all of them except points; Reset clears points
        /// too.
        /// </summary>
        private bool mostCards;
        /// <summary>
        /// Number of Coins-suit cards captured this hand, raised by AddToTakenCards.
        /// controllaPerDenari and getPointsPercentages both compare it with 5.
        /// </summary>
        private short coins;
        private bool coinsCards;
        /// <summary>
        /// Set only when the 7 of Coins passes through AddToTakenCards. Outside code can read it
        /// but never set it.
        /// </summary>
        private bool sevenCoins;
        private bool prime;
        private short points;
        /// <summary>
        /// When true, every hand card except a selected one is drawn face down. The strip of last
        /// captured cards is then drawn to the right of the pile instead of to the left.
        /// </summary>
        private bool hideCardsInHand;
        /// <summary>
        /// The hand card picked by the last SelectCard call that hit an occupied slot. PlayCard
        /// does nothing while this is null.
        /// </summary>
        private Card selectedCarta;
        /// <summary>
        /// One-based slot number of selectedCarta, with 0 meaning none. PlayCard subtracts 1 from
        /// it to get the index into cardInHand.
        /// </summary>
        private short selectedIndex;
        /// <summary>
        /// Four slots indexed by (short)CardSuit, each holding the captured card with the highest
        /// ValueInPrime in that suit. Suit values must therefore fall in 0 to 3, or the indexer
        /// throws.
        /// </summary>
        private ArrayList cardsInPrime;
        /// <summary>
        /// Turned on from outside and cleared by Reset and ResetHandPoints; Paint reads it.
        /// </summary>
        private bool showLastTakenCards;

        /// <summary>
        /// All three containers take the size of SharedResources.BackImage, so that image must be
        /// loaded before any Player is built.
        /// </summary>
        internal Player(Point card1Location, Point card2Location, Point card3Location, Point takenCardLocation, Point deckLocation)
        {
            // Creo la mano del giocatore
            // Modificato 12/07/2008

            cardInHand = new ArrayList();
            lastTakenCards = new ArrayList();
            // Null placeholders are added because ArrayList's indexer cannot write past Count.
            // TakeCard and Reset write to slots by index, which needs all three to exist.
            for (short i = 0; i < 3; i++)
            {
                this.cardInHand.Add(null);
            }
            // Chiusura 12/07/2008

            // Creo le tre CardContainer
            this.card1 = new CardContainer(card1Location, SharedResources.BackImage.Size);
            this.card2 = new CardContainer(card2Location, SharedResources.BackImage.Size);
            this.card3 = new CardContainer(card3Location, SharedResources.BackImage.Size);
            // Modificato 10/07/2008
            this.cardsInPrime = new ArrayList();
            // One null slot per suit, so AddToTakenCards can index by suit straight away.
            for (short i = 0; i < 4; i++)
            {
                this.cardsInPrime.Add(null);
            }
            // Chiusura 10/07/2008

            // Creo la CardDeck per il mazzo...
            this.deck = new CardDeck(deckLocation, true);
            // ... e quella per le carte prese dal giocatore
            this.takenCards = new CardDeck(takenCardLocation, false);
        }

        #region Public Members
        // Modificato 09/07/2007
        internal CardDeck TakenCards
        {
            get { return this.takenCards; }
        }
        // Chiusura 09/07/2007

        internal bool Visible
        {
            set { this.visible = value; }
        }

        // Modificato 09/07/2008
        internal short NumberOfCardsInHand
        {
            get
            {
                // Counts occupied slots rather than using the list's Count, because the null
                // placeholders are counted in Count. For example, a hand holding two cards gives 2
                // here but 3 from Count.
                short counter = 0;
                for (short i = 0; i < this.cardInHand.Count; i++)
                {
                    if (this.cardInHand[i] != null)
                        counter++;
                }
                return counter;
            }
        }
        // Chiusura 09/07/2008

        // Modificato 09/07/2007
        internal short Points
        {
            get { return this.points; }
            set { this.points = value; }
        }
        // Chiusura 09/07/2007

        // Modificato 09/07/2007
        internal CardContainer Card1
        {
            get { return this.card1; }
        }

        internal CardContainer Card2
        {
            get { return this.card2; }
        }

        internal CardContainer Card3
        {
            get { return this.card3; }
        }
        // Chiusura 09/07/2007

        // Modificato 09/07/2007
        internal bool MostCards
        {
            set { this.mostCards = value; }
            get { return this.mostCards; }
        }
        // Chiusura 09/07/2007

        // Modificato 03/08/2007
        internal bool CoinsCards
        {
            set { this.coinsCards = value; }
            get { return this.coinsCards; }
        }
        // Chiusura 03/08/2007

        // Modificato 17/06/2008
        internal bool HideCardsInHand
        {
            set { this.hideCardsInHand = value; }
        }
        // Chiusura 17/06/2008

        // Modificato 10/07/2008
        internal ArrayList CardsInPrime
        {
            get { return this.cardsInPrime; }
        }
        // Chiusura 10/07/2008

        // Modificato 11/07/2008

        internal CardDeck Deck
        {
            get { return this.deck; }
        }

        // Fine 11/07/2008
        #endregion

        internal ArrayList CardInHand
        {
            // Returns the live list, not a copy. Writing through it changes the hand without
            // updating the three containers that Paint draws.
            get { return this.cardInHand; }
        }

        private ArrayList LastTakenCards
        {
            get { return this.lastTakenCards; }
        }

        // Modificato 27/06/2008
        internal bool Prime
        {
            get { return this.prime; }
            set { this.prime = value; }
        }
        // Chiusura 27/06/2008

        // Modificato 01/07/2008
        internal bool SevenCoins
        {
            get { return this.sevenCoins; }
        }
        // Chiusura 01/07/2008

        // Modificato 05/07/2008
        internal short Coins
        {
            get { return this.coins; }
        }
        // Chiusura 05/07/2008

        // Modificato 20/06/2008
        internal bool ShowLastTakenCards
        {
            set { this.showLastTakenCards = value; }
        }
        // Chiusura 20/06/2008

        // Modificato 13/07/2008
        internal void ChangeResourceManager()
        {
            // Reloads each card image from SharedResources.Resource under a key made of a suit
            // letter and the value in invariant digits. For example, the 7 of Cups loads "C7" and
            // the 10 of Clubs loads "B10".
            char check;
            // Cambio la risorsa di ogni carta in mano
            foreach (Card card in this.cardInHand)
            {
                if (card != null)
                {
                    // Controllo in quale seme si trova e metto un valore per specificare
                    check = 'D'; // di default considero denari

                    // Switches on the enum name as text. Any suit name not listed keeps the
                    // default 'D'.
                    switch (card.CardSuit.ToString())
                    {
                        case "Coins":
                            check = 'D';
                            break;
                        case "Clubs":
                            check = 'B';
                            break;
                        case "Cups":
                            check = 'C';
                            break;
                        case "Swords":
                            check = 'S';
                            break;
                    }

                    // Cambio dell'immagine
                    if (card.CardImage != null)
                        card.CardImage.Dispose();

                    // Modificato 26/07/2008 - Cultura
                    card.CardImage = (Image)SharedResources.Resource.GetObject(check + card.CardValue.ToString(CultureInfo.InvariantCulture));
                    // Chiusura 26/07/2008
                }
            }
            // Cambio della risorsa negli oggeti CardDeck
            this.takenCards.ChangeResourceManager();
            // Both piles reload their own cards the same way; this loop and the one below cover
            // the cards held only by the hand and by lastTakenCards.
            this.deck.ChangeResourceManager();

            // Cambio delle risorse nelle lastTakenCards
            foreach (Card card in this.lastTakenCards)
            {
                // Same key rule as the hand loop above, applied to the cards of the last capture.
                if (card != null)
                {
                    // Controllo in quale seme si trova e metto un valore per specificare
                    check = 'D'; // di default considero denari

                    switch (card.CardSuit.ToString())
                    {
                        case "Coins":
                            check = 'D';
                            break;
                        case "Clubs":
                            check = 'B';
                            break;
                        case "Cups":
                            check = 'C';
                            break;
                        case "Swords":
                            check = 'S';
                            break;
                    }

                    // Cambio dell'immagine
                    if (card.CardImage != null)
                        card.CardImage.Dispose();

                    // Modificato 26/07/2008 - Cultura
                    card.CardImage = (Image)SharedResources.Resource.GetObject(check + card.CardValue.ToString(CultureInfo.InvariantCulture));
                    // Chiusura 26/07/2008
                }
            }

            // Cambio l'immagine della mano
            this.card1.Resize(SharedResources.BackImage.Size);
            // The containers are resized to the new back image so their size matches what
            // paintCardContainer draws.
            this.card2.Resize(SharedResources.BackImage.Size);
            this.card3.Resize(SharedResources.BackImage.Size);
        }
        // Chiusura 13/07/2008


        // Modificato 16/06/2008
        internal void Reset()
        // Chiusura 16/06/2008
        {
            // Modificato 21/07/2007
            this.visible = false;
            // Unlike ResetHandPoints, this also clears the score, the selection, the visible flag
            // and the hand. Its order matters, because the hand loop below moves any leftover
            // cards into takenCards before the slots are emptied.
            this.points = 0;
            this.sevenCoins = false;
            // Modificato 09/07/2007
            this.takenCards.EmptySweeps();
            // Chiusura 09/07/2007
            this.selectedCarta = null;
            // A zero index matches the null selectedCarta set just above, so PlayCard sees no
            // selection.
            this.selectedIndex = 0;
            // Modificato 02/07/2007
            this.coins = 0;
            // Chiusura 02/07/2007
            this.coinsCards = false;
            // Modificato 27/06/2008
            this.prime = false;
            // Chiusura 27/08/2008
            this.mostCards = false;
            // Modificato 20/11/2007
            this.deck.Visible = false;
            // Chiusura 20/11/2007
            // Fine 21/07/2007

            // Modificato 18/06/2008
            this.lastTakenCards.Clear();
            // Chiusura 18/06/2008
            // Modificato 19/06/2008
            this.showLastTakenCards = false;
            // Chiusura 19/06/2008
            
            // Modificato 10/07/2008
            for (short i = 0; i < this.cardsInPrime.Count; i++)
            {
                // The slots are set to null rather than calling Clear. This keeps the four entries
                // that AddToTakenCards and CalculatePointsInPrime index into.
                this.cardsInPrime[i] = null;
            }
            // Modificato 02/07/2007
            
            // Modificato 09/07/2008    
            for (short i = 0; i < this.cardInHand.Count; i++)
            {
                // Leftover hand cards go to the captured pile through AddCard, not
                // AddToTakenCards. They therefore leave the Coins count and the per-suit slots
                // untouched, and those were already cleared above.
                if (this.cardInHand[i] != null)
                    this.takenCards.AddCard((Card)this.cardInHand[i]);
                this.cardInHand[i] = null;
                // The matching container is emptied too, so Paint no longer draws a card that was
                // removed from the hand.
                this.findCardContainer(i).ContainedCard = null;
            }
            // Chiusura 09/07/2008

            // Chiusura 10/07/2008

            // Modificato 11/07/2008
            this.Deck.Visible = false;
            // Chiusura 11/07/2008
        }

        internal void TakeCard(Card card)
        {
            // A null card is ignored, so the hand stays unchanged.
            if (card != null)
            {
                // Modificato 09/07/2008
                short i = this.NumberOfCardsInHand;
                // Modificato 12/07/2008
                card.Selected = false;
                // Chiusura 12/07/2008
                this.cardInHand[i] = card;
                // The target slot is the number of occupied slots. This fills slots 0, 1 and 2 in
                // order when dealing into an empty hand, but it assumes the occupied slots come
                // first. A fourth card gives index 3, and the ArrayList indexer throws on it.
                this.findCardContainer(i).ContainedCard = card;
                // Chiusura 09/07/2008
            }
        }

        internal void ShowDeck()
        {
            this.Deck.Visible = true;
        }

        // Modificato 02/07/2007
        internal void AddToTakenCards(Card card)
        {
            // Updates the Coins count and the seven flag, then the best card per suit, and only
            // then files the card. Every capture path goes through here, so these tallies stay in
            // step with the pile.
            if (card.CardSuit == Suit.Coins)
            {
                this.coins++;
                if (card.CardValue == 7)
                {
                    this.sevenCoins = true;
                }
            }

            // Modificato 27/06/2008
            // Modificato 10/07/2008
            if (this.cardsInPrime[(short)card.CardSuit] != null)
            {
                // A strictly greater ValueInPrime replaces the stored card, and a tie keeps the
                // card captured first. For example, with a Cups card already stored, a new Cups
                // card replaces it only if its ValueInPrime is higher.
                if (((Card)this.cardsInPrime[(short)card.CardSuit]).ValueInPrime() < card.ValueInPrime())
                {
                    this.cardsInPrime[(short)card.CardSuit] = card;
                }
            }
            else
            {
                this.cardsInPrime[(short)card.CardSuit] = card;
            }
            // Chiusura 10/07/2008
            // Chiusura 27/06/2008
            // Modificato 09/07/2007
            card.Selected = false;
            // The card goes straight into the pile's Deck list; Reset uses AddCard instead.
            this.takenCards.Deck.Add(card);
            // Chiusura 09/07/2007
        }
        // Chiusura 02/07/2007

        // Modificato 09/07/2007

        internal void ResetHandPoints()
        {
            // Clears only the per-hand tallies and the last-capture display. Points, the hand, the
            // captured pile's cards, the current selection and the visible flag are left as they
            // are.
            this.mostCards = false;
            // Modificato 02/07/2007
            this.coins = 0;
            // Chiusura 02/07/2007
            this.coinsCards = false;
            // Modificato 01/07/2007
            this.sevenCoins = false;
            // Chiusura 01/07/2007
            // Modificato 27/06/2008
            this.prime = false;
            // Chiusura 27/06/2008
            // Modificato 09/07/2007
            this.TakenCards.EmptySweeps();
            // Chiusura 09/07/2007
            // Modificato 10/07/2008
            for (short i = 0; i < this.cardsInPrime.Count; i++)
            {
                // The slots are nulled rather than removed, so the list keeps its four suit
                // entries.
                this.cardsInPrime[i] = null;
            }
            // Chiusura 10/07/2008
            // Modificato 18/06/2008
            this.LastTakenCards.Clear();
            // Chiusura 18/06/2008
            // Modificato 20/06/2008
            this.showLastTakenCards = false;
            // Chiusura 20/06/2007
        }
        // Chiusura 09/07/2007

        // Modificato 27/06/2008
        internal short CalculatePointsInPrime()
        {
            // Totals the best per-suit cards captured so far, using the same sum that the move
            // scoring runs on simulated lists.
            return CalculatePointsInPrime(this.cardsInPrime);
        }

        // Modificato 10/07/2008
        private static short CalculatePointsInPrime(ArrayList cards)
        {
            // Sums ValueInPrime over slots 0 to 3 and skips empty ones, so a null list or a list
            // of empty slots gives 0. Any list passed in needs at least four entries.
            short counter = 0;
            if (cards != null)
            {
                for (short i = 0; i < 4; i++)
                {
                    if (cards[i] != null)
                    {
                        counter = (short)(counter + ((Card)cards[i]).ValueInPrime());
                    }
                }
            }
            return counter;
        }
        // Chiusura 10/07/2008
        // Chiusura 27/06/2008

        // Modificato 09/07/2007
        internal void SelectCard(short index)
        {
            // Values other than 1, 2 and 3 match no case and change nothing. If the chosen slot is
            // empty, the other cards are still drawn unselected while the previous selectedCarta
            // and selectedIndex stay in place.
            switch (index)
            {

                case 1:
                    // seleziona la prima carta
                    // Modificato 09/07/2008
                    if (this.cardInHand[0] != null)
                    {
                        this.Card1.SelectCard(true);
                        this.selectedCarta = (Card)this.cardInHand[0];
                        this.selectedIndex = 1;
                    }
                    if (this.cardInHand[1] != null)
                    {
                        this.Card2.SelectCard(false);
                    }
                    if (this.cardInHand[2] != null)
                    {
                        this.Card3.SelectCard(false);
                    }
                    // Chiusura 09/07/2008
                    break;

                case 2:
                    // Seleziona la seconda carta;
                    // Modificato 09/07/2008
                    if (this.cardInHand[0] != null)
                    {
                        this.Card1.SelectCard(false);
                    }
                    if (this.cardInHand[1] != null)
                    {
                        this.Card2.SelectCard(true);
                        this.selectedCarta = (Card)this.cardInHand[1];
                        this.selectedIndex = 2;
                    }
                    if (this.cardInHand[2] != null)
                    {
                        this.Card3.SelectCard(false);
                    }
                    // Chiusura 09/07/2008
                    break;

                case 3:
                    // Seleziona la terza carta
                    // Modificato 09/07/2008
                    if (this.cardInHand[0] != null)
                    {
                        this.Card1.SelectCard(false);
                    }
                    if (this.cardInHand[1] != null)
                    {
                        this.Card2.SelectCard(false);
                    }
                    if (this.cardInHand[2] != null)
                    {
                        this.Card3.SelectCard(true);
                        this.selectedCarta = (Card)this.cardInHand[2];
                        this.selectedIndex = 3;
                    }
                    // Chiusura 09/07/2008
                    break;
            }
        }
        // Chiusura 09/07/2007

        // Modificato 25/07/2007
        // Modificato 28/11/2007
        internal void PlayCard(Table table, short numberOfCardsOfOtherPlayer, short cardsInTheDeck)
        {
            // Resolves the selected hand card against the table's selection in one of three ways.
            // If the table's selected value equals the card's value, it tries a capture. If some
            // other non-zero value is selected, it rejects the move. If nothing is selected, it
            // drops the card onto the table, but only when no capture exists.
            if (table != null)
            {
                if (this.selectedCarta != null)
                {
                    // Modificato 16/06/2008
                    bool tookCards = false;
                    bool cardPlayed = false;
                    // Chiusura 16/06/2008
                    // Modificato 27/06/2008
                    short combinations = 0;
                    // Chiusura 27/06/2008
                    System.Collections.ArrayList possibleCombinations = table.GetAllCombinations(selectedCarta);

                    // Modificato 20/06/2008
                    System.Console.WriteLine("NumeroCombinazioni :" + possibleCombinations.Count);
                    // This null check runs after possibleCombinations.Count has already been read in
                    // the line above, so a null result would throw there first.
                    if (possibleCombinations == null || possibleCombinations.Count == 0)
                    {
                        // An empty result means no capture is possible, so the card may only be
                        // dropped onto the table.
                        combinations = 0;
                    }
                    else
                    {
                        // Number of cards in the first combination minus one; for example, a first
                        // combination of three cards gives 2. The capture below accepts a value of
                        // 1 only when exactly one table card is selected, while any value above 1
                        // is accepted whatever was selected.
                        combinations = (short)(((ArrayList)possibleCombinations[0]).Count - 1);
                    }
                    // Chiusura 28/06/2008
                    // Chiusura 20/06/2008


                    if (table.SelectedValue == this.selectedCarta.CardValue)
                    {
                        // Modificato 27/06/2007
                        // Modificato 28/06/2008
                        if (combinations == 1 && table.NumberOfCardSelected() == 1 || combinations > 1)
                        {
                            // Modificato 18/06/2008
                            this.lastTakenCards.Clear();
                            // Chiusura 28/06/2008
                            short counter = 0;
                            // Chiusura 28/06/2008
                            for (short i = 0; i < table.CardsOnTable.Count; i++)
                            {
                                // Only reached when the table's selected value matches the card
                                // and the combination test passes. Every selected table card is
                                // recorded in lastTakenCards, unselected and filed through
                                // AddToTakenCards, and both the table slot and its container are
                                // emptied.
                                if (table.CardsOnTable[i] != null)
                                {
                                    if (((Card)table.CardsOnTable[i]).Selected)
                                    {
                                        lastTakenCards.Add(table.CardsOnTable[i]);

                                        // Modificato 09/07/2007
                                        ((Card)table.CardsOnTable[i]).Selected = false;
                                        this.AddToTakenCards((Card)table.CardsOnTable[i]);
                                        // Chiusura 09/07/2007
                                        table.CardsOnTable[i] = null;
                                        table.FindCardContainer(i).ContainedCard = null;
                                        counter++;
                                    }
                                }
                            }
                            // Chiusura 27/06/2008


                            table.SelectedValue = 0;

                            // Modificato 21/07/2007
                            if (table.NumberOfCardsOnTable == 0)
                            {
                                // Modificato 02/10/2007
                                if (cardsInTheDeck != 0 || numberOfCardsOfOtherPlayer != 0)
                                {
                                    // Modificato 11/07/2007
                                    new Sound(SharedResources.ScopaSound).PlayAudioAsync();
                                    // Chiusura 11/07/2007
                                    this.TakenCards.AddSweep(this.selectedCarta);
                                }
                            }
                            // Chiusura 21/07/2007

                            lastTakenCards.Add(selectedCarta);
                            // Chiusura 27/06/2007
                            // Modificato 09/07/2007
                            this.AddToTakenCards(selectedCarta);
                            // Chiusura 09/07/2007

                            this.rimuoviCartaDalleMani((short)(this.selectedIndex - 1));

                            // Modificato 16/06/2008
                            this.selectedCarta = null;
                            // Both flags are set together only on the capture path, and tookCards
                            // is what FinishedTurn reports. The emptied-table sweep above counts
                            // only while the deck or the other player still has cards, so clearing
                            // the table with the very last card adds no sweep.
                            cardPlayed = true;
                            tookCards = true;
                            // Chiusura 16/06/2008
                        }
                        else
                        {
                            // A refused capture leaves the hand card selected and only clears the
                            // table's selection. cardPlayed stays false, so no FinishedTurn
                            // follows.
                            MessageBox.Show(SharedResources.SameValueText, SharedResources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1, SharedResources.RightToLeftOptions());
                            table.DeselectAllCards();
                        }

                    }
                    else if (table.SelectedValue != 0)
                    {
                        // The table's selected value differs from the played card. The hand
                        // selection is fully cleared, the sound plays synchronously before the
                        // table is deselected, and no card leaves the hand.
                        this.selectedIndex = 0;
                        this.selectedCarta.Selected = false;
                        this.selectedCarta = null;
                        // Modificato 11/07/2007
                        // Modificato 01/08/2008
                        new Sound(SharedResources.OeSound).PlayAudioSync();
                        // Chiusura 01/08/2008
                        // Chiusura 11/07/2007
                        table.DeselectAllCards();
                    }
                    else
                    {
                        // Modificato 27/06/2008
                        // Modificato 20/06/2008
                        if (this.selectedCarta != null)
                        {
                            // With nothing selected on the table, the card is placed on the table
                            // only when no capture exists. Otherwise the message is shown and the
                            // hand is unchanged.
                            if (combinations == 0)
                            {
                                // Chiusura 28/06/2008
                                table.TakeCard((Card)this.cardInHand[this.selectedIndex - 1]);
                                // Converts the one-based selectedIndex to the slot index. The same
                                // card is handed to the table first, so it is never held in two
                                // places.
                                this.rimuoviCartaDalleMani((short)(this.selectedIndex - 1));
                                this.selectedCarta = null;
                                // Modificato 16/06/2008
                                cardPlayed = true;
                                // Chiusura 16/06/2008
                                // Modificato 28/06/2008
                            }
                            else
                            {                                
                                MessageBox.Show( SharedResources.PossibleMatchText,
                                    SharedResources.MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                                    MessageBoxDefaultButton.Button1,  SharedResources.RightToLeftOptions());
                                System.Console.WriteLine( SharedResources.PossibleMatchText);
                                // Chiusura 28/06/2008
                            }
                        }
                        // Chiusura 20/06/2008
                        // Modificato 28/06/2008
                        // Chiusura 27/06/2008
                    }
                    // Modificato 29/06/2008
                    if (this.NumberOfCardsInHand == 0 && numberOfCardsOfOtherPlayer == 0)
                    {
                        // Checked after every branch, including refused moves, so the event fires
                        // whenever this hand and the other player's hand are both empty.
                        if (BothPlayersHaveNoCards != null)
                            this.BothPlayersHaveNoCards(this, new EventArgs());
                    }
                    // Chiusura 29/06/2008

                    // Modificato 16/06/2008
                    if (FinishedTurn != null)
                    {
                        // FinishedTurn is raised only when a card has actually left the hand.
                        if (cardPlayed)
                            FinishedTurn(this, new PlayerEventArgs(tookCards));
                    }
                    // Chiusura 16/06/2008

                }
            }
        }

        internal void TakeAllCardsFromTable(Table table)
        {
            // A null table is ignored.
            if (table != null)
            {
                // Prendo tutte le carte rimaste sul tavolo
                for (short i = 0; i < table.CardsOnTable.Count; i++)
                {
                    if (table.CardsOnTable[i] != null)
                    {
                        ((Card)table.CardsOnTable[i]).Selected = false;
                        // Leftover cards go through AddToTakenCards, so the Coins count, the seven
                        // flag and the per-suit slots include them. lastTakenCards and the sweep
                        // count are not touched.
                        this.AddToTakenCards((Card)table.CardsOnTable[i]);
                        table.CardsOnTable[i] = null;
                        table.FindCardContainer(i).ContainedCard = null;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is drawn while visible is false. Otherwise the three hand slots are drawn first,
        /// then the captured pile, then the optional strip of last captured cards.
        /// </summary>
        internal void Paint(Graphics graphic)
        {
            if (this.visible)
            {
                // Disegno le carte in mano
                this.paintCardContainer(graphic, this.Card1);
                this.paintCardContainer(graphic, this.Card2);
                this.paintCardContainer(graphic, this.Card3);

                this.takenCards.Paint(graphic);

                // Disegno le ultime carte prese
                if (this.showLastTakenCards)
                {
                    // Card i is drawn one image width further from the pile per step, at the
                    // pile's top edge. For example, with the pile at X = 500, a container width of
                    // 80 and 60-pixel cards: when hidden, cards go at 580, 640 and so on; when
                    // shown, at 420, 360 and so on.
                    for (short i = 0; i < this.lastTakenCards.Count; i++)
                    {
                        Image image = ((Card)this.lastTakenCards[i]).CardImage;
                        int x;
                        if (this.hideCardsInHand)
                            x = this.takenCards.Location.X + this.takenCards.Container.Width + image.Width * i;
                        else
                            x = this.takenCards.Location.X - this.takenCards.Container.Width - image.Width * i;
                        graphic.DrawImage(image, x, this.takenCards.Location.Y, image.Width, image.Height);
                    }
                }
            }
        }

        private void paintCardContainer(Graphics graphic, CardContainer container)
        {
            // An empty container draws nothing. A selected card always shows its face, even in a
            // hidden hand.
            if (container.ContainedCard != null)
            {
                // Le carte nascoste mostrano il retro, tranne quella selezionata
                if (this.hideCardsInHand && !container.ContainedCard.Selected)
                {
                    graphic.DrawImage(SharedResources.BackImage, container.Location.X, container.Location.Y,
                        SharedResources.BackImage.Width, SharedResources.BackImage.Height);
                }
                else
                {
                    container.ContainedCard.Paint(graphic, container.Location);
                }
            }
        }

        /// <summary>
        /// For each occupied hand slot, keeps its best combination by score and then by percentage,
        /// and compares the slots that have any. It acts only by raising CardHasBeenTurned for the
        /// table and hand positions of the chosen move; it never plays a card itself.
        /// </summary>
        internal void FindBestCard(Table table)
        {
            if (table != null)
            {
                ArrayList combinations1, combinations2, combinations3;
                short bestScore1, bestScore2, bestScore3, score;
                double percentage, bestPercentage1, bestPercentage2, bestPercentage3;
                bool hasCombination1 = false;
                bool hasCombination2 = false;
                bool hasCombination3 = false;
                bool selected = false;
                // Empty lists stand for empty hand slots, so a slot with no card counts as having
                // no combination.
                ArrayList bestCombination1 = new ArrayList();
                ArrayList bestCombination2 = new ArrayList();
                ArrayList bestCombination3 = new ArrayList();
                combinations1 = new ArrayList();
                combinations2 = new ArrayList();
                combinations3 = new ArrayList();

                // Cerco le prese possibili per ogni carta in mano
                if (this.cardInHand[0] != null)
                    combinations1 = table.GetAllCombinations((Card)this.cardInHand[0]);
                if (this.cardInHand[1] != null)
                    combinations2 = table.GetAllCombinations((Card)this.cardInHand[1]);
                if (this.cardInHand[2] != null)
                    combinations3 = table.GetAllCombinations((Card)this.cardInHand[2]);

                ArrayList combination;

                bestScore1 = 0;
                bestPercentage1 = 0d;
                // The first combination is always taken, because bestCombination1 starts empty.
                // After that, a combination wins only with a higher score, or an equal score and a
                // strictly higher percentage. Scores 2, 3, 3 with percentages 5, 1, 4 end on the
                // third combination.
                if (combinations1.Count > 0)
                {
                    hasCombination1 = true;
                    for (short i = 0; i < combinations1.Count; i++)
                    {
                        combination = (ArrayList)combinations1[i];
                        score = this.calcolaPunteggio(combination, table);
                        percentage = this.getPointsPercentages(combination);
                        // && binds tighter than ||, so the percentage only decides when the scores
                        // are equal.
                        if (score > bestScore1 || bestCombination1.Count == 0 || score == bestScore1 && percentage > bestPercentage1)
                        {
                            bestPercentage1 = percentage;
                            bestScore1 = score;
                            bestCombination1 = combination;
                        }
                    }
                }

                bestScore2 = 0;
                bestPercentage2 = 0d;
                if (combinations2.Count > 0)
                {
                    hasCombination2 = true;
                    for (short i = 0; i < combinations2.Count; i++)
                    {
                        combination = (ArrayList)combinations2[i];
                        score = this.calcolaPunteggio(combination, table);
                        percentage = this.getPointsPercentages(combination);
                        if (score > bestScore2 || bestCombination2.Count == 0 || score == bestScore2 && percentage > bestPercentage2)
                        {
                            bestPercentage2 = percentage;
                            bestScore2 = score;
                            bestCombination2 = combination;
                        }
                    }
                }

                bestScore3 = 0;
                bestPercentage3 = 0d;
                if (combinations3.Count > 0)
                {
                    hasCombination3 = true;
                    for (short i = 0; i < combinations3.Count; i++)
                    {
                        combination = (ArrayList)combinations3[i];
                        score = this.calcolaPunteggio(combination, table);
                        percentage = this.getPointsPercentages(combination);
                        if (score > bestScore3 || bestCombination3.Count == 0 || score == bestScore3 && percentage > bestPercentage3)
                        {
                            bestPercentage3 = percentage;
                            bestScore3 = score;
                            bestCombination3 = combination;
                        }
                    }
                }

                // Nessuna presa possibile: gioco la prima carta in mano
                if (!hasCombination1 && !hasCombination2 && !hasCombination3)
                {
                    // No slot can capture, so the move is the first occupied slot, reported
                    // one-based as a Hand position. An empty hand raises nothing.
                    for (short i = 0; i < this.cardInHand.Count; i++)
                    {
                        if (this.cardInHand[i] != null)
                        {
                            if (CardHasBeenTurned != null)
                                CardHasBeenTurned(this, new CardEventArgs((short)(i + 1), FromWhere.Hand));
                            return;
                        }
                    }
                    return;
                }

                if (hasCombination1 && hasCombination2 && hasCombination3)
                {
                    // With all three slots able to capture, a single card with the highest score
                    // wins outright.
                    if (bestScore1 > bestScore2 && bestScore1 > bestScore3)
                    {
                        this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        selected = true;
                    }
                    if (bestScore2 > bestScore1 && bestScore2 > bestScore3 && !selected)
                    {
                        this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        selected = true;
                    }
                    if (bestScore3 > bestScore1 && bestScore3 > bestScore2 && !selected)
                    {
                        this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                        selected = true;
                    }
                    // With all three scores equal, a strictly highest percentage wins. If the top
                    // percentages tie, nothing is picked here and the pair checks below decide.
                    if (bestScore1 == bestScore2 && bestScore2 == bestScore3 && !selected)
                    {
                        if (bestPercentage1 > bestPercentage2 && bestPercentage1 > bestPercentage3)
                        {
                            this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                            selected = true;
                        }
                        if (bestPercentage2 > bestPercentage1 && bestPercentage2 > bestPercentage3)
                        {
                            this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                            selected = true;
                        }
                        if (bestPercentage3 > bestPercentage1 && bestPercentage3 > bestPercentage2)
                        {
                            this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                            selected = true;
                        }
                    }
                }
                else
                {
                    // With only one slot able to capture, that slot's combination is used.
                    if (hasCombination1 && !hasCombination2 && !hasCombination3 && !selected)
                    {
                        this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        selected = true;
                    }
                    if (!hasCombination1 && hasCombination2 && !hasCombination3 && !selected)
                    {
                        this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        selected = true;
                    }
                    if (!hasCombination1 && !hasCombination2 && hasCombination3 && !selected)
                    {
                        this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                        selected = true;
                    }
                    if (hasCombination1 && hasCombination2 && !hasCombination3 && !selected)
                    {
                        // With two slots able to capture, the higher score wins and a score tie
                        // goes to the higher percentage. On equal percentages slot 1 wins over 2
                        // or 3, while in the 2-and-3 case slot 3 wins.
                        if (bestScore1 > bestScore2)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        else if (bestScore1 != bestScore2)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        else if (bestPercentage1 >= bestPercentage2)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        else
                            this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        selected = true;
                    }
                    if (hasCombination1 && !hasCombination2 && hasCombination3 && !selected)
                    {
                        if (bestScore1 > bestScore3)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        else if (bestScore1 != bestScore3)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                        else if (bestPercentage1 >= bestPercentage3)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        else
                            this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                        selected = true;
                    }
                    if (!hasCombination1 && hasCombination2 && hasCombination3 && !selected)
                    {
                        if (bestScore3 > bestScore2)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                        else if (bestScore3 != bestScore2)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        else if (bestPercentage3 >= bestPercentage2)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                        else
                            this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        selected = true;
                    }
                }

                // Parità tra due carte: decide la percentuale
                if (!selected)
                {
                    // Only reached when all three slots can capture and no single winner was
                    // found. For example, scores 2, 2, 1 compare slots 1 and 2, scores 1, 2, 2
                    // compare slots 2 and 3, and scores 2, 1, 2 compare slots 1 and 3. Three equal
                    // scores use the 1-and-2 pair.
                    if (bestScore1 == bestScore2 && hasCombination1 && hasCombination2)
                    {
                        if (bestPercentage1 >= bestPercentage2)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        else
                            this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        return;
                    }
                    if (bestScore3 == bestScore2 && hasCombination3 && hasCombination2)
                    {
                        if (bestPercentage2 >= bestPercentage3)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination2, table);
                        else
                            this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                        return;
                    }
                    if (bestScore3 == bestScore1 && hasCombination3 && hasCombination1)
                    {
                        if (bestPercentage1 >= bestPercentage3)
                            this.selezionaLaCombinazioneSulTavolo(bestCombination1, table);
                        else
                            this.selezionaLaCombinazioneSulTavolo(bestCombination3, table);
                    }
                }
            }
        }

        private short calcolaPunteggio(ArrayList comb, Table table)
        {
            // Awards one point for each test the combination passes, giving 0 to 5. The tests are:
            // the combination holds one more card than the table; it contains the 7 of Coins;
            // Coins would pass 5; the simulated per-suit total would pass 78; the captured pile
            // would pass 20 cards.
            short score = 0;
            // Scopa
            if (table.NumberOfCardsOnTable == comb.Count - 1)
                score++;
            if (findSettoro(comb))
                score++;
            if (this.controllaPerDenari(comb))
                score++;
            if (this.controllaPerPrimera(comb))
                score++;
            // Carte a lungo
            if (comb.Count + this.TakenCards.Deck.Count > 20)
                score++;
            return score;
        }

        private void rimuoviCartaDalleMani(short index)
        {
            // The slot and its container are cleared together so the hand and the drawing stay in
            // step.
            this.cardInHand[index] = null;
            this.findCardContainer(index).ContainedCard = null;
        }

        private CardContainer findCardContainer(short i)
        {
            // Takes a zero-based slot index. Any other value returns null, which the callers here
            // then dereference.
            switch (i)
            {
                case 0:
                    return this.Card1;
                case 1:
                    return this.Card2;
                case 2:
                    return this.Card3;
                default:
                    return null;
            }
        }

        private ArrayList simulaPrimera(ArrayList comb)
        {
            // Clone makes a shallow copy, so the simulated list can change while the real per-suit
            // slots stay untouched. The rule is the same as in AddToTakenCards, including keeping
            // the stored card on a tie.
            ArrayList simulated = (ArrayList)this.cardsInPrime.Clone();
            for (short i = 0; i < comb.Count; i++)
            {
                Card card = (Card)comb[i];
                if (simulated[(short)card.CardSuit] != null)
                {
                    if (((Card)simulated[(short)card.CardSuit]).ValueInPrime() < card.ValueInPrime())
                        simulated[(short)card.CardSuit] = card;
                }
                else
                {
                    simulated[(short)card.CardSuit] = card;
                }
            }
            return simulated;
        }

        private double calcolaPercentualeMiglioramentoPrimera(ArrayList comb)
        {
            ArrayList simulated = this.simulaPrimera(comb);
            // The arithmetic is integer until the final conversion to double, so the fraction is
            // dropped. For example, a gain of 10 gives 780 / 100 = 7, and a gain of 1 gives 0.
            return (CalculatePointsInPrime(simulated) - CalculatePointsInPrime(this.cardsInPrime)) * 78 / 100;
        }

        private bool controllaPerPrimera(ArrayList comb)
        {
            ArrayList simulated = this.simulaPrimera(comb);
            // True when the simulated total of the best per-suit cards is above 78.
            return CalculatePointsInPrime(simulated) > 78;
        }

        private bool controllaPerDenari(ArrayList comb)
        {
            short counter = 0;
            for (short i = 0; i < comb.Count; i++)
            {
                if (((Card)comb[i]).CardSuit == Suit.Coins)
                    counter++;
            }
            // For example, 4 Coins already captured plus 2 in the combination gives 6, which is
            // above 5.
            return this.coins + counter > 5;
        }

        private double getPointsPercentages(ArrayList comb)
        {
            // Adds three parts. Each Coins card scores 10 while the Coins count is at most 5. Each
            // card scores 0.025 while the pile holds at most 20 cards. The per-suit gain counts
            // while the current total is at most 78. A three-card combination with one Coins card,
            // 3 Coins captured, a 10-card pile and no per-suit gain gives 10.075.
            double coinsPercentage = 0d;
            double cardsPercentage = 0d;
            double primePercentage = 0d;
            if (this.coins <= 5)
            {
                for (short i = 0; i < comb.Count; i++)
                {
                    if (((Card)comb[i]).CardSuit == Suit.Coins)
                        coinsPercentage += 10d;
                }
            }
            if (this.TakenCards.Deck.Count <= 20)
                cardsPercentage += comb.Count * 0.025;
            if (CalculatePointsInPrime(this.cardsInPrime) <= 78)
                primePercentage = this.calcolaPercentualeMiglioramentoPrimera(comb);
            return coinsPercentage + cardsPercentage + primePercentage;
        }

        private static bool findSettoro(ArrayList comb)
        {
            // The loop keeps running after a match, which does not change the result.
            bool found = false;
            for (short i = 0; i < comb.Count; i++)
            {
                Card card = (Card)comb[i];
                if (card.CardValue == 7 && card.CardSuit == Suit.Coins)
                    found = true;
            }
            return found;
        }

        /// <summary>
        /// Matches by value and suit, not by reference. One event is raised per matching pair, with
        /// a one-based position and its source, and nothing is raised when no handler is attached.
        /// </summary>
        private void selezionaLaCombinazioneSulTavolo(ArrayList comb, Table t)
        {
            // Seleziono le carte sul tavolo...
            for (short i = 0; i < t.CardsOnTable.Count; i++)
            {
                if (t.CardsOnTable[i] != null)
                {
                    Card tableCard = (Card)t.CardsOnTable[i];
                    for (short j = 0; j < comb.Count; j++)
                    {
                        Card combCard = (Card)comb[j];
                        if (tableCard.CardValue == combCard.CardValue && tableCard.CardSuit == combCard.CardSuit && CardHasBeenTurned != null)
                            CardHasBeenTurned(this, new CardEventArgs((short)(i + 1), FromWhere.Table));
                    }
                }
            }
            // ... e quella in mano
            for (short i = 0; i < this.cardInHand.Count; i++)
            {
                // The same matching is applied to the hand, so the hand card of the combination is
                // reported after its table cards.
                if (this.cardInHand[i] != null)
                {
                    Card handCard = (Card)this.cardInHand[i];
                    for (short j = 0; j < comb.Count; j++)
                    {
                        Card combCard = (Card)comb[j];
                        if (handCard.CardValue == combCard.CardValue && handCard.CardSuit == combCard.CardSuit && CardHasBeenTurned != null)
                            CardHasBeenTurned(this, new CardEventArgs((short)(i + 1), FromWhere.Hand));
                    }
                }
            }
        }

        public void Dispose()
        {
            // Disposes the cards still held in the hand and in the last capture, then both piles
            // and the three containers. Each is checked for null first.
            if (this.cardInHand != null)
            {
                foreach (Card card in this.cardInHand)
                {
                    if (card != null)
                        card.Dispose();
                }
            }
            if (this.lastTakenCards != null)
            {
                foreach (Card card in this.lastTakenCards)
                {
                    if (card != null)
                        card.Dispose();
                }
            }
            if (this.takenCards != null)
                this.takenCards.Dispose();
            if (this.deck != null)
                this.deck.Dispose();
            if (this.card1 != null)
                this.card1.Dispose();
            if (this.card2 != null)
                this.card2.Dispose();
            if (this.card3 != null)
                this.card3.Dispose();
        }

        #region Events

        // Modificato 16/06/2008        
        internal event PlayerEventHandler FinishedTurn;
        /// <summary>
        /// The event is invoked without a null check, so this throws when no handler is attached.
        /// PlayCard raises FinishedTurn directly after its own null check.
        /// </summary>
        protected virtual void OnFinishedTurn(PlayerEventArgs e)
        {
            FinishedTurn(this, e);
        }

        // Modificato 21/06/2008
        protected event PlayerEventHandler HideLastTakenCards;
        protected virtual void OnHideLastTakenCards(PlayerEventArgs e)
        {
            // Also invoked without a null check; it needs a handler attached before it is called.
            this.HideLastTakenCards(this, e);
        }
        // Chiusura 21/06/2008



        // Chiusura 16/06/2008

        // Modificato 22/07/2007
        // Modificato 16/06/2008
        internal event CardEventHandler CardHasBeenTurned;
        // Modificato 16/06/2008
        protected virtual void OnCardHasBeenTurned(CardEventArgs e)
        {
            // Needs a handler attached. FindBestCard and selezionaLaCombinazioneSulTavolo check
            // for one themselves before raising.
            CardHasBeenTurned(this, e);
        }
        // Chiusura 16/06/2008

        // Chiusura 22/07/2007

        // Modificato 29/06/2008
        internal event EventHandler BothPlayersHaveNoCards;
        internal virtual void OnBothPlayersHaveNoCards(EventArgs e)
        {
            // Needs a handler attached. PlayCard checks for one before raising this event itself.
            this.BothPlayersHaveNoCards(this, e);
        }
        // Chiusura 29/06/2008

        #endregion
    }
}
