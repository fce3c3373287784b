using Menu.Remix.MixedUI;
using UnityEngine;

namespace ModRequestsVol1.Scripts
{
    /// <summary>
    /// The Remix options: one tab with, for each module, a checkbox bound to its config entry and a label with its name.
    /// </summary>
    public class ModOptions : OptionInterface
    {
        /// <summary>Exists before the modules, which bind their entries on its config.</summary>
        public static readonly ModOptions Instance = new ModOptions();

        public override void Initialize()
        {
            OpTab tab = new OpTab(this, "Modules");
            Tabs = new[] { tab };
            for (int i = 0; i < Plugin.modules.Count; i++)
            {
                var module = Plugin.modules[i];
                float y = 550f - 40f * i;
                tab.AddItems(new OpCheckBox(module.enabled, new Vector2(20f, y)) { description = module.description },
                    new OpLabel(new Vector2(60f, y), new Vector2(300f, 24f), module.name));
            }
        }
    }
}
