/*
 * Lets the player edit the name and the two game options. Each time the dialog becomes visible,
 * the current Options values are copied into its controls. Only the OK button writes them back and
 * saves, so Cancel leaves Options as they were.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sweep
{
	/// <summary>
	/// Pannello delle opzioni: nome del giocatore, cappotto e ultime carte prese.
	/// </summary>
	internal sealed class Settings : Form
	{
		#region Fields
		private Label nameLabel;
		private TextBox nameBox;
		private CheckBox sevenNilBox;
		private CheckBox lastTakenCardsBox;
		private Button okButton;
		private Button cancelButton;
		#endregion

		internal Settings()
		{
			InitializeComponent();
		}

		#region Designer
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Settings));
			this.nameLabel = new Label();
			this.nameBox = new TextBox();
			this.sevenNilBox = new CheckBox();
			this.lastTakenCardsBox = new CheckBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			resources.ApplyResources(this.nameLabel, "nameLabel");
			this.nameLabel.Name = "nameLabel";
			resources.ApplyResources(this.nameBox, "nameBox");
			this.nameBox.Name = "nameBox";
			resources.ApplyResources(this.sevenNilBox, "sevenNilBox");
			this.sevenNilBox.Name = "sevenNilBox";
			resources.ApplyResources(this.lastTakenCardsBox, "lastTakenCardsBox");
			this.lastTakenCardsBox.Name = "lastTakenCardsBox";
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this, "$this");
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameBox);
			this.Controls.Add(this.sevenNilBox);
			this.Controls.Add(this.lastTakenCardsBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Settings";
			this.ShowInTaskbar = false;
			this.VisibleChanged += new EventHandler(this.Settings_VisibleChanged);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// The same dialog is shown again each time, so the options are read whenever it shows.
		/// </summary>
		private void Settings_VisibleChanged(object sender, EventArgs e)
		{
			// VisibleChanged also fires when the dialog hides, so only the showing pass reloads
			// the controls from Options.
			if (Visible)
			{
				nameBox.Text = Options.PlayerName;
				sevenNilBox.Checked = Options.SevenNil;
				lastTakenCardsBox.Checked = Options.ViewLastTakenCards;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			Options.PlayerName = nameBox.Text;
			Options.SevenNil = sevenNilBox.Checked;
			Options.ViewLastTakenCards = lastTakenCardsBox.Checked;
			Options.Save();
		}
		#endregion
	}
}
