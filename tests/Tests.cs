/*
 * Tests the mod end to end: a static host loads it once from the mod folder found above the test
 * output, and most tests read the text printed by the example program, run in a child process with
 * chosen options ticked. Two such outputs, every option on and every option off, are made once and
 * shared by several tests. Other tests tick options in process through Only, then call the shared
 * host, its arenas and oracles directly. Those depend on the load having built the options first,
 * and on tests running one at a time.
 */
using System.Diagnostics;
using Menu.Remix;
using MoreSlugcats;
using RWCustom;
using Xunit;

// Hooks and options are process-wide: the mod is loaded once and the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The load, the options and each module, run as a user runs the example, then their branches; the rest in process.</summary>
public class ModTests
{
    /// <summary>
    /// Made once with the type, so every test shares one loaded mod and one options object.
    /// </summary>
    static readonly string modDir = Path.Combine(Root(AppContext.BaseDirectory), "mod");
    static readonly OptionInterface options = Host.Load(modDir);
    /// <summary>
    /// Each label passed to the example ticks the option of that name, so allOn has all five ticked
    /// and allOff none.
    /// </summary>
    static readonly string allOn = Example("Every Iterator", "Minecraft", "Squidward Pebbles", "Super Gourb", "Super Spitter"), allOff = Example();

    /// <summary>
    /// Walks up from the test output one directory at a time until it finds a folder holding
    /// mod/modinfo.json. At the filesystem root GetDirectoryName gives null and Path.Combine
    /// throws, so the type fails to initialise.
    /// </summary>
    static string Root(string dir) => File.Exists(Path.Combine(dir, "mod", "modinfo.json")) ? dir : Root(Path.GetDirectoryName(dir));

    /// <summary>
    /// Runs example.dll under dotnet with --mod pointing at the mod folder, followed by the given
    /// arguments. Only standard output is captured. It is read to the end before WaitForExit, so a
    /// full pipe cannot stall the child. Then "exit N" is appended so tests can match the exit
    /// code, as in "...folders\nexit 1".
    /// </summary>
    static string Example(params string[] args)
    {
        using Process run = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "example.dll"), "--mod", modDir, .. args]) { RedirectStandardOutput = true });
        string output = run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        return output + "exit " + run.ExitCode;
    }

    /// <summary>
    /// Sets every option's checkbox by its label, ticked if named and unticked otherwise, so
    /// options left on by an earlier test never carry over.
    /// </summary>
    static void Only(params string[] names) => Host.Options(options).ForEach(o => o.box.value = names.Contains(o.label.text) ? "true" : "false");

    [Fact]
    public void Load_RegistersOptionsUnderTheModsId_InstallsTheModulesOnce_AndFailsNamingAMissingImage()
    {
        Assert.Same(options, MachineConnector.GetRegisteredOI("modrequestsvol1"));
        Assert.Equal(["EveryIterator", "Minecraft", "SquidPebbles", "SuperGourb", "SuperSpitter"], Host.Options(options).Select(o => o.box.cfgEntry.key));
        Host.rainWorld.OnModsInit();
        Only("Every Iterator");
        // With only Every Iterator on, the total_ai arena holds five oracles.
        Assert.Equal(5, Host.Arena("total_ai").updateList.OfType<Oracle>().Count());

        // The temp copy has the mod info, the stone sword image and the plugin but not
        // mvr_netheritesword.png. The run must end with exit 1 and a message naming that image.
        string broken = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in new[] { "modinfo.json", "mvr_stonesword.png", "plugins/ModRequestsVol1.dll" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(broken, file)));
            File.Copy(Path.Combine(modDir, file), Path.Combine(broken, file));
        }
        Assert.EndsWith("Couldn't load image mvr_netheritesword.png from the mod folders\nexit 1", Example("--mod", broken));
    }

    [Fact]
    public void Options_AllStartOff_AndTickingOneTurnsOnlyThatModuleOn()
    {
        // Split gives one more piece than there are matches, so five unticked boxes give six
        // pieces.
        Assert.Equal(5, allOff.Split("  [ ] ").Length - 1);
        // The unknown label is reported first, and the run still goes on with Super Spitter
        // ticked.
        string output = Example("Super Spitter", "Nothing");
        Assert.StartsWith("No option is labelled 'Nothing'.", output);
        Assert.Equal(4, output.Split("  [ ] ").Length - 1);
        Assert.Contains("  [x] Super Spitter (hover: Turns Spitting Lizards into machine guns)", output);
    }

    [Fact]
    public void EveryIterator_SpawnsFiveOraclesApartAfterThePlayer_ThatDrawInTheirColours()
    {
        // The oracles follow the player and the light, one per ID, at x tiles 12, 18, 24, 30 and
        // 36, six apart on row 17.
        Assert.Contains("total_ai:\n  Player\n  LightSource\n  SS TotalOracleBehavior, room 1 tile (12, 17)\n  DM TotalOracleBehavior, room 1 tile (18, 17)\n" +
            "  ST TotalOracleBehavior, room 1 tile (24, 17)\n  NSH TotalOracleBehavior, room 1 tile (30, 17)\n  SRS TotalOracleBehavior, room 1 tile (36, 17)\n", allOn);
        Assert.Contains("DM light RGBA(0.000, 0.000, 1.000, 1.000), alpha 0.8, radius 200, in room True", allOn);
        Assert.Contains("NSH body RGBA(0.435, 0.969, 0.224, 1.000), eyes RGBA(0.020, 0.000, 0.000, 1.000), gown HSL(0.8, 0.9, 0.6), phone hidden", allOn);
        Assert.Contains("SRS body RGBA(0.980, 1.000, 0.584, 1.000), eyes RGBA(0.020, 0.000, 0.000, 1.000), gown HSL(0.825, 0.525, 0.809), phone shown", allOn);
    }

    [Fact]
    public void EveryIterator_LeavesOtherRoomsToTheGame_AndOnlyThePatchesKeepItsOraclesDrawable()
    {
        // Outside total_ai the room lists only the player, with no oracles added.
        Assert.Contains("arena_a:\n  Player\nSquidward", Example("Every Iterator", "--room", "arena_a"));
        Only("Every Iterator");
        Assert.IsType<SSOracleBehavior>(Host.StoryOracle(Oracle.OracleID.SS).oracleBehavior);
        List<Oracle> oracles = Host.Arena("total_ai").updateList.OfType<Oracle>().ToList();
        // Index 3 is NSH, by the listing order above. Vertex 24 opens the last of the sleeve's
        // seven 4-vertex segments (6 × 4), and it must carry the gown colour at 0.4.
        var (g, s) = Host.DrawOracle(oracles[3]);
        Assert.Equal($"{g.gown.Color(0.4f)}", $"{((TriangleMesh)s[g.HandSprite(0, 1)]).verticeColors[24]}");
        // With a plain OracleBehavior, the graphics' reads of the behaviour as SSOracleBehavior
        // give null, so drawing throws.
        oracles[0].oracleBehavior = new OracleBehavior(oracles[0]);
        Assert.Throws<NullReferenceException>(() => Host.DrawOracle(oracles[0]));
    }

    [Fact]
    public void SquidPebbles_RestylesBothPebbles_AndReplacesPebblesYellowAlone()
    {
        Assert.Contains("chamber:\n  SS body RGBA(0.675, 0.824, 0.773, 1.000), eyes RGBA(0.020, 0.000, 0.000, 1.000), gown HSL(0.065, 0.7, 0.4), phone shown, halo hidden", allOn);
        Assert.Contains("ST body RGBA(0.675, 0.824, 0.773, 1.000), eyes RGBA(0.020, 0.000, 0.000, 1.000), gown HSL(0.065, 0.7, 0.4), phone shown, halo shown", allOn);
        Assert.Contains("Pebbles_Yellow:\n    ...Spongebob, is this reaching you?\n    (pause 4)\n    A little fry cook", allOn);
        Assert.Contains("Krabs.\n    (pause 10)\n    So your best bet", allOn);
        Assert.Contains("Pebbles_White:\n    [Pebbles_White, the game's line]", allOn);
        Only("Squidward Pebbles");
        // The stub's own gown at 1 would give HSL(0.6, 0.5, 0.6), so matching HSL(0.02, 0.6, 0.4)
        // shows that the restyle reaches a newly built OracleGraphics for Pebbles.
        Assert.Equal($"{Custom.HSL2RGB(0.02f, 0.6f, 0.4f)}", $"{new OracleGraphics(Host.StoryOracle(Oracle.OracleID.SS)).gown.Color(1f)}");
    }

    [Fact]
    public void Minecraft_DrawsEachSpearsSwordEveryFrame()
    {
        Assert.Contains("Spear mvr_stonesword, RGBA(1.000, 1.000, 1.000, 1.000), scale 0.4\n  ExplosiveSpear mvr_netheritesword, RGBA(1.000, 1.000, 1.000, 1.000), scale 0.4", allOn);
    }

    [Fact]
    public void SuperGourb_PullsRegisteredObjectsAndCreatures_AtTheCallersPlaceWithNewIDs()
    {
        Only("Super Gourb");
        PhysicalObject gourmand = (PhysicalObject)Host.Arena("SU_A41").updateList[0];
        // Sixty draws from the first object in SU_A41 are expected to give both creatures and
        // plain objects.
        List<AbstractPhysicalObject> items = Enumerable.Range(0, 60).Select(_ => GourmandCombos.RandomStomachItem(gourmand)).ToList();
        Assert.Contains(items, i => i is AbstractCreature);
        Assert.Contains(items, i => i is not AbstractCreature);
        // A creature must be of a registered creature type, and any other item of a registered
        // object type other than "Creature".
        Assert.All(items, i => Assert.Contains((i as AbstractCreature)?.creatureTemplate.type.value ?? i.type.value,
            i is AbstractCreature ? CreatureTemplate.Type.values.entries : AbstractPhysicalObject.AbstractObjectType.values.entries.Except(["Creature"])));
        Assert.All(items, i => Assert.Equal($"{gourmand.abstractPhysicalObject.pos}", $"{i.pos}"));
        // No two of the sixty items share an ID.
        Assert.Equal(60, items.Select(i => i.ID).Distinct().Count());
    }

    [Fact]
    public void SuperSpitter_RedSpitLizardsSpitEveryStep_OthersNever()
    {
        Assert.Contains("red-spit lizard 20, lizard without red-spit AI 0", allOn);
    }

    [Fact]
    public void ModulesOff_LeaveTheGamesOracles_Pebbles_Spears_StomachAndSpitters()
    {
        Assert.Contains("total_ai:\n  Player\nSquidward", allOff);
        // The unpatched SS keeps the stub's palette: body (0.9, 0.85, 0.8), black eyes and the
        // gown at 0.5.
        Assert.Contains("SS body RGBA(0.900, 0.850, 0.800, 1.000), eyes RGBA(0.000, 0.000, 0.000, 1.000), gown HSL(0.575, 0.5, 0.5), phone shown, halo shown", allOff);
        Assert.Contains("Pebbles_Yellow:\n    [Pebbles_Yellow, the game's line]\n    (pause 20)\n", allOff);
        // Without Minecraft both spears keep the grey SmallSpear sprite at scale 1.
        Assert.Contains("Spear SmallSpear, RGBA(0.500, 0.500, 0.500, 1.000), scale 1\n  ExplosiveSpear SmallSpear", allOff);
        Assert.DoesNotContain("creature", allOff);
        // Unpatched, the red-spit lizard spits twice in the same run, against 20 with Super
        // Spitter.
        Assert.Contains("red-spit lizard 2,", allOff);
    }
}
