using System.Collections.Generic;
using System.Resources;

namespace Sweep.Plugins
{
	/// <summary>
	/// A card deck plug-in: its name in the Decks menu, its version, and the resources of its
	/// card images.
	/// </summary>
	public interface IPlugin
	{
		string Name { get; }
		string Version { get; }
		ResourceManager PerformAction();
	}

	/// <summary>
	/// The plug-ins read from the plugins section of the configuration file, in its order.
	/// </summary>
	public class PluginCollection : List<IPlugin>
	{
	}
}
