// Stand-in for the game's own assembly (with More Slugcats) but its oracles: only what the mod, example and tests touch.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>An extensible enum: registered values are listed in their type's values; two are equal by value.</summary>
public class ExtEnum<T> where T : ExtEnum<T>
{
    public static ExtEnumType values;
    public readonly string value;

    static ExtEnum()
    {
        values = new ExtEnumType();
        // A type's own values register in its static constructor, which reading values alone would not run.
        RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
    }

    public ExtEnum(string value, bool register)
    {
        this.value = value;
        if (register) values.entries.Add(value);
    }

    public override string ToString() => value;
    public static bool operator ==(ExtEnum<T> a, ExtEnum<T> b) => a?.value == b?.value;
    public static bool operator !=(ExtEnum<T> a, ExtEnum<T> b) => a?.value != b?.value;
}

public class ExtEnumType
{
    public List<string> entries = new List<string>();
    public int Count => entries.Count;
}

public static class ModManager
{
    public static List<string> ActiveMods = new List<string>();
}

public class RainWorld
{
    public InGameTranslator inGameTranslator = new InGameTranslator();

    public void OnModsInit()
    {
    }
}

// The language here is English, which needs no translation.
public class InGameTranslator
{
    public string Translate(string s) => s;
}

public class RainWorldGame(RainWorld rainWorld)
{
    public RainWorld rainWorld = rainWorld;
    public World world = new World();
    int lastID;

    /// <summary>
    /// Returns a plain int counter, 1 on the first call, where the game's GetNewID gives an
    /// EntityID.
    /// </summary>
    public int GetNewID() => ++lastID;
}

public class World
{
}

public struct WorldCoordinate(int room, int x, int y, int abstractNode)
{
    public int room = room, x = x, y = y;

    public override string ToString() => "room " + room + " tile (" + x + ", " + y + ")";
}

public class AbstractRoom(string name, int index)
{
    public string name = name;
    public int index = index;
}

public class Room(RainWorldGame game, AbstractRoom abstractRoom)
{
    public RainWorldGame game = game;
    public AbstractRoom abstractRoom = abstractRoom;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();

    public World world => game.world;

    public void AddObject(UpdatableAndDeletable obj)
    {
        updateList.Add(obj);
        obj.room = this;
    }

    /// <summary>A tile is 20 units square.</summary>
    public WorldCoordinate GetWorldCoordinate(Vector2 pos) => new WorldCoordinate(abstractRoom.index, (int)(pos.x / 20f), (int)(pos.y / 20f), -1);
}

public class UpdatableAndDeletable
{
    public Room room;
}

public class AbstractPhysicalObject(World world, AbstractPhysicalObject.AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, int ID)
{
    public AbstractObjectType type = type;
    public PhysicalObject realizedObject = realizedObject;
    public WorldCoordinate pos = pos;
    public int ID = ID;

    public class AbstractObjectType(string value, bool register = false) : ExtEnum<AbstractObjectType>(value, register)
    {
        public static readonly AbstractObjectType Creature = new("Creature", true), Rock = new("Rock", true), FlyLure = new("FlyLure", true), Oracle = new("Oracle", true);
    }
}

public class AbstractCreature(World world, CreatureTemplate creatureTemplate, Creature realizedCreature, WorldCoordinate pos, int ID)
    : AbstractPhysicalObject(world, AbstractObjectType.Creature, realizedCreature, pos, ID)
{
    public CreatureTemplate creatureTemplate = creatureTemplate;
}

public class CreatureTemplate
{
    public Type type;

    public class Type(string value, bool register = false) : ExtEnum<Type>(value, register)
    {
        public static readonly Type Slugcat = new("Slugcat", true), GreenLizard = new("GreenLizard", true);
    }
}

public static class StaticWorld
{
    /// <summary>
    /// Builds a new template on each call, where the game returns the template it stores for that
    /// type.
    /// </summary>
    public static CreatureTemplate GetCreatureTemplate(CreatureTemplate.Type type) => new CreatureTemplate { type = type };
}

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public List<Creature.Grasp> grabbedBy;
    public BodyChunk[] bodyChunks;
    public BodyChunkConnection[] bodyChunkConnections;
    public float collisionRange, airFriction, gravity, bounce, surfaceFriction, waterFriction, buoyancy;
    public int collisionLayer;

    public BodyChunk firstChunk => bodyChunks[0];

    // There is no physics here to hold the chunks apart.
    public class BodyChunkConnection(BodyChunk chunk1, BodyChunk chunk2, float distance, BodyChunkConnection.Type type, float elasticity, float weightSymmetry)
    {
        public enum Type
        {
            Normal
        }
    }
}

public class BodyChunk(PhysicalObject owner, int index, Vector2 pos, float rad, float mass)
{
    public Vector2 pos = pos;
}

public class Creature : PhysicalObject
{
    public class Grasp
    {
    }
}

public class Player : Creature
{
}

public class ArenaGameSession(RainWorldGame game)
{
    public RainWorldGame game = game;

    /// <summary>
    /// Each den gives one Player with one body chunk at a fixed spot, x = 110 + 100 × den and y =
    /// 110, so den 0 lands on tile (5, 5). The game instead spawns players at the room's dens.
    /// </summary>
    public void SpawnPlayers(Room room, List<int> suggestedDens)
    {
        foreach (int den in suggestedDens)
        {
            Player player = new Player();
            player.bodyChunks = new[] { new BodyChunk(player, 0, new Vector2(110f + 100f * den, 110f), 9f, 0.7f) };
            player.abstractPhysicalObject = new AbstractCreature(game.world, StaticWorld.GetCreatureTemplate(CreatureTemplate.Type.Slugcat), player, room.GetWorldCoordinate(player.firstChunk.pos), game.GetNewID());
            room.AddObject(player);
        }
    }
}

public interface IDrawable
{
    void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
    void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
    void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
}

public struct RoomPalette
{
}

public class RoomCamera
{
    public RoomPalette currentPalette;

    /// <summary>A drawable's sprites: built and painted as the camera takes it on, then drawn each frame.</summary>
    public class SpriteLeaser
    {
        public IDrawable drawableObject;
        public FSprite[] sprites;

        public SpriteLeaser(IDrawable obj, RoomCamera rCam)
        {
            drawableObject = obj;
            obj.InitiateSprites(this, rCam);
            obj.ApplyPalette(this, rCam, rCam.currentPalette);
        }

        public void Update(float timeStacker, RoomCamera rCam, Vector2 camPos) => drawableObject.DrawSprites(this, rCam, timeStacker, camPos);
    }
}

public class Spear : PhysicalObject, IDrawable
{
    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new[] { new FSprite("SmallSpear") };
    }

    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
    }

    /// <summary>The game sets the spear's element and tint again each frame.</summary>
    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName("SmallSpear");
        sLeaser.sprites[0].color = new Color(0.5f, 0.5f, 0.5f);
    }
}

public class ExplosiveSpear : Spear
{
}

public class Lizard : Creature
{
    public LizardAI AI = new LizardAI();

    /// <summary>Returns whether a lizard with red-spit AI spits in this step: once its delay has run out.</summary>
    public bool ActAnimation()
    {
        if (AI.redSpitAI == null) return false;
        if (AI.redSpitAI.delay > 0)
        {
            AI.redSpitAI.delay--;
            return false;
        }
        AI.redSpitAI.delay = 10;
        return true;
    }
}

public class LizardAI
{
    public LizardSpitTracker redSpitAI;

    public class LizardSpitTracker
    {
        public int delay;
    }
}

namespace MoreSlugcats
{
    /// <summary>
    /// RandomStomachItem draws nothing at random here: every call gives a rock at the caller's
    /// tile, so repeated calls differ only in ID, whereas the game's pick varies.
    /// </summary>
    public static class GourmandCombos
    {
        /// <summary>The game's pick: a rock at the caller's place.</summary>
        public static AbstractPhysicalObject RandomStomachItem(PhysicalObject caller) => new AbstractPhysicalObject(caller.room.world, AbstractPhysicalObject.AbstractObjectType.Rock, null, caller.room.GetWorldCoordinate(caller.firstChunk.pos), caller.room.game.GetNewID());
    }

    public static class MoreSlugcatsEnums
    {
        public static class OracleID
        {
            public static readonly Oracle.OracleID DM = new("DM", true), ST = new("ST", true), CL = new("CL", true);
        }
    }
}

namespace RWCustom
{
    public static class Custom
    {
        public static Color HSL2RGB(float h, float s, float l)
        {
            float q = l < 0.5f ? l * (1f + s) : l + s - l * s, p = 2f * l - q;
            return new Color(Channel(p, q, h + 1f / 3f), Channel(p, q, h), Channel(p, q, h - 1f / 3f));
        }

        static float Channel(float p, float q, float t)
        {
            t = (t % 1f + 1f) % 1f;
            return t < 1f / 6f ? p + (q - p) * 6f * t : t < 0.5f ? q : t < 2f / 3f ? p + (q - p) * (2f / 3f - t) * 6f : p;
        }
    }
}
