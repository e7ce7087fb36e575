using System;
using System.Configuration;
using System.Xml;
using System.Reflection;

using Sweep.Plugins;

namespace Sweep{
  /// <summary>
	/// The SectionHandler class implements the IConfigurationSectionHandler interface. The method Create reads the plugin
	/// settings of the configuration section. The IConfigurationSectionHandler interface ensures that the Create method
	/// returns an object.
	/// </summary>
	internal class PluginSectionHandler:IConfigurationSectionHandler {
		protected PluginSectionHandler() {}
		public object Create(object parent,object configContext,XmlNode section) {
			// Reads the PluginCollection object from the configuration file. This object is of the type PluginCollection and wraps
			// plugin information.
			PluginCollection plugins=new PluginCollection();
			// looks if there are nodes available in the configuration file
			if (section!=null) {
				// iterates trough the collection of nodes which wrap plugin information
				foreach (XmlNode node in section.ChildNodes) {
					// Comments and whitespace nodes inside the section, and entries with no type, are skipped.
					if (node.NodeType!=XmlNodeType.Element||node.Attributes["type"]==null) {
						continue;
					}
					// A failing entry is logged and skipped, and the remaining plugins still load.
					// Type.GetType returns null for a name it cannot resolve, and CreateInstance
					// then throws the ArgumentNullException caught below. Types outside this
					// assembly and mscorlib need assembly-qualified names.
					try {
						// gets the attribute that wrap information about the plugin's type
						Console.WriteLine("node content: "+node.Attributes["type"].Value);
						Console.WriteLine("type :"+Type.GetType(node.Attributes["type"].Value));
						// instantiates an object of the found type
						plugins.Add((IPlugin)Activator.CreateInstance(Type.GetType(node.Attributes["type"].Value)));
					}
					// an exception is caught if the argument is null or an empty string (String.Empty)
					catch (ArgumentNullException ane) {
						Console.WriteLine("exception:"+ane.Message);
					}
					// an exception is caught if an argument is not valid
					catch (ArgumentException ae) {
						Console.WriteLine("exception:"+ae.Message);
					}
					// an exception is caught if any problem occurs during invocation
					catch (TargetInvocationException tie) {
						Console.WriteLine("exception:"+tie.Message);
					}
					// an exception is caught when an application domain does not find a type
					catch (TypeLoadException tle) {
						Console.WriteLine("exception:"+tle.Message);
					}
					// an exception is caught if the type is not a plugin
					catch (InvalidCastException ice) {
						Console.WriteLine("exception:"+ice.Message);
					}
					// an exception is caught if the type is abstract or has no public parameterless constructor
					catch (MemberAccessException mae) {
						Console.WriteLine("exception:"+mae.Message);
					}
				}
			}
			// Always non-null. With no section the collection is empty.
			return plugins;
		}
	}
}
