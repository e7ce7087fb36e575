/*
 * Shows the games played and won that Options holds, and lets the player set them to zero.
 * showStats copies both counts into the value labels whenever the dialog becomes visible, and
 * again right after a reset.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Sweep
{
	/// <summary>
	/// Statistiche: partite giocate e vinte, che si possono azzerare.
	/// </summary>
	internal sealed class Stats : Form
	{
		#region Fields
		private Label playedLabel;
		private Label playedValue;
		private Label wonLabel;
		private Label wonValue;
		private Button resetButton;
		private Button okButton;
		#endregion

		internal Stats()
		{
			InitializeComponent();
		}

		#region Designer
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Stats));
			this.playedLabel = new Label();
			this.playedValue = new Label();
			this.wonLabel = new Label();
			this.wonValue = new Label();
			this.resetButton = new Button();
			this.okButton = new Button();
			this.SuspendLayout();
			resources.ApplyResources(this.playedLabel, "playedLabel");
			this.playedLabel.Name = "playedLabel";
			resources.ApplyResources(this.playedValue, "playedValue");
			this.playedValue.Name = "playedValue";
			resources.ApplyResources(this.wonLabel, "wonLabel");
			this.wonLabel.Name = "wonLabel";
			resources.ApplyResources(this.wonValue, "wonValue");
			this.wonValue.Name = "wonValue";
			resources.ApplyResources(this.resetButton, "resetButton");
			this.resetButton.Name = "resetButton";
			this.resetButton.Click += new EventHandler(this.resetButton_Click);
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(this, "$this");
			this.AcceptButton = this.okButton;
			this.Controls.Add(this.playedLabel);
			this.Controls.Add(this.playedValue);
			this.Controls.Add(this.wonLabel);
			this.Controls.Add(this.wonValue);
			this.Controls.Add(this.resetButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Stats";
			this.ShowInTaskbar = false;
			this.VisibleChanged += new EventHandler(this.Stats_VisibleChanged);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event handlers
		private void showStats()
		{
			// The counts use the default format with the current culture, which gives plain digits
			// such as "5", as the tests expect.
			playedValue.Text = Options.GamesPlayed.ToString(CultureInfo.CurrentCulture);
			wonValue.Text = Options.GamesWon.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The same dialog is shown again each time, so the counts are read whenever it shows.
		/// </summary>
		private void Stats_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				showStats();
			}
		}

		private void resetButton_Click(object sender, EventArgs e)
		{
			Options.Reset();
			// Options.Reset changes the counts, so the labels are redrawn at once rather than on
			// the next showing.
			showStats();
		}
		#endregion
	}
}
