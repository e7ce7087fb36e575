/*
 * Checks the card-deck plug-ins that the plugins configuration section yields: their order and
 * names, their images, and how the section handler treats a bad entry.
 */
using System.Configuration;
using System.Drawing;
using System.Xml;
using Sweep.Plugins;
using Xunit;

namespace Sweep.Tests
{
	public class PluginTests
	{
		[Fact]
		public void TheConfigListsBothDecksWithTheirCards()
		{
			PluginCollection plugins = (PluginCollection)ConfigurationManager.GetSection("plugins");

			Assert.Equal(new[] { "Poker cards", "Neapolitan cards" }, plugins.ConvertAll(p => p.Name).ToArray());
			foreach (IPlugin plugin in plugins)
			{
				var cards = plugin.PerformAction();
				// Each deck must supply a 71 by 96 image for S10 and a Size under ThumbSize.
				Assert.Equal(new Size(71, 96), ((Image)cards.GetObject("S10")).Size);
				Assert.IsType<Size>(cards.GetObject("ThumbSize"));
			}
		}

		[Fact]
		public void CreateSkipsCommentsAndEntriesThatCannotLoad()
		{
			XmlDocument config = new XmlDocument();
			config.LoadXml("<plugins><!-- old --><plugin type=\"Sweep.Nowhere.CardDeck, SweepNowhere\"/><plugin type=\"Sweep.NeapolitanCards.CardDeck, SweepNeapolitanCards\"/></plugins>");
			IConfigurationSectionHandler handler = (IConfigurationSectionHandler)System.Activator.CreateInstance(typeof(PluginSectionHandler), true);

			// The comment node and the type that cannot load are skipped, leaving only the last
			// entry.
			PluginCollection plugins = (PluginCollection)handler.Create(null, null, config.DocumentElement);

			Assert.Equal("Neapolitan cards", Assert.Single(plugins).Name);
		}
	}
}
