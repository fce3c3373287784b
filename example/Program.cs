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
    static int rooms;

    /// <summary>Registers the mod folder, enables its plugins, runs mod init; returns the options under modinfo.json's id.</summary>
    public static OptionInterface Load(string modDir)
    {
        string id = JsonDocument.Parse(File.ReadAllText(Path.Combine(modDir, "modinfo.json"))).RootElement.GetProperty("id").GetString();
        ModManager.ActiveMods.Add(new ModManager.Mod { path = modDir });
        Chainloader.Start(Path.Combine(modDir, "plugins"));
        rainWorld.OnModsInit();
        return MachineConnector.GetRegisteredOI(id);
    }

    /// <summary>Opens the options screen: each label with the box beside it.</summary>
    public static List<(OpLabel label, OpCheckBox box)> Options(OptionInterface oi)
    {
        oi.Initialize();
        List<UIelement> items = oi.Tabs[0].items;
        return items.OfType<OpLabel>().Select(l => (l, items.OfType<OpCheckBox>().First(b => b.pos.y == l.pos.y))).ToList();
    }

    /// <summary>Ticks or unticks the box labelled name; false when there is none.</summary>
    public static bool Tick(OptionInterface oi, string name, bool on)
    {
        OpCheckBox box = Options(oi).FirstOrDefault(o => o.label.text.Equals(name, StringComparison.OrdinalIgnoreCase)).box;
        if (box != null) box.value = on ? "true" : "false";
        return box != null;
    }

    /// <summary>An arena session in the named room, its player at den 0.</summary>
    public static Room Arena(string roomName)
    {
        Room room = new Room(game, new AbstractRoom(roomName, ++rooms));
        new ArenaGameSession(game).SpawnPlayers(room, [0]);
        return room;
    }

    /// <summary>The game's oracle in its story room, with the given ID.</summary>
    public static Oracle StoryOracle(Oracle.OracleID id)
    {
        Room room = new Room(game, new AbstractRoom(id + "_AI", ++rooms));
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
            sLeaser.Update(0.5f, camera, new Vector2(0f, 0f));
        }
        return (graphics, sLeaser.sprites);
    }

    /// <summary>Pebbles holds the conversation to its end; returns what reached the dialog box, and the pauses, in order.</summary>
    public static List<string> Converse(Conversation.ID id)
    {
        DialogBox box = new DialogBox();
        var conversation = new SSOracleBehavior.PebblesConversation((SSOracleBehavior)StoryOracle(Oracle.OracleID.SS).oracleBehavior, new SSOracleBehavior.ConversationBehavior(), id, box);
        return conversation.events.ToList().Select(next =>
        {
            while (conversation.events.Contains(next)) conversation.Update();
            return next is SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent pause ? "(pause " + pause.pauseFrames + ")" : box.messages[^1];
        }).ToList();
    }

    /// <summary>The camera takes the spear on and draws it for two frames; returns sprite 0.</summary>
    public static FSprite DrawSpear(Spear spear)
    {
        RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser(spear, camera);
        sLeaser.Update(0.5f, camera, new Vector2(0f, 0f));
        sLeaser.Update(0.5f, camera, new Vector2(0f, 0f));
        return sLeaser.sprites[0];
    }

    /// <summary>Counts a lizard's spits over the animation steps.</summary>
    public static int Spits(bool redSpit, int steps)
    {
        Lizard lizard = new Lizard();
        lizard.AI.redSpitAI = redSpit ? new LizardAI.LizardSpitTracker() : null;
        return Enumerable.Range(0, steps).Count(_ => lizard.ActAnimation());
    }
}

public static class Program
{
    /// <summary>Arguments: the labels of the modules to tick, --room NAME (total_ai) and --mod DIR (mod).</summary>
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        string modDir = "mod", roomName = "total_ai";
        List<string> tick = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--mod") modDir = args[++i];
            else if (args[i] == "--room") roomName = args[++i];
            else tick.Add(args[i]);
        }
        OptionInterface oi;
        try
        {
            oi = Host.Load(modDir);
        }
        catch (Exception e)
        {
            Console.WriteLine("The mod failed to load: " + e.Message);
            return 1;
        }
        tick.Where(name => !Host.Tick(oi, name, true)).ToList().ForEach(name => Console.WriteLine($"No option is labelled '{name}'."));
        Console.WriteLine("Options:");
        Host.Options(oi).ForEach(o => Console.WriteLine($"  [{(o.box.value == "true" ? "x" : " ")}] {o.label.text} (hover: {o.box.description})"));

        Console.WriteLine($"Every Iterator, arena {roomName}:");
        Room arena = Host.Arena(roomName);
        arena.updateList.ForEach(obj => Console.WriteLine("  " + (obj is Oracle o ? $"{o.ID} {o.oracleBehavior.GetType().Name}, {o.abstractPhysicalObject.pos}" : obj.GetType().Name)));
        foreach (Oracle oracle in arena.updateList.OfType<Oracle>())
        {
            LightSource light = oracle.MoonLight;
            if (light != null) Console.WriteLine($"  {oracle.ID} light {light.color}, alpha {light.alpha}, radius {light.rad}, in room {arena.updateList.Contains(light)}");
            Console.WriteLine("  " + Describe(oracle));
        }

        Console.WriteLine("Squidward Pebbles, Pebbles' chamber:\n  " + Describe(Host.StoryOracle(Oracle.OracleID.SS)));
        foreach (Conversation.ID id in new[] { Conversation.ID.Pebbles_Yellow, Conversation.ID.Pebbles_White })
        {
            Console.WriteLine($"  {id}:\n    " + string.Join("\n    ", Host.Converse(id)));
        }

        Console.WriteLine("Minecraft, sprite 0 after two frames:");
        foreach (Spear spear in new[] { new Spear(), new ExplosiveSpear() })
        {
            FSprite sprite = Host.DrawSpear(spear);
            Console.WriteLine($"  {spear.GetType().Name} {sprite.element.name}, {sprite.color}, scale {sprite.scale}");
        }

        PhysicalObject gourmand = (PhysicalObject)Host.Arena("SU_A41").updateList[0];
        Console.WriteLine($"Super Gourb, from the stomach of a Gourmand at {gourmand.abstractPhysicalObject.pos}:");
        for (int i = 0; i < 6; i++)
        {
            AbstractPhysicalObject item = GourmandCombos.RandomStomachItem(gourmand);
            Console.WriteLine($"  {(item is AbstractCreature c ? "creature " + c.creatureTemplate.type : "object " + item.type)}, {item.pos}, {item.ID}");
        }
        Console.WriteLine($"Super Spitter, spits in 20 steps: red-spit lizard {Host.Spits(true, 20)}, lizard without red-spit AI {Host.Spits(false, 20)}");
        return 0;
    }

    static string Describe(Oracle oracle)
    {
        var (g, s) = Host.DrawOracle(oracle);
        return $"{oracle.ID} body {s[g.HeadSprite].color}, eyes {s[g.EyeSprite(0)].color}, gown {Hsl(s[g.gownSprite].color)}, " +
            $"phone {(s[g.PhoneSprite(0, 2)].isVisible ? "shown" : "hidden")}, halo {(s[g.haloSprite].isVisible ? "shown" : "hidden")}";
    }

    static string Hsl(Color c)
    {
        float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b)), l = (max + min) / 2f, d = max - min;
        float h = d == 0f ? 0f : max == c.r ? (c.g - c.b) / d : max == c.g ? (c.b - c.r) / d + 2f : (c.r - c.g) / d + 4f;
        return $"HSL({(h / 6f + 1f) % 1f:0.###}, {(d == 0f ? 0f : d / (1f - Math.Abs(2f * l - 1f))):0.###}, {l:0.###})";
    }
}
