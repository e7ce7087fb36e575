using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Sweep
{
    /// <summary>
    /// This static holder is filled in elsewhere. Every member is null or default until it is
    /// loaded.
    /// </summary>
    internal class SharedResources
    {
        #region VersionText
        internal static string VersionText;
        internal static string CurrentVersion;
        #endregion

        #region Settings
        // Modificato 14/07/2007
        internal static RightToLeft RightToLeftSetting;
        // Chiusura 14/07/2007
        #endregion

        #region PopUps
        internal static string PossibleMatchText;
        internal static string SameValueText;
        internal static string MessageCaption;
        #endregion

        #region Images
        internal static Image BackImage;
        // Modificato 16/06/2008
        internal static string NewGameText;
        // Chiusura 16/06/2008
        // Modificato 16/06/2008
        internal static string ComputerText;
        // Chiusura 16/06/2008
        // Modificato 16/06/2008
        internal static string WonText;
        // Chiusura 16/06/2008
        // Modificato 16/06/2008
        internal static string CappottoText;
        /// <summary>
        /// The couple width-height for the size of the thumbnails
        /// </summary>
        internal static Size ThumbSize;
        /// <summary>
        /// The image to show if a card in a taken card image was not found
        /// </summary>
        internal static Image LastImage;
        /// <summary>
        /// The image for signing that card is selected
        /// </summary>
        internal static Image CardSelection;
        // Chiusura 16/06/2008
        #endregion

        #region Sounds
        // Modificato 15/07/2008
        internal static string ScopaSound;
        internal static string OeSound;
        // Chiusura 15/07/2008
        #endregion

        // Modificato 11/08/2008
        internal static string AreYouSureText;
        // Chiusura 11/08/2008

        // Modificato 14/08/2008
        internal static string CardTurningSound;
        // Chiusura 14/08/2008

        #region Misc
        // Modificato 16/06/2008
        internal static string HelpFile;
        // Chiusura 16/06/2008
        // Modificato 21/07/2008
        internal static ResourceManager Resource;
        // Chiusura 21/07/2008
        #endregion

        private SharedResources() { }

        // Modificato 29/11/2007
        internal static MessageBoxOptions RightToLeftOptions()
        {
            if (SharedResources.RightToLeftSetting != RightToLeft.No)
            {
                // Any setting other than No, including Inherit, turns on right-aligned,
                // right-to-left message boxes.
                return MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;

            }
            else
            {
                return 0;
            }
        }
        // Chiusura 29/11/2007
    }
}
