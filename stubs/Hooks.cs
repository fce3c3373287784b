// Stand-in for the On and IL hooks that MonoMod's HookGen generates (MMHOOK): each event adds a hook on one game
// method through HookEndpointManager. Only the events the mod uses; it never removes one, so removing does nothing.
using System;
using System.Collections.Generic;
using MonoMod.Cil;
using UnityEngine;
using static MonoMod.RuntimeDetour.HookGen.HookEndpointManager;

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit { add => Add(typeof(global::RainWorld).GetMethod("OnModsInit"), value); remove { } }
    }

    public static class Spear
    {
        /// <summary>
        /// This event is typed with Action here, where HookGen declares its own orig_ and hook_
        /// delegate types, as it does for OnModsInit above; a lambda binds to either.
        /// </summary>
        public static event Action<Action<global::Spear, RoomCamera.SpriteLeaser, RoomCamera, float, Vector2>, global::Spear, RoomCamera.SpriteLeaser, RoomCamera, float, Vector2> DrawSprites { add => Add(typeof(global::Spear).GetMethod("DrawSprites"), value); remove { } }
    }

    public static class Lizard
    {
        public static event Func<Func<global::Lizard, bool>, global::Lizard, bool> ActAnimation { add => Add(typeof(global::Lizard).GetMethod("ActAnimation"), value); remove { } }
    }

    public static class ArenaGameSession
    {
        public static event Action<Action<global::ArenaGameSession, Room, List<int>>, global::ArenaGameSession, Room, List<int>> SpawnPlayers { add => Add(typeof(global::ArenaGameSession).GetMethod("SpawnPlayers"), value); remove { } }
    }

    public static class Oracle
    {
        public static event Action<Action<global::Oracle, AbstractPhysicalObject, Room>, global::Oracle, AbstractPhysicalObject, Room> ctor { add => Add(typeof(global::Oracle).GetConstructors()[0], value); remove { } }
    }

    public static class OracleGraphics
    {
        public static event Action<Action<global::OracleGraphics, RoomCamera.SpriteLeaser, RoomCamera>, global::OracleGraphics, RoomCamera.SpriteLeaser, RoomCamera> InitiateSprites { add => Add(typeof(global::OracleGraphics).GetMethod("InitiateSprites"), value); remove { } }

        public static event Action<Action<global::OracleGraphics, RoomCamera.SpriteLeaser, RoomCamera, RoomPalette>, global::OracleGraphics, RoomCamera.SpriteLeaser, RoomCamera, RoomPalette> ApplyPalette { add => Add(typeof(global::OracleGraphics).GetMethod("ApplyPalette"), value); remove { } }

        public static class Gown
        {
            public static event Func<Func<global::OracleGraphics.Gown, float, UnityEngine.Color>, global::OracleGraphics.Gown, float, UnityEngine.Color> Color { add => Add(typeof(global::OracleGraphics.Gown).GetMethod("Color"), value); remove { } }
        }
    }

    public static class SSOracleBehavior
    {
        public static class PebblesConversation
        {
            public static event Action<Action<global::SSOracleBehavior.PebblesConversation>, global::SSOracleBehavior.PebblesConversation> AddEvents { add => Add(typeof(global::SSOracleBehavior.PebblesConversation).GetMethod("AddEvents"), value); remove { } }
        }
    }

    namespace MoreSlugcats
    {
        public static class GourmandCombos
        {
            public delegate AbstractPhysicalObject orig_RandomStomachItem(PhysicalObject caller);
            public delegate AbstractPhysicalObject hook_RandomStomachItem(orig_RandomStomachItem orig, PhysicalObject caller);
            public static event hook_RandomStomachItem RandomStomachItem { add => Add(typeof(global::MoreSlugcats.GourmandCombos).GetMethod("RandomStomachItem"), value); remove { } }
        }
    }
}

namespace IL
{
    public static class OracleGraphics
    {
        public static event ILContext.Manipulator InitiateSprites { add => Modify(typeof(global::OracleGraphics).GetMethod("InitiateSprites"), value); remove { } }
        public static event ILContext.Manipulator DrawSprites { add => Modify(typeof(global::OracleGraphics).GetMethod("DrawSprites"), value); remove { } }
        public static event ILContext.Manipulator Update { add => Modify(typeof(global::OracleGraphics).GetMethod("Update"), value); remove { } }
    }
}
