// Stand-in for the game's oracles: behaviours, light, Pebbles' conversations and the graphics, holding the code
// shapes that the mod's IL patches look for.
using System.Collections.Generic;
using HUD;
using MoreSlugcats;
using RWCustom;
using UnityEngine;

public class Oracle : PhysicalObject
{
    public OracleID ID;
    public OracleBehavior oracleBehavior;
    public LightSource MoonLight;
    public List<OracleSwarmer> mySwarmers;
    public List<PebblesPearl> marbles;
    public OracleArm arm;

    /// <summary>The game's own oracle: Pebbles with his behaviour, one chunk at the middle of its abstract tile.</summary>
    public Oracle(AbstractPhysicalObject abstractPhysicalObject, Room room)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
        this.room = room;
        // Always Pebbles with an SSOracleBehavior here, whatever the room; the game's constructor
        // picks the ID, and with it the behaviour, from the room's name.
        ID = OracleID.SS;
        bodyChunks = new[] { new BodyChunk(this, 0, new Vector2(abstractPhysicalObject.pos.x * 20f + 10f, abstractPhysicalObject.pos.y * 20f + 10f), 6f, 0.5f) };
        oracleBehavior = new SSOracleBehavior(this);
        arm = new OracleArm(this);
    }

    public class OracleID(string value, bool register = false) : ExtEnum<OracleID>(value, register)
    {
        public static readonly OracleID SS = new("SS", true), SL = new("SL", true);
    }

    public class OracleArm(Oracle oracle)
    {
    }
}

public class OracleSwarmer
{
}

public class PebblesPearl
{
}

public class LightSource(Vector2 pos, bool environmentalLight, Color color, UpdatableAndDeletable tiedToObject) : UpdatableAndDeletable
{
    public Vector2 pos = pos;
    public Color color = color;
    public float alpha = 1f, rad = 100f;

    public void HardSetAlpha(float a) => alpha = a;
    public void HardSetRad(float r) => rad = r;
}

public class OracleBehavior(Oracle oracle)
{
    public Oracle oracle = oracle;
}

public class SSOracleBehavior(Oracle oracle) : OracleBehavior(oracle)
{
    /// <summary>How far the oracle is at work; its graphics light the halo and light source by it.</summary>
    public float working = 1f;

    // Named by a using line of the mod.
    public static class Conversation
    {
    }

    public class ConversationBehavior
    {
    }

    public class PebblesConversation : global::Conversation
    {
        public SSOracleBehavior owner;
        public ConversationBehavior convBehav;

        public PebblesConversation(SSOracleBehavior owner, ConversationBehavior convBehav, ID id, DialogBox dialogBox) : base(id, dialogBox)
        {
            this.owner = owner;
            this.convBehav = convBehav;
            AddEvents();
        }

        /// <summary>The game's lines for each conversation; here placeholders for them.</summary>
        public void AddEvents()
        {
            if (id == ID.Pebbles_Yellow)
            {
                events.Add(new TextEvent(this, 0, "[Pebbles_Yellow, the game's line]", 0));
                events.Add(new PauseAndWaitForStillEvent(this, convBehav, 20));
            }
            else if (id == ID.Pebbles_White)
            {
                events.Add(new TextEvent(this, 0, "[Pebbles_White, the game's line]", 0));
            }
        }

        /// <summary>Waits pauseFrames once the player is still; players here are always still.</summary>
        public class PauseAndWaitForStillEvent(global::Conversation owner, ConversationBehavior convBehav, int pauseFrames) : DialogueEvent(owner, pauseFrames)
        {
            public int pauseFrames = pauseFrames;
        }
    }
}

public class Conversation(Conversation.ID id, DialogBox dialogBox)
{
    public ID id = id;
    public DialogBox dialogBox = dialogBox;
    public List<DialogueEvent> events = new List<DialogueEvent>();
    int waited;

    /// <summary>One frame: the first event waits out its initialWait, then acts and leaves the list.</summary>
    public void Update()
    {
        if (events.Count == 0 || waited++ < events[0].initialWait) return;
        waited = 0;
        events[0].Activate();
        events.RemoveAt(0);
    }

    public class ID(string value, bool register = false) : ExtEnum<ID>(value, register)
    {
        public static readonly ID Pebbles_White = new("Pebbles_White", true), Pebbles_Yellow = new("Pebbles_Yellow", true);
    }

    public class DialogueEvent(Conversation owner, int initialWait)
    {
        public Conversation owner = owner;
        public int initialWait = initialWait;

        public virtual void Activate()
        {
        }
    }

    public class TextEvent(Conversation owner, int initialWait, string text, int textLinger) : DialogueEvent(owner, initialWait)
    {
        public override void Activate() => owner.dialogBox.NewMessage(text, textLinger);
    }
}

namespace HUD
{
    public class DialogBox
    {
        public List<string> messages = new List<string>();

        /// <summary>
        /// Only records the text and ignores extraLinger, unlike the game's dialog box, which
        /// queues the message to be shown on screen and keeps it up longer by that amount.
        /// </summary>
        public void NewMessage(string text, int extraLinger) => messages.Add(text);
    }
}

public class GraphicsModule(PhysicalObject owner)
{
    public PhysicalObject owner = owner;
}

/// <summary>
/// The oracle's sprites (a hand's second is a sleeve mesh of seven 4-vertex segments). Parts of DrawSprites and
/// Update read the behaviour as SSOracleBehavior, so any other fails there.
/// </summary>
public class OracleGraphics : GraphicsModule, IDrawable
{
    public int firstBodyChunkSprite = 0, neckSprite = 2, HeadSprite = 3, ChinSprite = 4, haloSprite = 21, gownSprite = 22, totalSprites = 23;
    public Gown gown;
    public LightSource lightsource;

    public OracleGraphics(PhysicalObject ow) : base(ow)
    {
        gown = new Gown(this);
        lightsource = new LightSource(ow.firstChunk.pos, false, new Color(1f, 1f, 1f), ow);
    }

    public Oracle oracle => owner as Oracle;
    public bool IsPebbles => oracle.ID == Oracle.OracleID.SS;
    public bool IsMoon => oracle.ID == Oracle.OracleID.SL;
    public bool IsPastMoon => oracle.ID == MoreSlugcatsEnums.OracleID.DM;
    public bool IsSaintPebbles => oracle.ID == MoreSlugcatsEnums.OracleID.ST;
    public bool IsRottedPebbles => oracle.ID == MoreSlugcatsEnums.OracleID.CL;

    public int EyeSprite(int e) => 5 + e;
    public int PhoneSprite(int side, int part) => 7 + side * 3 + part;
    public int HandSprite(int side, int part) => 13 + side * 2 + part;
    public int FootSprite(int side, int part) => 17 + side * 2 + part;

    public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        sLeaser.sprites = new FSprite[totalSprites];
        for (int i = 0; i < totalSprites; i++)
        {
            sLeaser.sprites[i] = i == HandSprite(0, 1) || i == HandSprite(1, 1) ? new TriangleMesh(28) : new FSprite("Futile_White");
        }
        // Moon's path: she wears no halo.
        if (IsMoon || IsPastMoon || IsRottedPebbles)
        {
            sLeaser.sprites[haloSprite].isVisible = false;
        }
    }

    public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        foreach (FSprite sprite in sLeaser.sprites)
        {
            sprite.color = new Color(0.9f, 0.85f, 0.8f);
        }
        for (int i = 0; i < 2; i++)
        {
            sLeaser.sprites[EyeSprite(i)].color = new Color(0f, 0f, 0f);
        }
        sLeaser.sprites[gownSprite].color = gown.Color(0.5f);
    }

    public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        sLeaser.sprites[haloSprite].alpha = 1f;
        if (IsPebbles || IsPastMoon || IsSaintPebbles)
        {
            sLeaser.sprites[haloSprite].alpha = (oracle.oracleBehavior as SSOracleBehavior).working;
        }
        sLeaser.sprites[haloSprite].scaleY = 1f;
        if (IsPastMoon)
        {
            sLeaser.sprites[haloSprite].scaleY = 0.5f + (oracle.oracleBehavior as SSOracleBehavior).working / 2f;
        }
    }

    public void Update()
    {
        if (IsRottedPebbles)
        {
            lightsource.HardSetAlpha(0f);
        }
        else
        {
            lightsource.HardSetAlpha((oracle.oracleBehavior as SSOracleBehavior).working);
        }
        lightsource.pos = oracle.firstChunk.pos;
    }

    public class Gown(OracleGraphics owner)
    {
        public OracleGraphics owner = owner;

        public Color Color(float f) => Custom.HSL2RGB(Mathf.Lerp(0.55f, 0.6f, f), 0.5f, Mathf.Lerp(0.4f, 0.6f, f));
    }
}
