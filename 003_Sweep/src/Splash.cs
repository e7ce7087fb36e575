/*
 * A borderless, topmost splash form paints the version text and hides itself when clicked, when
 * closed, or once its timer has faded it out. The first tick after 3 seconds only arms the fade.
 * Later ticks, one per second, lower the opacity by 0.1, and when it reaches zero they stop the
 * timer and hide the form.
 */
using System.Threading;
using System.Windows.Forms;
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Globalization;

namespace Sweep{
	internal class Splash:Form {
		#region Fields
		private System.Windows.Forms.Timer tmrSplash;
		private IContainer components;
		/// <summary>
		/// Static, so it is shared by all instances: a second splash skips the 3-second wait and
		/// starts fading on its first tick.
		/// </summary>
		private static bool fadeOut;
		private Font textFont=new Font("Verdana",9);
		#endregion
		#region Methods
		internal Splash() {
      this.SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
      // Builds a specific culture from the current culture's name and uses it for the UI culture
      // too, so resources load for it.
      Thread.CurrentThread.CurrentCulture=CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
      Thread.CurrentThread.CurrentUICulture=Thread.CurrentThread.CurrentCulture;
			InitializeComponent();
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.DoubleBuffer,true);
		}
    internal Splash(bool fade) {
      InitializeComponent();
      // InitializeComponent turns the timer on; passing false turns it off again, so the form
      // stays until clicked or closed.
      tmrSplash.Enabled=fade;
      this.SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
    }
		protected override void Dispose(bool disposing) {
			try {
				if (disposing) {
					if (components!=null) {
						components.Dispose();
					}
					if (tmrSplash!=null) {
						tmrSplash.Dispose();
					}
          if (textFont!=null) {
            textFont.Dispose();
          }
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
		private void InitializeComponent() {
			components=new Container();
			ComponentResourceManager resources=new ComponentResourceManager(typeof(Splash));
			tmrSplash=new System.Windows.Forms.Timer(components);
			SharedResources.VersionText=resources.GetString("versionText");
			this.SuspendLayout();
			tmrSplash.Interval=3000;
			tmrSplash.Tick+=new EventHandler(tmrSplash_Tick);
			resources.ApplyResources(this,"$this");
			FormBorderStyle=FormBorderStyle.None;
			Name="Splash";
			ShowInTaskbar=false;
			SizeGripStyle=SizeGripStyle.Hide;
			TopMost=true;
			Load+=new EventHandler(Splash_Load);
			Closing+=new CancelEventHandler(Splash_Closing);
			Click+=new EventHandler(Splash_Click);
			Paint+=new PaintEventHandler(Splash_Paint);
			ControlBox=false;
			tmrSplash.Enabled=true;
			this.ResumeLayout(false);
		}
		private void Splash_Load(object sender,EventArgs e) {
		}
		private void Splash_Paint(object sender,PaintEventArgs e) {
			Graphics graphic=e.Graphics;
			// The version string is drawn at the fixed point (205, 160) on the form.
			graphic.DrawString(SharedResources.VersionText+" "+SharedResources.CurrentVersion,textFont,Brushes.DimGray,205F,160F);
		}
		private void tmrSplash_Tick(object sender,EventArgs e) {
			if (fadeOut) {
				tmrSplash.Interval=1000;
				Opacity-=0.1D;
				if (Opacity==0D) {
					tmrSplash.Enabled=false;
					startTheGame();
				}
			}
			else {
				fadeOut=true;
			}
		}
		private void Splash_Click(object sender,EventArgs e) {
			startTheGame();
		}
		private void startTheGame() {
			this.Hide();
		}
		private void Splash_Closing(object sender,CancelEventArgs e) {
			this.Hide();
		}
		#endregion
	}
}
