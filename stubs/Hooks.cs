// Stand-in for the hook namespaces that MonoMod's HookGen generates from the game's assembly (MMHOOK): each event
// adds or removes a hook on one game method through HookEndpointManager. Only the events that the mod uses.
using System.Collections.Generic;
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit { add => HookEndpointManager.Add(typeof(global::RainWorld).GetMethod("OnModsInit"), value); remove => HookEndpointManager.Remove(typeof(global::RainWorld).GetMethod("OnModsInit"), value); }
    }

    public static class Spear
    {
        public delegate void orig_DrawSprites(global::Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public static event hook_DrawSprites DrawSprites { add => HookEndpointManager.Add(typeof(global::Spear).GetMethod("DrawSprites"), value); remove => HookEndpointManager.Remove(typeof(global::Spear).GetMethod("DrawSprites"), value); }
    }

    public static class Lizard
    {
        public delegate bool orig_ActAnimation(global::Lizard self);
        public delegate bool hook_ActAnimation(orig_ActAnimation orig, global::Lizard self);
        public static event hook_ActAnimation ActAnimation { add => HookEndpointManager.Add(typeof(global::Lizard).GetMethod("ActAnimation"), value); remove => HookEndpointManager.Remove(typeof(global::Lizard).GetMethod("ActAnimation"), value); }
    }

    public static class ArenaGameSession
    {
        public delegate void orig_SpawnPlayers(global::ArenaGameSession self, global::Room room, List<int> suggestedDens);
        public delegate void hook_SpawnPlayers(orig_SpawnPlayers orig, global::ArenaGameSession self, global::Room room, List<int> suggestedDens);
        public static event hook_SpawnPlayers SpawnPlayers { add => HookEndpointManager.Add(typeof(global::ArenaGameSession).GetMethod("SpawnPlayers"), value); remove => HookEndpointManager.Remove(typeof(global::ArenaGameSession).GetMethod("SpawnPlayers"), value); }
    }

    public static class Oracle
    {
        public delegate void orig_ctor(global::Oracle self, AbstractPhysicalObject abstractPhysicalObject, global::Room room);
        public delegate void hook_ctor(orig_ctor orig, global::Oracle self, AbstractPhysicalObject abstractPhysicalObject, global::Room room);
        public static event hook_ctor ctor { add => HookEndpointManager.Add(typeof(global::Oracle).GetConstructors()[0], value); remove => HookEndpointManager.Remove(typeof(global::Oracle).GetConstructors()[0], value); }
    }

    public static class OracleGraphics
    {
        public delegate void orig_InitiateSprites(global::OracleGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public delegate void hook_InitiateSprites(orig_InitiateSprites orig, global::OracleGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
        public static event hook_InitiateSprites InitiateSprites { add => HookEndpointManager.Add(typeof(global::OracleGraphics).GetMethod("InitiateSprites"), value); remove => HookEndpointManager.Remove(typeof(global::OracleGraphics).GetMethod("InitiateSprites"), value); }

        public delegate void orig_ApplyPalette(global::OracleGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public delegate void hook_ApplyPalette(orig_ApplyPalette orig, global::OracleGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
        public static event hook_ApplyPalette ApplyPalette { add => HookEndpointManager.Add(typeof(global::OracleGraphics).GetMethod("ApplyPalette"), value); remove => HookEndpointManager.Remove(typeof(global::OracleGraphics).GetMethod("ApplyPalette"), value); }

        public static class Gown
        {
            public delegate UnityEngine.Color orig_Color(global::OracleGraphics.Gown self, float f);
            public delegate UnityEngine.Color hook_Color(orig_Color orig, global::OracleGraphics.Gown self, float f);
            public static event hook_Color Color { add => HookEndpointManager.Add(typeof(global::OracleGraphics.Gown).GetMethod("Color"), value); remove => HookEndpointManager.Remove(typeof(global::OracleGraphics.Gown).GetMethod("Color"), value); }
        }
    }

    public static class SSOracleBehavior
    {
        public static class PebblesConversation
        {
            public delegate void orig_AddEvents(global::SSOracleBehavior.PebblesConversation self);
            public delegate void hook_AddEvents(orig_AddEvents orig, global::SSOracleBehavior.PebblesConversation self);
            public static event hook_AddEvents AddEvents { add => HookEndpointManager.Add(typeof(global::SSOracleBehavior.PebblesConversation).GetMethod("AddEvents"), value); remove => HookEndpointManager.Remove(typeof(global::SSOracleBehavior.PebblesConversation).GetMethod("AddEvents"), value); }
        }
    }

    namespace MoreSlugcats
    {
        public static class GourmandCombos
        {
            public delegate AbstractPhysicalObject orig_RandomStomachItem(PhysicalObject caller);
            public delegate AbstractPhysicalObject hook_RandomStomachItem(orig_RandomStomachItem orig, PhysicalObject caller);
            public static event hook_RandomStomachItem RandomStomachItem { add => HookEndpointManager.Add(typeof(global::MoreSlugcats.GourmandCombos).GetMethod("RandomStomachItem"), value); remove => HookEndpointManager.Remove(typeof(global::MoreSlugcats.GourmandCombos).GetMethod("RandomStomachItem"), value); }
        }
    }
}

namespace IL
{
    public static class OracleGraphics
    {
        public static event ILContext.Manipulator InitiateSprites { add => HookEndpointManager.Modify(typeof(global::OracleGraphics).GetMethod("InitiateSprites"), value); remove => HookEndpointManager.Unmodify(typeof(global::OracleGraphics).GetMethod("InitiateSprites"), value); }
        public static event ILContext.Manipulator DrawSprites { add => HookEndpointManager.Modify(typeof(global::OracleGraphics).GetMethod("DrawSprites"), value); remove => HookEndpointManager.Unmodify(typeof(global::OracleGraphics).GetMethod("DrawSprites"), value); }
        public static event ILContext.Manipulator Update { add => HookEndpointManager.Modify(typeof(global::OracleGraphics).GetMethod("Update"), value); remove => HookEndpointManager.Unmodify(typeof(global::OracleGraphics).GetMethod("Update"), value); }
    }
}
