/*
 * Provides a card-deck plugin that reads its display name from its own resources and its version
 * from the assembly; PerformAction gives callers a resource manager over the deck's resource set,
 * and Dispose releases only the constructor's manager.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Globalization;
using Sweep.Plugins;

namespace Sweep.NeapolitanCards
{
	public class CardDeck: IPlugin, IDisposable
	{
		private Assembly thisAssembly;
		private ResourceManager resources;
		private string name;
		private string version;

		public CardDeck()
		{
			// Makes the current thread's culture specific and uses the same culture for UI
			// resource lookups.
			Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
			Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

			resources = new ResourceManager(typeof(CardDeck));
			thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();

			name = resources.GetString("menuItem.Text");

			version = thisAssembly.GetName().Version.ToString();
		}

		public ResourceManager PerformAction()
		{
			// Each call creates a new manager that the caller owns.
			return new ResourceManager("Sweep.NeapolitanCards.MazzoNapoli", thisAssembly);
		}
		
		public void Dispose()
		{
			resources.ReleaseAllResources();
		}

		public string Name
		{
			get { return name; }
		}

		public string Version
		{
			get { return version; }
		}
	}
}
