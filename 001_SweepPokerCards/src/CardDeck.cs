/*
 * Plugin whose display name comes from its own resources and whose version comes from its
 * assembly, both read once in the constructor. The constructor also sets the calling thread's
 * culture, and PerformAction hands the host a new resource manager for the card resources. Dispose
 * releases only the constructor's manager.
 */
using System;
using System.Windows.Forms;
using System.CodeDom;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;

using Sweep.Plugins;

namespace Sweep.PokerCards
{
    /// <summary>
    /// Card deck plugin that exposes its resources to the hosting program.
    /// </summary>
    public class CardDeck : IPlugin, IDisposable
    {
        #region IPlugin members
        private Assembly thisAssembly;
        private ResourceManager resources;
        private string name;
        private string version;
        
        public CardDeck()
        {
            // Set same culture as program
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
            // GetString without an explicit culture uses CurrentUICulture, so this makes the name
            // lookup follow the same culture.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            resources = new ResourceManager(typeof(CardDeck));
            
            thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            // Get the name from the plugin's own resources
            this.name = this.resources.GetString("menuItem.Text");
            this.version = thisAssembly.GetName().Version.ToString();
        }

        public System.Resources.ResourceManager PerformAction()
        {
            // This base name must match the embedded resource's full name, or lookups on the
            // returned manager throw MissingManifestResourceException.
            return new ResourceManager("Sweep.PokerCards.MazzoRamino", thisAssembly);
        }

        public void Dispose()
        {
            this.resources.ReleaseAllResources();
        }

        #region IPlugin members
        public string Name
        {
            get 
            {
                return name;
            }
        }
        public string Version
        {
            get
            {
                return version;
            }
        }
        #endregion
        #endregion IPlugin members
    }
}
