using System.Collections.Generic;
using BepInEx;
using Menu.Remix;
using ModRequestsVol1.Modules;
using ModRequestsVol1.Scripts;

namespace ModRequestsVol1
{
    /// <summary>
    /// The mod's start: BepInEx creates and enables it; at the game's mod init it registers the options, loads the
    /// sword images and creates the modules.
    /// </summary>
    [BepInPlugin(ID, "Mod Requests Vol. 1", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>The id in mod/modinfo.json, under which Remix finds the options.</summary>
        public const string ID = "modrequestsvol1";

        internal static List<Module> modules = new List<Module>();

        public void OnEnable()
        {
            On.RainWorld.OnModsInit += RainWorld_OnModsInit;
        }

        void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);

            // The game may run mod init again; each module installs its hooks only once.
            if (modules.Count > 0) return;

            MachineConnector.SetRegisteredOI(ID, ModOptions.Instance);
            // Minecraft draws these by name; a missing file fails the load here.
            Futile.atlasManager.LoadImage("mvr_stonesword");
            Futile.atlasManager.LoadImage("mvr_netheritesword");

            modules.Add(new EveryIterator());
            modules.Add(new Minecraft());
            modules.Add(new SquidPebbles());
            modules.Add(new SuperGourb());
            modules.Add(new SuperSpitter());
        }
    }
}
