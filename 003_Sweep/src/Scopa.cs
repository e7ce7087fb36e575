/*
 * Runs a two-player card game window in which the person plays the lower hand (Player2) with the
 * mouse and the computer plays the upper hand (Player1) on a worker thread. Main sets the culture,
 * fetches ClickOnce language files, shows a splash and opens the form; loading the form reads
 * card-deck plugins from the configuration into a menu and applies the first one. The game objects
 * are built on the first new-game command, and the end of the card-mixing sound reveals the deck
 * and sets Initialized, which gates painting and mouse handling. Turns pass through events: the
 * person's finished turn, or a deal in which the person is dealer, starts the computer thread,
 * which hands its choice and play back to the window thread through Invoke.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Deployment.Application;
using Sweep.Plugins;
using System.Configuration;
using System.Globalization;
using System.Resources;

namespace Sweep
{
	/// <summary>
	/// Raised by a Player when its turn ends; the handlers use the arguments to record who last
	/// took cards.
	/// </summary>
	internal delegate void PlayerEventHandler(object sender, PlayerEventArgs e);
	
	/// <summary>
	/// TookCards is true when the finished turn took cards from the table, and only then is the
	/// player stored as LastPlayerThatTookCards.
	/// </summary>
	internal class PlayerEventArgs : System.EventArgs
	{
		private bool tookCards;
		internal bool TookCards
		{
			get { return tookCards; }
			set { tookCards = value; }
		}
		internal PlayerEventArgs(bool tookCards)
		{
			this.TookCards = tookCards;
		}
	}

	/// <summary>
	/// Raised when the computer's player turns a card, so the window can select it visibly on its
	/// own thread.
	/// </summary>
	internal delegate void CardEventHandler(object sender,CardEventArgs e);

	/// <summary>
	/// Where a turned card lies: on the table or in the player's hand.
	/// </summary>
	internal enum FromWhere { Table, Hand }
	
	/// <summary>
	/// CardId is the same slot number that SelectCard receives on the hand or on the table, as
	/// FromWhere says.
	/// </summary>
	internal class CardEventArgs : System.EventArgs
	{
		private short cardId;
		private FromWhere fromWhere;
		internal short CardId
		{
			get { return cardId; }
			set { cardId = value; }
		}

		internal FromWhere FromWhere
		{
			get { return fromWhere; }
			set { fromWhere = value; }
		}

		internal CardEventArgs(short cardId, FromWhere fromWhere)
		{
			this.CardId = cardId;
			this.FromWhere = fromWhere;
		}
	}
    
	/// <summary>
	/// Main window that owns the game objects, forwards mouse clicks to hand and table slots, and
	/// coordinates the computer's turns with the person's.
	/// </summary>
	internal class Form1 : System.Windows.Forms.Form
	{		
		/// <summary>
		/// Static so Dispose can release the about-box splash no matter which instance created it;
		/// it is made lazily on first use.
		/// </summary>
		public static Splash splashScreen;

		private Player player1;
		private Player player2;
		private Table Iltavolo;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private Game Lapartita;
		/// <summary>
		/// Turns true only when the first mixing sound ends; until then Paint draws nothing and
		/// every mouse handler ignores input.
		/// </summary>
		private bool Initialized = false;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem6;
		private Settings pannelloOpzioni;
		private System.Windows.Forms.MenuItem menuItem7;
        private Stats pannelloStats;
		
		private Sound mixingCardSound;
		/// <summary>
		/// Holds only the most recently started computer turn; each computerThink call replaces it,
		/// and the click handlers test it to keep the person from playing while the computer is
		/// busy.
		/// </summary>
		private Thread computerThinkingThread;
        private MenuItem DecksMenu;
        Sweep.Plugins.PluginCollection pluginCollection;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.DecksMenu = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.DecksMenu,
            this.menuItem4});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem2,
																					   this.menuItem8,
																					   this.menuItem6,
																					   this.menuItem3});
			resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			resources.ApplyResources(this.menuItem2, "menuItem2");
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 1;
			resources.ApplyResources(this.menuItem8, "menuItem8");
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			resources.ApplyResources(this.menuItem6, "menuItem6");
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 3;
			resources.ApplyResources(this.menuItem3, "menuItem3");
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // DecksMenu
            // 
            resources.ApplyResources(this.DecksMenu, "DecksMenu");
            this.DecksMenu.Index = 1;
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem5,
            this.menuItem7});
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 0;
            resources.ApplyResources(this.menuItem5, "menuItem5");
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            resources.ApplyResources(this.menuItem7, "menuItem7");
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// Form1
            // 
            resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.DarkRed ;
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}

        /// <summary>
        /// Copies localized strings into static SharedResources so game classes can read them
        /// without a form. It must run after InitializeComponent, because MessageCaption copies the
        /// form Text that ApplyResources has set.
        /// </summary>
        private void InitSharedResources()
        {
            ResourceManager rm =
                     new ResourceManager(typeof(Form1));

            SharedResources.RightToLeftSetting = this.RightToLeft;
            SharedResources.PossibleMatchText = rm.GetString("possibleMatchText");
            SharedResources.SameValueText = rm.GetString("sameValueText");
            SharedResources.MessageCaption = this.Text;
            SharedResources.NewGameText = rm.GetString("startNewGameText");
            SharedResources.ComputerText = rm.GetString("computerText");
            SharedResources.WonText = rm.GetString("wonText");
            SharedResources.CappottoText = rm.GetString("cappottoText");
            SharedResources.AreYouSureText = rm.GetString("areYouSureText");
            SharedResources.CardTurningSound = rm.GetString("turnCardSound");
            SharedResources.OeSound = rm.GetString("oeSound");
            SharedResources.ScopaSound = rm.GetString("scopaSound");
            SharedResources.HelpFile = rm.GetString("helpFile");
        }
		
		protected Form1()
		{
			// Turns a possibly neutral culture into a specific one before the resources are
			// applied, so number and text formats resolve for a concrete region.
			Thread.CurrentThread.CurrentCulture =
                CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

			InitializeComponent();
            InitSharedResources();
			// Everything is drawn in Form1_Paint, and double buffering with all painting done in
			// WM_PAINT keeps frequent Invalidate calls from flickering.
			this.SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(splashScreen!=null)
				splashScreen.Dispose();
			if(pannelloOpzioni!=null)
				pannelloOpzioni.Dispose();
			if(pannelloStats!=null)
				pannelloStats.Dispose();
			// The plugin's resource manager is only dropped here, while the cached back image is
			// disposed.
			if(SharedResources.Resource!=null)
				SharedResources.Resource=null;
			if(SharedResources.BackImage!=null)
				SharedResources.BackImage.Dispose();
			if(player1!=null)
				player1.Dispose();
			if(player2!=null)
				player2.Dispose();
			if(Iltavolo!=null)
				Iltavolo.Dispose();
			if(Lapartita!=null)
				Lapartita.Dispose();
			// The computer thread would otherwise wake after the window is gone and invoke on it.
			if(computerThinkingThread!=null)
				computerThinkingThread.Abort();

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Plugin menu items are labelled with the plugin Name, so the item text is the key
        /// ExecutePlugin matches.
        /// </summary>
        private void OnPluginClick(object sender, System.EventArgs args)
        {
            MenuItem mi = (MenuItem)sender;
            ExecutePlugin(mi.Text);
        }
		private void Form1_Load(object sender, System.EventArgs e)
		{
            // Plugins must be loaded before ExecutePlugin, which looks the name up in
            // pluginCollection and reads images from the chosen resource manager.
            LoadPlugins();
			mixingCardSound=new Sound();
			mixingCardSound.EndPlayAudio+=new EventHandler(mixingCardSound_EndPlayAudio);
            // esegui la prima scelta dai plug-ins
            ExecutePlugin(DecksMenu.MenuItems[0].Text);
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Button2, Cancel, is the default, so pressing Enter keeps the window open; only OK
			// lets the close proceed.
			if((MessageBox.Show(SharedResources.AreYouSureText,menuItem3.Text,MessageBoxButtons.OKCancel,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2,SharedResources.RightToLeftOptions()))==DialogResult.Cancel)
			{
				e.Cancel=true;
			}
		}
		
		private void Form1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g=e.Graphics;
			// Before Initialized, Lapartita may not exist yet, so nothing is drawn; the deck is
			// drawn first and the table last.
			if(Initialized)
			{
				Lapartita.Dealer.Deck.Paint(g);
				Lapartita.Player1.Paint(g);
				Lapartita.Player2.Paint(g);
				Lapartita.TheTable.Paint(g);
				
			}
		}

		private void Lapartita_MixingCards(object sender, System.EventArgs e)
		{
			playMixingCardsSound();
		}
	
		private void mixingCardSound_EndPlayAudio(object sender, System.EventArgs e)
		{
			// Runs when the mixing sound ends: the deck becomes visible and clickable, so the
			// person can deal only after the shuffle is heard.
			Lapartita.Dealer.ShowDeck();
			Lapartita.Dealer.Deck.IsDisabled=false;
			Initialized=true;
			this.Invalidate();
		}

		/// <summary>
		/// Only the computer's Player1 raises this event (it is subscribed in InitGame), on the
		/// window's thread while the computer thread waits for its choice. The short Join on the
		/// computer thread is a pause, and Update paints at once, so each turned card is seen and
		/// heard in turn. Without a computer thread nothing happens.
		/// </summary>
		private void player_CardHasBeenTurned(object sender, CardEventArgs e)
		{
			if(computerThinkingThread!=null)
			{
				if(e.FromWhere==FromWhere.Hand)
				{
					computerThinkingThread.Join(100);
					Sound turnCardSound=new Sound(SharedResources.CardTurningSound);
					turnCardSound.PlayAudioAsync();
					((Player)sender).SelectCard(e.CardId);
				}
				else
				{
					computerThinkingThread.Join(100);
					Sound turnCardSound=new Sound(SharedResources.CardTurningSound);
					turnCardSound.PlayAudioAsync();
					Lapartita.TheTable.SelectCard(e.CardId);
				}
				this.Invalidate();
				this.Update();
			}
		}

		private void player1_FinishedTurn(object sender, PlayerEventArgs e)
		{
			if(e.TookCards)
				Lapartita.LastPlayerThatTookCards=(Player)sender;
		}

		private void player2_FinishedTurn(object sender, PlayerEventArgs e)
		{
			Console.WriteLine("Player2 Finished turn");
			if(e.TookCards)
				Lapartita.LastPlayerThatTookCards=(Player)sender;
			// The computer plays only if it still holds cards; with an empty hand the round waits
			// for a new deal from a deck click.
			if(Lapartita.Player1.NumberOfCardsInHand>0)
			{
				computerThink();
			}
		}

		private void Lapartita_CardsHaveBeenGiven(object sender, System.EventArgs e)
		{
			Console.WriteLine("Cards have been given");
			this.Invalidate();
			// When the person is dealer, the computer leads after a deal, so its turn starts at
			// once.
			if(Lapartita.Dealer.Equals(Lapartita.Player2))
			{
				computerThink();
			}
		}

		private void player_BothPlayersHaveNoCards(object sender, System.EventArgs e)
		{
			// Re-enables the deck once both hands are empty, letting the next click deal again.
			Lapartita.Dealer.Deck.IsDisabled=false;
		}
		
		/// <summary>
		/// While the button is held over a taken-cards pile, that player's last taken cards are
		/// shown; OnMouseUp hides both again.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if(Initialized && Options.ViewLastTakenCards)
			{
				Point p=this.PointToClient(Control.MousePosition);

				if(Lapartita.Player1.TakenCards.NumberOfCardsInDeck>0)
				{
					if(Lapartita.Player1.TakenCards.Container.Contains(p))
					{
						Lapartita.Player1.ShowLastTakenCards=true;
						this.Invalidate();
					}
				}
				if(Lapartita.Player2.TakenCards.NumberOfCardsInDeck>0)
				{
					if(Lapartita.Player2.TakenCards.Container.Contains(p))
					{
						Lapartita.Player2.ShowLastTakenCards =true;
						this.Invalidate();
					}
				}
			}
		}

		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if(Initialized && Options.ViewLastTakenCards)
			{
				Lapartita.Player2.ShowLastTakenCards=false;
				Lapartita.Player1.ShowLastTakenCards=false;
				this.Invalidate();
			}
		}
		
		protected override void OnClick(EventArgs e)
		{
			if(Initialized)
			{
				Point p=this.PointToClient(Control.MousePosition);
				// A deck click disables the deck first, so a second click during dealing cannot
				// deal twice.
				if(!Lapartita.Dealer.Deck.IsDisabled && Lapartita.Dealer.Deck.Visible)
				{
					if(Lapartita.Dealer.Deck.Container.Contains(p))
					{
						Console.WriteLine("inizio dai carte");
						Lapartita.Dealer.Deck.IsDisabled=true;
						Lapartita.DaiCarte();
					}
				}

				// Hand and table selections are blocked while a computer turn is running; each
				// slot is tested on its own, and table slots must hold a card.
				if (computerThinkingThread==null
					|| !computerThinkingThread.IsAlive)
				{
					if(Lapartita.Player2.Card1.Container.Contains(p))
					{
						Lapartita.Player2.SelectCard(1);
						this.Invalidate();
					}
					if(Lapartita.Player2.Card2.Container.Contains(p))
					{
						Lapartita.Player2.SelectCard(2);
						this.Invalidate();
					}
					if(Lapartita.Player2.Card3.Container.Contains(p))
					{
						Lapartita.Player2.SelectCard(3);
						this.Invalidate();
					}
				}				
				if (computerThinkingThread==null
					|| !computerThinkingThread.IsAlive)
				{
					if(Lapartita.TheTable.Card1.Container.Contains(p)&&Lapartita.TheTable.Card1.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(1);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card2.Container.Contains(p)&&Lapartita.TheTable.Card2.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(2);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card3.Container.Contains(p)&&Lapartita.TheTable.Card3.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(3);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card4.Container.Contains(p)&&Lapartita.TheTable.Card4.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(4);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card5.Container.Contains(p)&&Lapartita.TheTable.Card5.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(5);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card6.Container.Contains(p)&&Lapartita.TheTable.Card6.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(6);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card7.Container.Contains(p)&&Lapartita.TheTable.Card7.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(7);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card8.Container.Contains(p)&&Lapartita.TheTable.Card8.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(8);
						this.Invalidate();
					}
					if(Lapartita.TheTable.Card9.Container.Contains(p)&&Lapartita.TheTable.Card9.ContainedCard!=null)
					{
						Lapartita.TheTable.SelectCard(9);
						this.Invalidate();
					}
				}				
			}
			base.OnClick (e);
		}
		
		protected override void OnDoubleClick(EventArgs e)
		{
			Point p=this.PointToClient(Control.MousePosition);
			
			// Double-click plays the person's card. It is accepted only after the computer thread
			// has stopped, and only on the person's turn, by the same rule playerTiraCarta checks.
			if (computerThinkingThread==null
				|| computerThinkingThread.ThreadState==ThreadState.Stopped)
			{
				if(Initialized)
				{
					if((Lapartita.Dealer.Equals(Lapartita.Player2) &&
						Lapartita.Player2.NumberOfCardsInHand>
						Lapartita.Player1.NumberOfCardsInHand) ||
						(Lapartita.Dealer.Equals(Lapartita.Player1) &&
						Lapartita.Player1.NumberOfCardsInHand==
						Lapartita.Player2.NumberOfCardsInHand&&
						Lapartita.Player1.NumberOfCardsInHand!=0))
					{

						if(Lapartita.Player2.Card1.Container.Contains(p)||
							Lapartita.Player2.Card2.Container.Contains(p)||
							Lapartita.Player2.Card3.Container.Contains(p))
						{
							if(Lapartita.Player2.Card1.Container.Contains(p))
							{
								Lapartita.Player2.SelectCard(1);
								this.Invalidate();
							}
							if(Lapartita.Player2.Card2.Container.Contains(p))
							{
								Lapartita.Player2.SelectCard(2);
								this.Invalidate();
							}
							if(Lapartita.Player2.Card3.Container.Contains(p))
							{
								Lapartita.Player2.SelectCard(3);
								this.Invalidate();
							}
							playerTiraCarta();
							this.Invalidate();
						}
					}
				}
			}
		}

		/// <summary>
		/// STA is needed by Windows Forms and by the clipboard and dialog COM objects it uses.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);	
			
			Thread.CurrentThread.CurrentCulture =
                CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            // Get any available satellite DLLs.
            CultureInfo ci = Thread.CurrentThread.CurrentCulture;

            // A specific culture such as it-IT becomes its parent it, the name used for the
            // ClickOnce file group of the satellite assemblies.
            if (!ci.IsNeutralCulture)
                ci = ci.Parent;

            GetSatelliteAssemblies(ci.ToString());

            // The splash is modal and closes before Application.Run, so the main form appears only
            // after it.
            Options.StartLoad();
			using (Splash sp=new Splash(true))
			{
				sp.ShowDialog();
			}
			Application.Run(new Form1());
		}
		
        /// <summary>
        /// Get satellite assemblies but if activated via ClickOnce and the .application file
        /// is not MUI-aware.
        /// </summary>
        private static void GetSatelliteAssemblies(string groupName)
        {
            // Determine whether the app has been ClickOnce deployed.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                // The deployed version is stored for display; outside ClickOnce the assembly
                // product version is used instead.
                ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                SharedResources.CurrentVersion = ad.CurrentVersion.ToString();
                // If activating for the first time, get any satellite assemblies.
                if (ad.IsFirstRun)
                {
                    // A failed download is only logged, and the application continues with the
                    // default-language resources.
                    try
                    {
                        ad.DownloadFileGroup(groupName);
                    }
                    catch (DeploymentException de)
                    {
                        Console.WriteLine(de.Message);
                    }                    
                }
            }
            else
            {
                SharedResources.CurrentVersion = Application.ProductVersion;
            }
        }

        private void LoadPlugins()
        {
            // Reads the plugins section of the application configuration; if it is missing,
            // pluginCollection is null and the menu stays empty.
            pluginCollection = (PluginCollection)ConfigurationManager.GetSection("plugins");
            FillPluginMenu();
        }

        private void FillPluginMenu()
        {
            // Clearing first lets the menu be rebuilt without duplicates; it is enabled only when
            // at least one plugin was added.
            DecksMenu.MenuItems.Clear();
            EventHandler eh = new EventHandler(this.OnPluginClick);

            if (pluginCollection != null)
            {
                foreach (IPlugin p in pluginCollection)
                {
                    MenuItem mi=new MenuItem(p.Name,eh);
                    DecksMenu.MenuItems.Add(mi);
                }
                if(DecksMenu.MenuItems.Count>0)
                    DecksMenu.Enabled=true;
            }
        }
        
        /// <summary>
        /// Applies the first plugin whose Name matches: the old resource manager's resources are
        /// released and each cached image is disposed before being replaced by the new deck's BACK,
        /// finemazzo and CardSelection images and ThumbSize.
        /// </summary>
        private void ExecutePlugin(string pluginName)
        {
            foreach (IPlugin p in pluginCollection)
			{
                if (p.Name == pluginName)
				{
                    if (SharedResources.Resource != null)
                        SharedResources.Resource.ReleaseAllResources();
                    SharedResources.Resource = p.PerformAction();
                    if (SharedResources.BackImage != null)
                        SharedResources.BackImage.Dispose();
                    SharedResources.BackImage = (Image)SharedResources.Resource.GetObject("BACK");
                    SharedResources.ThumbSize = (Size)SharedResources.Resource.GetObject("ThumbSize");
                    if (SharedResources.LastImage != null)
                        SharedResources.LastImage.Dispose();
                    SharedResources.LastImage = (Image)SharedResources.Resource.GetObject("finemazzo");
                    if (SharedResources.CardSelection != null)
                        SharedResources.CardSelection.Dispose();
                    SharedResources.CardSelection = (Image)SharedResources.Resource.GetObject("CardSelection");
                    // Before the game exists there are no cards to refresh; after that the game
                    // must rebind its cards to the new resource manager.
                    if (Initialized)
                    {
                        Lapartita.ChangeResourceManager();
                    }
                    this.Invalidate();
                    return;
				}
			}
        }

		/// <summary>
		/// The first call builds the players, table and game, and wires their events; later calls
		/// restart after confirmation, or at once if the game has finished.
		/// </summary>
		protected void InitGame()
		{
			if(!Initialized)
			{	
				// Player1, the computer, sits at y 8 at the top and Player2, the person, at y 312;
				// the nine table slots at y 164 match Card1 to Card9 in OnClick.
				player1 = new Player(new Point(277,8),
					new Point(365,8),
					new Point(453,8),new Point(13,8),
					new Point(541,8));
				
				player2 = new Player(new Point(277,312),
					new Point(365,312),
					new Point(453,312),
					new Point(717,312),new Point(189,312));
				
				Iltavolo=new Table(new Point[] {new Point(16,164),new Point(101,164),new Point(189,164),new Point(277,164),new Point(365,164),new Point(453,164),new Point(541,164),new Point(629,164),new Point(717,164)});
				Lapartita=new Game(player1,player2,Iltavolo);
				Lapartita.MixingCards+=new EventHandler(Lapartita_MixingCards);
				Lapartita.CardsHaveBeenGiven+=new EventHandler(Lapartita_CardsHaveBeenGiven);
				Lapartita.Dealer.Deck.Visible=false;
				Lapartita.ShuffleCardsFirstTime();
				player2.FinishedTurn+=new PlayerEventHandler(player2_FinishedTurn);
				player1.FinishedTurn+=new PlayerEventHandler(player1_FinishedTurn);
				player1.BothPlayersHaveNoCards+=new EventHandler(player_BothPlayersHaveNoCards);
				player2.BothPlayersHaveNoCards+=new EventHandler(player_BothPlayersHaveNoCards);
				// Only the computer's card turns are routed through player_CardHasBeenTurned; the
				// person's clicks select cards directly.
				Lapartita.Player1.CardHasBeenTurned+=new CardEventHandler(player_CardHasBeenTurned);
			}
			else
			{
				if(Lapartita.GameIsFinished || MessageBox.Show(SharedResources.AreYouSureText,menuItem2.Text,MessageBoxButtons.OKCancel,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2,SharedResources.RightToLeftOptions())==DialogResult.OK)
				{
					Lapartita.Reset();
					Lapartita.ShuffleCards();
				}
			}
		}
		
		/// <summary>
		/// A new thread is made for every computer turn, because a finished Thread cannot be
		/// started again.
		/// </summary>
		private void computerThink()
		{
			computerThinkingThread=new Thread(new ThreadStart(computerTiraCarta));
			computerThinkingThread.Name="Computer tira carta";
			computerThinkingThread.Start();
		}
		
		/// <summary>
		/// The person's turn: as dealer, when both hands are equal and not empty; otherwise, when
		/// holding more cards than the computer. For example, with the computer dealing three cards
		/// each, 3 equals 3, so the person leads; after that play the computer holds 3 against 2
		/// and its own rule applies.
		/// </summary>
		private void playerTiraCarta()
		{
			if((Lapartita.Dealer.Equals(Lapartita.Player2) &&
				Lapartita.Player2.NumberOfCardsInHand>
				Lapartita.Player1.NumberOfCardsInHand) ||
				(Lapartita.Dealer.Equals(Lapartita.Player1) &&
				Lapartita.Player1.NumberOfCardsInHand==
				Lapartita.Player2.NumberOfCardsInHand&&
				Lapartita.Player1.NumberOfCardsInHand!=0))
			{
				// The opponent's hand size and the deck size are passed so the play can judge the
				// end of the round.
				Lapartita.Player2.PlayCard(Lapartita.TheTable,Lapartita.Player1.NumberOfCardsInHand,Lapartita.Dealer.Deck.NumberOfCardsInDeck);
			}
		}
		
		/// <summary>
		/// Runs on the worker thread created by computerThink. The computer plays only when it is
		/// its turn: as non-dealer it holds more cards than the player, or as dealer both hands are
		/// equal and not empty. The Join calls on its own thread act as timed pauses, about 2.4 s
		/// before choosing and 1 s after, so the choice is visible before the card is played. The
		/// choice and the play themselves run on the window's thread, which paints and handles the
		/// mouse, so the game is never changed from two threads at once.
		/// </summary>
		private void computerTiraCarta()
		{
			if (computerThinkingThread!=null)
				computerThinkingThread.Join(2400);
			if((Lapartita.Dealer.Equals(Lapartita.Player1) &&
				Lapartita.Player1.NumberOfCardsInHand>
				Lapartita.Player2.NumberOfCardsInHand) ||
				(Lapartita.Dealer.Equals(Lapartita.Player2) &&
				Lapartita.Player1.NumberOfCardsInHand==
				Lapartita.Player2.NumberOfCardsInHand&&
				Lapartita.Player1.NumberOfCardsInHand!=0))
			{
				this.Invoke(new MethodInvoker(delegate { Lapartita.Player1.FindBestCard(Lapartita.TheTable); }));
				this.Invalidate();
				if (computerThinkingThread!=null)
					computerThinkingThread.Join(1000);
				this.Invoke(new MethodInvoker(delegate { Lapartita.Player1.PlayCard(Lapartita.TheTable,Lapartita.Player2.NumberOfCardsInHand,Lapartita.Dealer.Deck.NumberOfCardsInDeck); }));
			}
			this.Invalidate();
			Console.WriteLine("Computer Fine tira carta");
		}
		
		private void playMixingCardsSound()
		{
			// Paints the current state before the sound starts; mixingCardSound_EndPlayAudio
			// finishes the shuffle when the sound ends.
			this.Invalidate();
			mixingCardSound.PlayAudioAsync("mischia3.wav");
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			InitGame();
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			// The about splash is made once and reused, with the form as owner so it stays modal
			// to it.
			if(splashScreen == null)
				splashScreen=new Splash(false);
			splashScreen.ShowDialog(this);
		}
		
		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			// The settings and stats dialogs are also created once and kept; Dispose releases
			// them.
			if(pannelloOpzioni==null)
				pannelloOpzioni=new Settings();
			pannelloOpzioni.ShowDialog ();
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			if(pannelloStats==null)
				pannelloStats=new Stats();
			pannelloStats.ShowDialog(this);
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			// The help file name comes from the localized resources, so each language can point to
			// its own file.
			Help.ShowHelp(this,SharedResources.HelpFile);
		}
	}
}
