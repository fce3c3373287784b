using System.Diagnostics;
using Menu.Remix;
using MoreSlugcats;
using RWCustom;
using UnityEngine;
using Xunit;

// Hooks and options are process-wide: the mod is loaded once and the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the mod's start as the example's host loads it, then the branches they rest on.</summary>
public class Jobs
{
    static readonly string modDir = Path.Combine(Root(AppContext.BaseDirectory), "mod");
    static readonly OptionInterface options = Host.Load(modDir);

    static string Root(string dir) => File.Exists(Path.Combine(dir, "mod", "modinfo.json")) ? dir : Root(Path.GetDirectoryName(dir));

    /// <summary>Ticks the named modules and unticks the others.</summary>
    static void Only(params string[] names)
    {
        foreach (var (label, box) in Host.Options(options)) box.value = names.Contains(label.text) ? "true" : "false";
    }

    static void Near(Color want, Color got) => Assert.Equal($"{want}", $"{got}");

    static (int, string) Example(string dir)
    {
        using Process run = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "example.dll"), "--mod", dir]) { RedirectStandardOutput = true });
        string output = run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        return (run.ExitCode, output);
    }

    [Fact]
    public void Load_RegistersOptionsUnderTheModsId_AndInstallsTheModulesOnce()
    {
        Assert.Same(options, MachineConnector.GetRegisteredOI("modrequestsvol1"));
        Assert.Equal(["EveryIterator", "Minecraft", "SquidPebbles", "SuperGourb", "SuperSpitter"], Host.Options(options).Select(o => o.box.cfgEntry.key));
        Host.rainWorld.OnModsInit();
        Only("Every Iterator");
        Assert.Equal(5, Host.Arena("total_ai").updateList.OfType<Oracle>().Count());
    }

    [Fact]
    public void Example_ListsFiveOptionsOff_AndFailsNamingAMissingImage()
    {
        Assert.Equal(5, Example(modDir).Item2.Split("  [ ] ").Length - 1);
        string broken = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in new[] { "modinfo.json", "mvr_stonesword.png", "plugins/ModRequestsVol1.dll" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(broken, file)));
            File.Copy(Path.Combine(modDir, file), Path.Combine(broken, file));
        }
        var (code, output) = Example(broken);
        Assert.Equal(1, code);
        Assert.Contains("mvr_netheritesword.png", output);
    }

    [Fact]
    public void Options_TickingABoxTurnsThatModuleOnAndNoOther()
    {
        Only();
        Assert.True(Host.Tick(options, "Super Spitter", true));
        Assert.Equal(["false", "false", "false", "false", "true"], Host.Options(options).Select(o => o.box.value));
        Assert.Equal("Turns Spitting Lizards into machine guns", Host.Options(options)[4].box.description);
        Assert.False(Host.Tick(options, "Nothing", true));
    }

    [Fact]
    public void EveryIterator_SpawnsFiveOraclesApart_ThatDrawInTheirColours()
    {
        Only("Every Iterator");
        Room room = Host.Arena("Total_AI");
        List<Oracle> oracles = room.updateList.OfType<Oracle>().ToList();
        Assert.IsType<Player>(room.updateList[0]);
        Assert.Equal(["SS", "DM", "ST", "NSH", "SRS"], oracles.Select(o => o.ID.value));
        Assert.All(oracles, o => Assert.Equal("TotalOracleBehavior", o.oracleBehavior.GetType().Name));
        Assert.Equal(5, oracles.Select(o => o.abstractPhysicalObject.pos.x).Distinct().Count());
        Assert.DoesNotContain(oracles, o => o.abstractPhysicalObject.pos.x == 15);
        LightSource light = oracles[1].MoonLight;
        Assert.Equal((true, $"{new Color(0f, 0f, 1f)}", 0.8f, 200f), (room.updateList.Contains(light), $"{light.color}", light.alpha, light.rad));

        var drawn = oracles.Select(Host.DrawOracle).ToList();
        var (g, s) = drawn[3];
        Near(new Color(0.435f, 0.969f, 0.224f), s[g.FootSprite(1, 1)].color);
        Near(new Color(0.02f, 0f, 0f), s[g.EyeSprite(1)].color);
        Near(Custom.HSL2RGB(0.8f, 0.9f, 0.6f), s[g.gownSprite].color);
        Near(g.gown.Color(0.4f), ((TriangleMesh)s[g.HandSprite(0, 1)]).verticeColors[24]);
        Assert.False(s[g.PhoneSprite(1, 2)].isVisible);
        (g, s) = drawn[4];
        Near(new Color(0.98f, 1f, 0.584f), s[g.neckSprite].color);
        Near(Custom.HSL2RGB(0.825f, 0.525f, 0.809f), s[g.gownSprite].color);
        Assert.True(s[g.PhoneSprite(1, 2)].isVisible);
    }

    [Fact]
    public void EveryIterator_LeavesOtherRoomsAndTheModuleOffToTheGame()
    {
        Only("Every Iterator");
        Assert.Empty(Host.Arena("arena_a").updateList.OfType<Oracle>());
        Assert.IsType<SSOracleBehavior>(Host.StoryOracle(Oracle.OracleID.SS).oracleBehavior);
        Only();
        Assert.Empty(Host.Arena("total_ai").updateList.OfType<Oracle>());
    }

    [Fact]
    public void EveryIterator_WithoutTotalOracleBehaviorThePatchesLetTheHostsPebblesCodeFail()
    {
        Only("Every Iterator");
        Oracle pebbles = Host.Arena("total_ai").updateList.OfType<Oracle>().First();
        pebbles.oracleBehavior = new OracleBehavior(pebbles);
        Assert.Throws<NullReferenceException>(() => Host.DrawOracle(pebbles));
    }

    [Fact]
    public void SquidPebbles_RestylesBothPebbles_AndReplacesPebblesYellow()
    {
        Only("Squidward Pebbles");
        foreach (Oracle.OracleID id in new[] { Oracle.OracleID.SS, MoreSlugcatsEnums.OracleID.ST })
        {
            var (g, s) = Host.DrawOracle(Host.StoryOracle(id));
            Near(new Color(0.675f, 0.824f, 0.773f), s[g.HeadSprite].color);
            Near(new Color(0.02f, 0f, 0f), s[g.EyeSprite(0)].color);
            Near(Custom.HSL2RGB(0.065f, 0.7f, 0.4f), s[g.gownSprite].color);
            Near(Custom.HSL2RGB(0.02f, 0.6f, 0.4f), g.gown.Color(1f));
            Assert.Equal(id == Oracle.OracleID.SS, !s[g.haloSprite].isVisible);
        }
        Host.rainWorld.inGameTranslator.strings["...Spongebob, is this reaching you?"] = "...Bob?";
        List<string> lines = Host.Converse(Conversation.ID.Pebbles_Yellow);
        Host.rainWorld.inGameTranslator.strings.Clear();
        Assert.Equal((8, "...Bob?", "(pause 4)", "(pause 10)"), (lines.Count, lines[0], lines[1], lines[6]));
        Assert.StartsWith("So your best bet", lines[7]);
    }

    [Fact]
    public void SquidPebbles_KeepsOtherConversations_AndTheGamesPebblesWhenOff()
    {
        Only("Squidward Pebbles");
        Assert.Equal(["[Pebbles_White, the game's line]"], Host.Converse(Conversation.ID.Pebbles_White));
        Only();
        var (g, s) = Host.DrawOracle(Host.StoryOracle(Oracle.OracleID.SS));
        Near(new Color(0.9f, 0.85f, 0.8f), s[g.HeadSprite].color);
        Near(Custom.HSL2RGB(0.575f, 0.5f, 0.5f), s[g.gownSprite].color);
        Assert.True(s[g.haloSprite].isVisible);
        Assert.Equal(3, Host.Converse(Conversation.ID.Pebbles_Yellow).Count);
    }

    [Fact]
    public void Minecraft_DrawsEachSpearsSwordEveryFrame()
    {
        Only("Minecraft");
        foreach (var (spear, element) in new (Spear, string)[] { (new Spear(), "mvr_stonesword"), (new ExplosiveSpear(), "mvr_netheritesword") })
        {
            RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser(spear, Host.camera);
            for (int frame = 0; frame < 3; frame++)
            {
                sLeaser.Update(0.5f, Host.camera, new Vector2(0f, 0f));
                Assert.Equal((element, $"{new Color(1f, 1f, 1f)}", 0.4f), (sLeaser.sprites[0].element.name, $"{sLeaser.sprites[0].color}", sLeaser.sprites[0].scale));
            }
        }
    }

    [Fact]
    public void SuperGourb_PullsRegisteredObjectsAndCreatures_AtTheCallersPlaceWithNewIDs()
    {
        Only("Super Gourb");
        PhysicalObject gourmand = (PhysicalObject)Host.Arena("SU_A41").updateList[0];
        List<AbstractPhysicalObject> items = Enumerable.Range(0, 60).Select(_ => GourmandCombos.RandomStomachItem(gourmand)).ToList();
        Assert.Contains(items, i => i is AbstractCreature);
        Assert.Contains(items, i => i is not AbstractCreature);
        Assert.All(items, i => Assert.Contains(i is AbstractCreature c ? c.creatureTemplate.type.value : i.type.value,
            i is AbstractCreature ? CreatureTemplate.Type.values.entries : AbstractPhysicalObject.AbstractObjectType.values.entries));
        Assert.All(items, i => Assert.Equal($"{gourmand.abstractPhysicalObject.pos}", $"{i.pos}"));
        Assert.Equal(60, items.Select(i => i.ID.number).Distinct().Count());
    }

    [Fact]
    public void SuperSpitter_RedSpitLizardsSpitEveryStep_OthersNever()
    {
        Only("Super Spitter");
        Assert.Equal((20, 0), (Host.Spits(true, 20), Host.Spits(false, 20)));
    }

    [Fact]
    public void ModulesOff_KeepTheGamesSpear_StomachPick_AndSpitDelay()
    {
        Only();
        RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser(new ExplosiveSpear(), Host.camera);
        sLeaser.Update(0.5f, Host.camera, new Vector2(0f, 0f));
        Assert.Equal(("SmallSpear", 1f), (sLeaser.sprites[0].element.name, sLeaser.sprites[0].scale));
        Assert.Equal("Rock", GourmandCombos.RandomStomachItem((PhysicalObject)Host.Arena("SU_A41").updateList[0]).type.value);
        Assert.Equal(2, Host.Spits(true, 20));
    }
}
