using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Sweep
{
    /// <summary>
    /// I semi, nell'ordine delle lettere B, C, D, S delle immagini.
    /// </summary>
    internal enum Suit { Clubs, Cups, Coins, Swords }

    /// <summary>
    /// Classe Card.
    /// Rappresenta una carta da gioco.
    /// </summary>
    internal sealed class Card : IDisposable
    {
        #region Fields
        /// <summary>
        /// Valore della carta.
        /// </summary>
        /// <returns>Short rappresentante il valore della carta.</returns>
        private short cardValue;

        /// <summary>
        /// Seme della carta.
        /// </summary>
        /// <returns>Enumerativo rappresentante il seme della carta.</returns>
        private Suit cardSuit;

        /// <summary>
        /// Determina se la carta è selezionata, o meno.
        /// True se è selezionata, false altrimenti.
        /// </summary>
        private bool selected;

        /// <summary>
        /// Immagine della carta.
        /// </summary>
        private Image cardImage;

        /// <summary>
        /// Gestisce gli attributi dell'immagine selezionata.
        /// </summary>
        private ImageAttributes selectedCardImageAttributes;


        #endregion

        #region Constructors
        internal Card(short value, Suit suit, Image image)
        {
            this.cardValue = value;
            this.cardSuit = suit;
            // The image is kept by reference and Dispose releases it, so the Card becomes its
            // owner.
            this.cardImage = image;
            // Creo l'attributo della selezione delle immagini
            ColorMatrix selectionCardColorMatrix = new ColorMatrix(
                     new float[][] 
                        {
                            new float[] {1, 0, 0, 0, 0},
                            new float[] {0, 1, 0, 0, 0},
                            new float[] {0, 0, 1, 0, 0},
                            new float[] {0, 0, 0, .35f, 0},
                            new float[] {0, 0, 0, 0, 1}
                        });

            // One faded-draw attribute is built per card and released in Dispose.
            selectedCardImageAttributes = new ImageAttributes();
            selectedCardImageAttributes.SetColorMatrix(selectionCardColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Default);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Valore della carta.
        /// </summary>
        internal short CardValue
        {
            get
            {
                return cardValue;
            }
        }

        /// <summary>
        /// Flag per determinare la selezione di una carta.
        /// </summary>
        internal bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }

        /// <summary>
        /// Seme della carta.
        /// </summary>
        internal Suit CardSuit
        {
            get
            {
                return cardSuit;
            }
        }

        /// <summary>
        /// Figura della carta.
        /// </summary>
        internal Image CardImage
        {
            get
            {
                return cardImage;
            }
            set
            {
                cardImage = value;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Calcolo del valore con il Gioco della Prime.
        /// </summary>
        /// <returns>short rappresentante il valore della carta, con le regole del gioco della Prime.</returns>
        internal short ValueInPrime()
        {
            // Values outside 1..10 leave the result at 0.
            short result = 0; // Inizializzo a zero
            switch (cardValue)
            {
                // Prime values: ace 16, two to five equal value plus ten (for example 4 gives 14),
                // six 18, seven 21, and the court cards 8 to 10 give 10.
                case 1:
                    result = 16;
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                    result = (short)(cardValue + 10);
                    break;
                case 6:
                    result = 18;
                    break;
                case 7:
                    result = 21;
                    break;
                case 8:
                case 9:
                case 10:
                    result = 10;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Disegna la carta passata in parametro.
        /// </summary>
        /// <param name="graphic">Graphics su cui disegnare la carta.</param>
        /// <param name="location">Coordinate del punto della carta.</param>
        internal void Paint(Graphics graphic, Point location)
        {
            // With a null Graphics nothing is drawn and no exception is thrown.
            if (graphic != null)
            {
                // The card is drawn at its own image size; cardImage must not be null or already
                // disposed.
                graphic.DrawImage(cardImage, location.X, location.Y, cardImage.Width, cardImage.Height);
                if (selected)
                {
                    // For a selected card, the selection bitmap is drawn over the card at 35%
                    // alpha, taken from the matrix, so the card stays visible under it.
                    graphic.DrawImage(SharedResources.CardSelection, // bmp per la selezione
                        new Rectangle(location.X, location.Y, SharedResources.CardSelection.Width, SharedResources.CardSelection.Height),//destrectangle
                        0, 0,// coordinate Sorgente
                        SharedResources.CardSelection.Width, SharedResources.CardSelection.Height,//Larghezza e Altezza della bitmap 
                        GraphicsUnit.Pixel,//Quello di default 
                        selectedCardImageAttributes);//attributi
                }
            }
        }

        #endregion
        #region IDisposible Members

        /// <summary>
        /// Metodo di implementazione per la disposizione delle risorse.
        /// </summary>
        public void Dispose()
        {
            // ImageAttributes and the image are both released here; after this the Card must not
            // be painted again.
            if (selectedCardImageAttributes != null)
            {
                selectedCardImageAttributes.Dispose();
            }

            if (cardImage != null)
            {
                cardImage.Dispose();
            }
        }

        #endregion
    }
}
