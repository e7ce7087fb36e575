using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Globalization;
using System.Threading;

namespace Sweep
{
    /// <summary>
    /// Classe Options.
    /// Rappresenta le opzioni selezionabili per una partita.
    /// </summary>
    internal class Options
    {
        #region Fields

        /// <summary>
        /// Scopone scientifico, o con un settebello da 
        /// aggiungere al punteggio per decretare il cappotto.
        /// true se il gioco utilizzato per il punteggio è lo scopone scientifico,
        /// false se il gioco utilizzato per il punteggio è lo scopone scientifico 
        /// con l'aggiunta di un settebello. 
        /// </summary>
        static bool sevenNil;
        
        /// <summary>
        /// Nome del giocatore umano di default.
        /// </summary>
        static string playerName = "Player1";

        /// <summary>
        /// Numero di partite giocate durante l'esecuzione del gioco.
        /// </summary>
        static int gamesPlayed;

        /// <summary>
        /// Numero di partite vinte durante l'esecuzione del gioco.
        /// </summary>
        static int gamesWon;

        /// <summary>
        /// L'utente vuole vedere le ultime carte prese.
        /// True, se l'utente vuole visualizzare le ultime carte prese dai giocatori.
        /// False, altrimenti.
        /// </summary>
        static bool viewLastTakenCards;

        /// <summary>
        /// Chiave di Encrypt/Decrypt.
        /// </summary>
        static string cryptokey = "CHANGEME";

        /// <summary>
        /// Vettore di inizializzazione di Encrypt/Decrypt.
        /// </summary>
        static string cryptoIv = "IV_VALUE";

        /// <summary>
        /// Thread di caricamento delle opzioni.
        /// Necessario per la comunicazione tra thread diversi.
        /// Questo thread viene costantemente aperto e chiuso a 
        /// seconda delle necessità.
        /// </summary>
        static Thread optionsLoadingThread;

        /// <summary>
        /// Percorso della chiave del Registry nel quale salvare le opzioni.
        /// </summary>
        static string registryPath = "TorvoVex\\Scopa";



        #endregion

        #region Crypto Methods
        /// <summary>
        /// Cripta la stringa passata in parametro.
        /// </summary>
        /// <param name="stringToEncrypt">Stringa del nome del giocatore.</param>
        /// <returns>Stringa criptata.</returns>
        static string encrypt(string stringToEncrypt)
        {
            // Key and IV are the UTF-16 bytes of the two fields, two bytes per character, so their
            // lengths must stay valid sizes for TripleDES or CreateEncryptor throws.
            UnicodeEncoding encoding = new UnicodeEncoding(); // Inizializzo l'Encoding
            byte[] key = encoding.GetBytes(cryptokey);
            byte[] iv = encoding.GetBytes(cryptoIv);
            // UnicodeEncoding gives two bytes per character, so a five-letter name such as "Alice"
            // becomes 10 bytes before padding to whole 8-byte blocks.
            byte[] bytesToEncrypt = encoding.GetBytes(stringToEncrypt);
            MemoryStream memstr = new MemoryStream();
            TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
            CryptoStream cryptostream = new CryptoStream(memstr, provider.CreateEncryptor (key,iv), CryptoStreamMode.Write);
            cryptostream.Write(bytesToEncrypt, 0, bytesToEncrypt.Length);
            // FlushFinalBlock writes the last padded block; without it the output is short and
            // decrypt fails on the padding.
            cryptostream.FlushFinalBlock();
            // The ciphertext is stored as Base64 text so it fits in a registry string value.
            return Convert.ToBase64String(memstr.ToArray());
        }

        /// <summary>
        /// Decripta la stringa passata in parametro.
        /// </summary>
        /// <param name="stringToDecrypt">Stringa del nome del giocatore.</param>
        /// <returns>Stringa decriptata.</returns>
        static string decrypt(string stringToDecrypt)
        {
            // Key, IV and encoding must match encrypt exactly, or the padding check fails and the
            // read throws.
            UnicodeEncoding encoding = new UnicodeEncoding(); // Inizializzo l'Encoding
            byte[] key = encoding.GetBytes(cryptokey);
            byte[] iv = encoding.GetBytes(cryptoIv);
            // A value that is not valid Base64 throws FormatException here, which the callers in
            // Load catch.
            byte[] bytesToDecrypt = Convert.FromBase64String(stringToDecrypt);
            MemoryStream memstr = new MemoryStream();
            TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
            CryptoStream cryptostream = new CryptoStream(memstr, provider.CreateDecryptor (key, iv), CryptoStreamMode.Write);
            cryptostream.Write(bytesToDecrypt, 0, bytesToDecrypt.Length);
            cryptostream.FlushFinalBlock();
            // The plain bytes are read back as UTF-16, the same encoding encrypt used.
            return encoding.GetString(memstr.ToArray());
        }




        #endregion

        #region Constructors

        /// <summary>
        /// Private constructor: every member in use is static, so no instance is ever created.
        /// </summary>
        private Options() { }

        #endregion

        #region Events

        /// <summary>
        /// Evento che viene sollevato quando tutte le
        /// opzioni sono state caricate.
        /// </summary>
        protected event EventHandler OptionsLoaded;

        

        #endregion

        #region Overridable Methods

        /// <summary>
        /// Invoca l'evento OptionsLoaded.
        /// </summary>
        /// <param name="e">Argomenti dell'evento.</param>
        protected virtual void OnOptionsLoaded(EventArgs e)
        {
            // Throws NullReferenceException when no handler is attached, because the event is not
            // checked for null.
            OptionsLoaded(this, e);
        }



        #endregion

        #region Properties

        /// <summary>
        /// Scopone scientifico, o scopone scientifico con l'aggiunta di 
        /// un settebello al punteggio per decretare il cappotto.
        /// </summary>
        /// <returns>true se il gioco utilizzato per il punteggio è lo scopone scientifico,
        /// false se il gioco utilizzato per il punteggio è lo scopone scientifico 
        /// con l'aggiunta di un settebello.</returns>
        internal static bool SevenNil
        {
            get
            {
                return sevenNil;
            }
            set
            {
                sevenNil = value;
            }
        }

        /// <summary>
        /// Flag per visualizzare le ultime carte prese, in seguito
        /// ad un periodo di inattività da parte dell'utente.
        /// </summary>
        internal static bool ViewLastTakenCards
        {
            get
            {
                return viewLastTakenCards;
            }
            set
            {
                viewLastTakenCards = value;
            }
        }

        /// <summary>
        /// Nome del giocatore umano di default.
        /// </summary>
        internal static string PlayerName
        {
            get
            {
                return playerName;
            }
            set
            {
                playerName = value;
            }
        }

        /// <summary>
        /// Numero di partite giocate durante l'esecuzione del gioco.
        /// </summary>
        internal static int GamesPlayed
        {
            get
            {
                return gamesPlayed;
            }
            set
            {
                gamesPlayed = value;
            }
        }

        /// <summary>
        /// Numero di partite vinte durante l'esecuzione del gioco.
        /// </summary>
        internal static int GamesWon
        {
            get
            {
                return gamesWon;
            }
            set
            {
                gamesWon = value;
            }
        }



        #endregion

        #region Internal Static Methods

        /// <summary>
        /// Salva le opzioni nel registry.
        /// </summary>
        internal static void Save()
        {
            // Posso aprirla direttamente se non esiste la creo e la inizializzo!
            RegistryKey rk = Registry.CurrentUser.CreateSubKey(registryPath);
            // Each value is turned into text and encrypted, so Load must parse it back with the
            // same format.
            rk.SetValue("cappotto", encrypt(sevenNil.ToString()));
            // playerName must not be null here, because encrypt throws on null before the name is
            // written.
            rk.SetValue("playerName", encrypt(playerName));
            // Counters are written with the invariant culture so that Int32.Parse in Load reads
            // them the same on any locale.
            rk.SetValue("partiteGiocate", encrypt(gamesPlayed.ToString(CultureInfo.InvariantCulture)));
            rk.SetValue("partiteVinte", encrypt(gamesWon.ToString(CultureInfo.InvariantCulture)));
            // Boolean.ToString writes "True" or "False", which Boolean.Parse in Load accepts.
            rk.SetValue("ultimaPresa", encrypt(viewLastTakenCards.ToString()));
            rk.Close();
        }

        /// <summary>
        /// Inizia a caricare le opzioni.
        /// </summary>
        internal static void StartLoad()
        {
            // Load runs on a separate thread; the static fields hold their old values until it
            // finishes and nothing here waits for it.
            optionsLoadingThread = new Thread(new ThreadStart(Load));
            optionsLoadingThread.Name = "Loading Options";
            optionsLoadingThread.Start();
        }

        /// <summary>
        /// Carica le opzioni dal registry.
        /// </summary>
        protected static void Load()
        {
            // OpenSubKey returns null when the key is absent, and then every field keeps its
            // current value.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(registryPath);
            /* Se non esiste la chiave di Registry le opzioni
             * restano ai valori iniziali dei campi
             */
            if (rk != null)
            {
                // Each value is read in its own try, so one bad entry falls back to its default
                // without stopping the others.
                try
                {
                    if ((rk.GetValue("cappotto") != null))
                    {
                        // A value that decrypts to nothing readable, or fails the padding check,
                        // falls back to false like the other failures caught below.
                        sevenNil = Boolean.Parse(decrypt(rk.GetValue("cappotto").ToString()));
                    }
                    else
                    {
                        sevenNil = false;
                    }
                }
                catch (FormatException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }
                catch (ArgumentNullException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }
                catch (System.ObjectDisposedException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }
                catch (System.Security.SecurityException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }
                catch (IOException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }
                catch (ArgumentException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }
                catch (CryptographicException ex)
                {
                    sevenNil = false;
                    Console.WriteLine(ex.Message);
                }

                // The default name is "Player1" whether the value is absent or cannot be read or
                // decrypted.
                try
                {
                    if ((rk.GetValue("playerName") != null))
                    {
                        // This block ends with catch Exception, so any decrypt or parse failure
                        // falls back to the default.
                        playerName = decrypt(rk.GetValue("playerName").ToString());
                    }
                    else
                    {
                        playerName = "Player1";
                    }
                }
                catch (System.Security.SecurityException ex)
                {
                    playerName = "Player1";
                    Console.WriteLine(ex.Message);
                }
                catch (System.ObjectDisposedException ex)
                {
                    playerName = "Player1";
                    Console.WriteLine(ex.Message);
                }
                catch (IOException ex)
                {
                    playerName = "Player1";
                    Console.WriteLine(ex.Message);
                }
                catch (ArgumentException ex)
                {
                    playerName = "Player1";
                    Console.WriteLine(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    playerName = "Player1";
                    Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    playerName = "Player1";
                    Console.WriteLine(ex.Message);
                }

                try
                {
                    if ((rk.GetValue("partiteGiocate") != null))
                    {
                        // The counters are parsed with the invariant culture, matching Save; a bad
                        // or overflowing number falls back to 0.
                        gamesPlayed = Int32.Parse(decrypt(rk.GetValue("partiteGiocate").ToString()), CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        gamesPlayed = 0;
                    }
                }
                catch (System.Security.SecurityException ex)
                {
                    gamesPlayed = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (System.ObjectDisposedException ex)
                {
                    gamesPlayed = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (IOException ex)
                {
                    gamesPlayed = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (ArgumentException ex)
                {
                    gamesPlayed = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    gamesPlayed = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    gamesPlayed = 0;
                    Console.WriteLine(ex.Message);
                }

                try
                {
                    if ((rk.GetValue("partiteVinte") != null))
                    {
                        gamesWon = Int32.Parse(decrypt(rk.GetValue("partiteVinte").ToString()), CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        gamesWon = 0;
                    }
                }
                catch (System.Security.SecurityException ex)
                {
                    gamesWon = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (System.ObjectDisposedException ex)
                {
                    gamesWon = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (IOException ex)
                {
                    gamesWon = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (ArgumentException ex)
                {
                    gamesWon = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    gamesWon = 0;
                    Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    gamesWon = 0;
                    Console.WriteLine(ex.Message);
                }

                try
                {
                    if ((rk.GetValue("ultimaPresa") != null))
                    {
                        // An unreadable flag leaves the last-taken-cards view off.
                        viewLastTakenCards = Boolean.Parse(decrypt(rk.GetValue("ultimaPresa").ToString()));
                    }
                    else
                    {
                        viewLastTakenCards = false;
                    }
                }
                catch (System.Security.SecurityException ex)
                {
                    viewLastTakenCards = false;
                    Console.WriteLine(ex.Message);
                }
                catch (System.ObjectDisposedException ex)
                {
                    viewLastTakenCards = false;
                    Console.WriteLine(ex.Message);
                }
                catch (IOException ex)
                {
                    viewLastTakenCards = false;
                    Console.WriteLine(ex.Message);
                }
                catch (ArgumentException ex)
                {
                    viewLastTakenCards = false;
                    Console.WriteLine(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    viewLastTakenCards = false;
                    Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    viewLastTakenCards = false;
                    Console.WriteLine(ex.Message);
                }
                rk.Close();
            }
        }

        /// <summary>
        /// Resetta le opzioni.
        /// </summary>    
        internal static void Reset()
        {
            // Only the statistics are cleared; the other options keep their values and are saved
            // again unchanged.
            gamesPlayed = 0;
            gamesWon = 0;
            // Save writes all five values, so playerName must already be set.
            Save();
        }



        #endregion

    }
}
