using System;
using System.Collections.Generic;
using Assets.Script.Plugin.Models;

/// <summary>
/// Makes an empty row model for a table file name. Every class of the game that implements
/// IConfigItem is a table model, and its file is "&lt;class name&gt;.csv", compared without case.
/// </summary>
public class ConfigItemFactory
{
    private readonly Dictionary<string, Type> _modelTypes = new Dictionary<string, Type>();

    public ConfigItemFactory()
    {
        foreach (Type type in typeof(ConfigItemFactory).Assembly.GetTypes())
        {
            if (typeof(IConfigItem).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
            {
                _modelTypes[type.Name.ToLowerInvariant() + ".csv"] = type;
            }
        }
    }

    /// <summary>
    /// The name is the lower-cased file name, e.g. "blockliststatic.csv". An unknown table gives
    /// null.
    /// </summary>
    public IConfigItem CreateConfigItem(string csv)
    {
        Type type;
        if (!_modelTypes.TryGetValue(csv.ToLowerInvariant(), out type))
        {
            return null;
        }
        return (IConfigItem)Activator.CreateInstance(type);
    }
}
