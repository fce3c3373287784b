/*
 * Runs the mod outside the game and prints what it sets up. It reads the mod folder, enables its
 * plugins and runs mod init, then builds the Remix options tab and ticks the checkboxes named on
 * the command line. After that it builds an arena, Pebbles' chamber, spears, a Gourmand arena and
 * lizards, and prints what each one shows. Load must come before Options, because the options are
 * looked up under the id that mod init registers. Every room shares one game, one camera and one
 * counter, so each new room gets the next index.
 */
using System.Globalization;
using System.Text.Json;
using BepInEx;
using HUD;
using Menu.Remix;
using Menu.Remix.MixedUI;
using MoreSlugcats;
using UnityEngine;

/// <summary>The host's part, as the game with BepInEx and Remix plays it: loads the mod, opens its options and plays the scenes.</summary>
public static class Host
{
    public static RainWorld rainWorld = new RainWorld();
    public static RainWorldGame game = new RainWorldGame(rainWorld);
    public static RoomCamera camera = new RoomCamera();
    /// <summary>
    /// Room indexes are pre-incremented, so the first room built gets index 1.
    /// </summary>
    static int rooms;

    /// <summary>Registers the mod folder, enables its plugins, runs mod init; returns the options under modinfo.json's id.</summary>
    public static OptionInterface Load(string modDir)
    {
        // A modinfo.json without an id property throws here, and Main reports that as a failed
        // load.
        string id = JsonDocument.Parse(File.ReadAllText(Path.Combine(modDir, "modinfo.json"))).RootElement.GetProperty("id").GetString();
        // The folder must join the active mods and the plugins must be enabled before OnModsInit
        // runs. Then the plugins' hooks on it are in place, and images loaded during init can be
        // found in this folder.
        ModManager.ActiveMods.Add(modDir);
        Chainloader.Start(Path.Combine(modDir, "plugins"));
        rainWorld.OnModsInit();
        return MachineConnector.GetRegisteredOI(id);
    }

    public static List<(OpLabel label, OpCheckBox box)> Options(OptionInterface oi)
    {
        oi.Initialize();
        // Pairs the first tab's nth label with its nth checkbox, by their order among the items.
        // Zip stops at the shorter list, so an unpaired item is left out.
        return oi.Tabs[0].items.OfType<OpLabel>().Zip(oi.Tabs[0].items.OfType<OpCheckBox>()).ToList();
    }

    public static Room Arena(string roomName)
    {
        Room room = new Room(game, new AbstractRoom(roomName, ++rooms));
        // One player, for den 0, is spawned through SpawnPlayers, so any hook on that method runs
        // as well.
        new ArenaGameSession(game).SpawnPlayers(room, [0]);
        return room;
    }

    public static Oracle StoryOracle(Oracle.OracleID id)
    {
        // The room is named after the oracle, for example SS_AI for Pebbles.
        Room room = new Room(game, new AbstractRoom(id + "_AI", ++rooms));
        // The abstract object sits at tile (15, 15) of the new room and gets a fresh entity ID.
        Oracle oracle = new Oracle(new AbstractPhysicalObject(game.world, AbstractPhysicalObject.AbstractObjectType.Oracle, null, new WorldCoordinate(room.abstractRoom.index, 15, 15, -1), game.GetNewID()), room);
        oracle.ID = id;
        room.AddObject(oracle);
        return oracle;
    }

    /// <summary>The camera takes the oracle's graphics on, then three frames update and draw them.</summary>
    public static (OracleGraphics graphics, FSprite[] sprites) DrawOracle(Oracle oracle)
    {
        OracleGraphics graphics = new OracleGraphics(oracle);
        RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser(graphics, camera);
        for (int frame = 0; frame < 3; frame++)
        {
            graphics.Update();
            // Each frame draws at timeStacker 0.5 with the camera at the origin.
            sLeaser.Update(0.5f, camera, new Vector2(0f, 0f));
        }
        return (graphics, sLeaser.sprites);
    }

    /// <summary>Arguments: the labels of the modules to tick, --room NAME (total_ai) and --mod DIR (mod).</summary>
    public static int Main(string[] args)
    {
        // Invariant culture makes numbers print with a point, as 0.5 rather than 0,5, whatever the
        // machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        string modDir = "mod", roomName = "total_ai";
        List<string> tick = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            // A flag takes the next argument as its value and skips past it; every other argument
            // is a label to tick.
            if (args[i] == "--mod") modDir = args[++i];
            else if (args[i] == "--room") roomName = args[++i];
            else tick.Add(args[i]);
        }
        OptionInterface oi;
        try
        {
            oi = Load(modDir);
        }
        catch (Exception e)
        {
            Console.WriteLine("The mod failed to load: " + e.Message);
            return 1;
        }
        var screen = Options(oi);
        foreach (string name in tick)
        {
            // A name that matches no label yields the default tuple, whose box is null. Labels
            // match ignoring case, so the argument minecraft ticks a label written Minecraft.
            OpCheckBox box = screen.FirstOrDefault(o => o.label.text.Equals(name, StringComparison.OrdinalIgnoreCase)).box;
            if (box == null) Console.WriteLine($"No option is labelled '{name}'.");
            else box.value = "true";
        }
        Console.WriteLine("Options:");
        // Each row shows [x] when the checkbox's value is the string true, followed by the label
        // and the checkbox's hover text.
        screen.ForEach(o => Console.WriteLine($"  [{(o.box.value == "true" ? "x" : " ")}] {o.label.text} (hover: {o.box.description})"));

        Console.WriteLine($"Every Iterator, arena {roomName}:");
        Room arena = Arena(roomName);
        // Lists what the arena holds: oracles with their ID, behaviour type and position, and
        // anything else by its type name.
        arena.updateList.ForEach(obj => Console.WriteLine("  " + (obj is Oracle o ? $"{o.ID} {o.oracleBehavior.GetType().Name}, {o.abstractPhysicalObject.pos}" : obj.GetType().Name)));
        foreach (Oracle oracle in arena.updateList.OfType<Oracle>())
        {
            LightSource light = oracle.MoonLight;
            // An oracle without a MoonLight skips this line. The last part tells whether the light
            // was also added to the room's update list.
            if (light != null) Console.WriteLine($"  {oracle.ID} light {light.color}, alpha {light.alpha}, radius {light.rad}, in room {arena.updateList.Contains(light)}");
            Console.WriteLine("  " + Describe(oracle));
        }

        Console.WriteLine("Squidward Pebbles, Pebbles' chamber:\n  " + Describe(StoryOracle(Oracle.OracleID.SS)));
        foreach (Conversation.ID id in new[] { Conversation.ID.Pebbles_Yellow, Conversation.ID.Pebbles_White })
        {
            // Pebbles holds the conversation to its end; what reaches the dialog box is shown, with the pauses, in order.
            DialogBox box = new DialogBox();
            // Each conversation gets its own Pebbles in a new room, and its own dialog box.
            var conversation = new SSOracleBehavior.PebblesConversation((SSOracleBehavior)StoryOracle(Oracle.OracleID.SS).oracleBehavior, new SSOracleBehavior.ConversationBehavior(), id, box);
            Console.WriteLine($"  {id}:");
            // Update changes the live event list, so the loop walks a copy and keeps updating
            // until the current event has left the list.
            foreach (Conversation.DialogueEvent next in conversation.events.ToList())
            {
                while (conversation.events.Contains(next)) conversation.Update();
                // ^1 picks the last message the box holds.
                Console.WriteLine("    " + (next is SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent pause ? "(pause " + pause.pauseFrames + ")" : box.messages[^1]));
            }
        }

        Console.WriteLine("Minecraft, sprite 0 after two frames:");
        foreach (Spear spear in new[] { new Spear(), new ExplosiveSpear() })
        {
            RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser(spear, camera);
            sLeaser.Update(0.5f, camera, new Vector2(0f, 0f));
            sLeaser.Update(0.5f, camera, new Vector2(0f, 0f));
            FSprite sprite = sLeaser.sprites[0];
            Console.WriteLine($"  {spear.GetType().Name} {sprite.element.name}, {sprite.color}, scale {sprite.scale}");
        }

        // The first object in a fresh SU_A41 arena's update list is taken as the Gourmand; the
        // cast throws if that object is not a PhysicalObject.
        PhysicalObject gourmand = (PhysicalObject)Arena("SU_A41").updateList[0];
        Console.WriteLine($"Super Gourb, from the stomach of a Gourmand at {gourmand.abstractPhysicalObject.pos}:");
        for (int i = 0; i < 6; i++)
        {
            // Makes six separate calls to the stomach-item pick, each result printed with its
            // type, position and ID.
            AbstractPhysicalObject item = GourmandCombos.RandomStomachItem(gourmand);
            Console.WriteLine($"  {(item is AbstractCreature c ? "creature " + c.creatureTemplate.type : "object " + item.type)}, {item.pos}, {item.ID}");
        }
        Console.WriteLine($"Super Spitter, spits in 20 steps: red-spit lizard {Spits(true)}, lizard without red-spit AI {Spits(false)}");
        return 0;
    }

    /// <summary>
    /// Counts how many of 20 ActAnimation steps of one new lizard return true. The lizard's spit
    /// tracker is set or cleared before the first step.
    /// </summary>
    static int Spits(bool redSpit)
    {
        Lizard lizard = new Lizard();
        lizard.AI.redSpitAI = redSpit ? new LizardAI.LizardSpitTracker() : null;
        return Enumerable.Range(0, 20).Count(_ => lizard.ActAnimation());
    }

    static string Describe(Oracle oracle)
    {
        var (g, s) = DrawOracle(oracle);
        // Reads the sprites at the indexes the graphics give for the head, the first eye, the
        // gown, a phone sprite and the halo; the gown colour is shown as HSL.
        return $"{oracle.ID} body {s[g.HeadSprite].color}, eyes {s[g.EyeSprite(0)].color}, gown {Hsl(s[g.gownSprite].color)}, " +
            $"phone {(s[g.PhoneSprite(0, 2)].isVisible ? "shown" : "hidden")}, halo {(s[g.haloSprite].isVisible ? "shown" : "hidden")}";
    }

    /// <summary>
    /// Converts an RGB colour to hue, saturation and lightness, each from 0 to 1. For example, (1,
    /// 0, 0.5) gives l = 0.5 and d = 1, printed as HSL(0.917, 1, 0.5).
    /// </summary>
    static string Hsl(Color c)
    {
        float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b)), l = (max + min) / 2f, d = max - min;
        // Hue is found in sixths, between -1 and 5. For (1, 0, 0.5) red is the maximum, so h = (0
        // - 0.5) / 1 = -0.5.
        float h = d == 0f ? 0f : max == c.r ? (c.g - c.b) / d : max == c.g ? (c.b - c.r) / d + 2f : (c.r - c.g) / d + 4f;
        // Adding 1 before % 1 folds negative hues into 0 to 1, so -0.5 / 6 becomes 0.917. A grey
        // (d = 0) gets hue and saturation 0, which also avoids dividing by zero.
        return $"HSL({(h / 6f + 1f) % 1f:0.###}, {(d == 0f ? 0f : d / (1f - Math.Abs(2f * l - 1f))):0.###}, {l:0.###})";
    }
}
