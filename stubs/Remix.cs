// Stand-in for Remix, the game's options menu: configurables, options interfaces and their registry, menu elements.
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

public class OptionInterface
{
    public ConfigHolder config = new ConfigHolder();
    public OpTab[] Tabs;

    public virtual void Initialize()
    {
    }
}

public class ConfigHolder
{
    /// <summary>
    /// Returns a new configurable holding the default and ignores info, so nothing is kept in the
    /// holder, unlike Remix's Bind, which records each configurable under its key.
    /// </summary>
    public Configurable<T> Bind<T>(string key, T defaultValue, ConfigurableInfo info) => new Configurable<T> { key = key, Value = defaultValue };
}

public class Configurable<T>
{
    public string key;
    public T Value;
}

public class ConfigurableInfo(string description, object acceptable = null, string autoTab = "", params object[] tags)
{
}

namespace Menu.Remix
{
    public static class MachineConnector
    {
        static readonly Dictionary<string, OptionInterface> registered = new Dictionary<string, OptionInterface>();

        public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;
        public static OptionInterface GetRegisteredOI(string modID) => registered[modID];
    }
}

namespace Menu.Remix.MixedUI
{
    public class OpTab(OptionInterface owner, string name = "")
    {
        public List<UIelement> items = new List<UIelement>();

        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class UIelement
    {
        public Vector2 pos;
        public string description = "";
    }

    public class OpCheckBox : UIelement
    {
        public Configurable<bool> cfgEntry;

        public OpCheckBox(Configurable<bool> config, Vector2 pos)
        {
            cfgEntry = config;
            this.pos = pos;
        }

        public string value { get => cfgEntry.Value ? "true" : "false"; set => cfgEntry.Value = value == "true"; }
    }

    public class OpLabel : UIelement
    {
        public string text;

        public OpLabel(Vector2 pos, Vector2 size, string text)
        {
            this.pos = pos;
            this.text = text;
        }
    }

    public static class OpComboBox
    {
        public class String
        {
        }
    }
}
