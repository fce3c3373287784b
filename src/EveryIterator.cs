/*
 * When the module is on, this adds five iterators to the arena room named total_ai after players
 * spawn, and gives two of them custom colours. The spawn hook builds each Oracle inside that room.
 * That sends construction through the constructor hook, which skips the game's constructor, builds
 * a fixed two-chunk body and attaches a TotalOracleBehavior, so the spawn code can cast
 * oracleBehavior and call Setup. The sprite, gown and palette hooks recolour the NSH and SRS
 * oracles. Two IL edits make drawing and updating skip certain pebbles, past-moon and light-source
 * branches for TotalOracleBehavior oracles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RWCustom;
using static SSOracleBehavior.Conversation;
using static Conversation;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using ModRequestsVol1.Scripts;
using Menu.Remix;
using MoreSlugcats;
using HUD;
using String = Menu.Remix.MixedUI.OpComboBox.String;
using On;

namespace ModRequestsVol1.Modules
{
    class EveryIterator : Module
    {
        public EveryIterator() : base("Every Iterator", "Spawns every Iterator in Total_AI arena")
        {

        }

        public override void Apply()
        {    
            // The original spawn runs first; the iterators are added only after it returns.
            On.ArenaGameSession.SpawnPlayers += (orig, self, room, suggestedDens) =>
            {
                orig(self, room, suggestedDens);

                // The room name is compared without regard to case, so total_ai and TOTAL_AI both
                // match. The constructor hook applies the same test, and that is what gives each
                // new Oracle a TotalOracleBehavior, so the casts below depend on it.
                if (isEnabled() && room.abstractRoom.name.Equals("total_ai", StringComparison.OrdinalIgnoreCase))
                {
                    // Each iterator gets a fresh entity ID and an abstract object at tile (15,15)
                    // of this room. The constructor hook sets ID to SS, so each ID is reassigned
                    // here before Setup is called with its index, 0 to 4.
                    Oracle Pebby = new Oracle(new AbstractPhysicalObject(self.game.world, AbstractPhysicalObject.AbstractObjectType.Oracle, null, new WorldCoordinate(room.abstractRoom.index, 15, 15, -1), self.game.GetNewID()), room);
                    Pebby.ID = Oracle.OracleID.SS;
                    ((TotalOracleBehavior)Pebby.oracleBehavior).Setup(0);

                    Oracle DM = new Oracle(new AbstractPhysicalObject(self.game.world, AbstractPhysicalObject.AbstractObjectType.Oracle, null, new WorldCoordinate(room.abstractRoom.index, 15, 15, -1), self.game.GetNewID()), room);
                    DM.ID = MoreSlugcatsEnums.OracleID.DM;
                    // Only DM gets a light: a blue LightSource at its first chunk, added to the
                    // room and hard-set to alpha 0.8 and radius 200.
                    DM.MoonLight = new(DM.firstChunk.pos, false, new Color(0f, 0f, 1f), DM);
                    DM.room.AddObject(DM.MoonLight);
                    DM.MoonLight.HardSetAlpha(0.8f);
                    DM.MoonLight.HardSetRad(200f);
                    ((TotalOracleBehavior)DM.oracleBehavior).Setup(1);

                    Oracle SaintPeb = new Oracle(new AbstractPhysicalObject(self.game.world, AbstractPhysicalObject.AbstractObjectType.Oracle, null, new WorldCoordinate(room.abstractRoom.index, 15, 15, -1), self.game.GetNewID()), room);
                    SaintPeb.ID = MoreSlugcatsEnums.OracleID.ST;
                    ((TotalOracleBehavior)SaintPeb.oracleBehavior).Setup(2);

                    Oracle NSH = new Oracle(new AbstractPhysicalObject(self.game.world, AbstractPhysicalObject.AbstractObjectType.Oracle, null, new WorldCoordinate(room.abstractRoom.index, 15, 15, -1), self.game.GetNewID()), room);
                    NSH.ID = Enums.OracleID.NSH;
                    ((TotalOracleBehavior)NSH.oracleBehavior).Setup(3);

                    Oracle SRS = new Oracle(new AbstractPhysicalObject(self.game.world, AbstractPhysicalObject.AbstractObjectType.Oracle, null, new WorldCoordinate(room.abstractRoom.index, 15, 15, -1), self.game.GetNewID()), room);
                    SRS.ID = Enums.OracleID.SRS;
                    ((TotalOracleBehavior)SRS.oracleBehavior).Setup(4);

                    // The oracles enter the room only after all five are built and set up, in
                    // creation order.
                    room.AddObject(Pebby);
                    room.AddObject(DM);
                    room.AddObject(SaintPeb);
                    room.AddObject(NSH);
                    room.AddObject(SRS);
                }
            };

            // In the total_ai room this replaces the Oracle constructor outright: orig is not
            // called, so only the fields assigned below are initialised. Outside that room, or
            // with the module off, the normal constructor runs.
            On.Oracle.ctor += (orig, self, abstractPhysicalObject, room) =>
            {
                if (isEnabled() && room.abstractRoom.name.Equals("total_ai", StringComparison.OrdinalIgnoreCase))
                {
                    // Links the abstract and realized objects both ways; a null abstract object is
                    // left unlinked rather than failing.
                    self.abstractPhysicalObject = abstractPhysicalObject;
                    if (abstractPhysicalObject != null)
                    {
                        abstractPhysicalObject.realizedObject = self;
                    }


                    self.grabbedBy = new List<Creature.Grasp>();
                    self.collisionRange = 50f;
                    self.room = room;
                    // Two chunks start at (350,350), each with radius 6 and mass 0.5, joined by
                    // one connection 9 apart, so all five oracles start at the same point. Gravity
                    // 0 keeps the body floating.
                    self.bodyChunks = new BodyChunk[2];
                    // This is a default ID that the spawn hook overwrites right after
                    // construction.
                    self.ID = Oracle.OracleID.SS;

                    for (int p = 0; p < self.bodyChunks.Length; p++)
                    {
                        self.bodyChunks[p] = new BodyChunk(self, p, new Vector2(350f, 350f), 6f, 0.5f);
                    }
                    self.bodyChunkConnections = new PhysicalObject.BodyChunkConnection[1];
                    self.bodyChunkConnections[0] = new PhysicalObject.BodyChunkConnection(self.bodyChunks[0], self.bodyChunks[1], 9f, PhysicalObject.BodyChunkConnection.Type.Normal, 1f, 0.5f);
                    self.mySwarmers = new List<OracleSwarmer>();
                    self.airFriction = 0.99f;
                    self.gravity = 0f;
                    self.bounce = 0.1f;
                    self.surfaceFriction = 0.17f;
                    self.collisionLayer = 1;
                    self.waterFriction = 0.92f;
                    self.buoyancy = 0.95f;


                    // Every oracle built in this room gets a TotalOracleBehavior, whatever ID it
                    // is given later.
                    self.oracleBehavior = new TotalOracleBehavior(self);
                    self.marbles = new List<PebblesPearl>();
                    self.arm = new Oracle.OracleArm(self);
                }
                else orig(self, abstractPhysicalObject, room);

            };

            On.OracleGraphics.InitiateSprites += (orig, self, sLeaser, rCam) =>
            {
                // The original creates the sprites first; this hook only recolours or hides
                // existing ones.
                orig(self, sLeaser, rCam);

                if (isEnabled() && self.oracle.ID == Enums.OracleID.NSH)
                {
                    // Index i covers the two sides. NSH gets near-black eyes and has the phone
                    // sprite with index 2 hidden on each side.
                    for (int i = 0; i < 2; i++)
                    {
                        sLeaser.sprites[self.EyeSprite(i)].color = new Color(0.02f, 0f, 0f);
                        sLeaser.sprites[self.PhoneSprite(i, 2)].isVisible = false;
                    }
                }

                // SRS only gets the same near-black eyes.
                if (isEnabled() && self.oracle.ID == Enums.OracleID.SRS)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        sLeaser.sprites[self.EyeSprite(i)].color = new Color(0.02f, 0f, 0);
                    }
                }
            };

            // The gown colour is HSL, with each channel lerped over f. For NSH, f=0 gives H 0.75,
            // S 0.8, L 0.5, and f=1 gives 0.85, 1, 0.7. For SRS it runs from 0.8, 0.43, 0.718 to
            // 0.85, 0.62, 0.9. Other oracles keep the original colour.
            On.OracleGraphics.Gown.Color += (orig, self, f) =>
            {
                if (isEnabled() && self.owner.oracle.ID == Enums.OracleID.NSH)
                {
                    return Custom.HSL2RGB(Mathf.Lerp(0.75f, 0.85f, f), Mathf.Lerp(0.8f, 1f, f), Mathf.Lerp(0.5f, 0.7f, f));
                }
                else if (isEnabled() && self.owner.oracle.ID == Enums.OracleID.SRS)
                {
                    return Custom.HSL2RGB(Mathf.Lerp(0.8f, 0.85f, f), Mathf.Lerp(0.43f, 0.62f, f), Mathf.Lerp(0.718f, 0.9f, f));
                }
                else return orig(self, f);
            };

            // Runs after the original palette pass and repaints the body, neck, head, chin, hands
            // and feet of NSH and SRS in one flat colour. Other oracles return untouched.
            On.OracleGraphics.ApplyPalette += (orig, self, sLeaser, rCam, palette) =>
            {
                orig(self, sLeaser, rCam, palette);

                if (!isEnabled()) return;

                Color main;
                if (self.oracle.ID == Enums.OracleID.NSH)
                {
                    main = new Color(0.435f, 0.969f, 0.224f);
                }
                else if (self.oracle.ID == Enums.OracleID.SRS)
                {
                    main = new Color(0.980f, 1f, 0.584f);
                }
                else
                {
                    return;
                }


                for (int i = 0; i < self.owner.bodyChunks.Length; i++)
                {
                    sLeaser.sprites[self.firstBodyChunkSprite + i].color = main;
                }
                sLeaser.sprites[self.neckSprite].color = main;
                sLeaser.sprites[self.HeadSprite].color = main;
                sLeaser.sprites[self.ChinSprite].color = main;
                for (int j = 0; j < 2; j++)
                {
                    sLeaser.sprites[self.HandSprite(j, 0)].color = main;
                    sLeaser.sprites[self.EyeSprite(j)].color = new Color(0.02f, 0f, 0f);
                    // With a gown, the sleeve mesh (hand sprite 1) is coloured per vertex: 7
                    // segments of 4 vertices, 28 in all, alternating gown.Color(0.4) and
                    // gown.Color(0). For these oracles that call goes through the Gown.Color hook
                    // above. Without a gown the sleeve takes the flat colour.
                    if (self.gown != null)
                    {
                        for (int k = 0; k < 7; k++)
                        {
                            ((TriangleMesh)sLeaser.sprites[self.HandSprite(j, 1)]).verticeColors[k * 4] = self.gown.Color(0.4f);
                            ((TriangleMesh)sLeaser.sprites[self.HandSprite(j, 1)]).verticeColors[k * 4 + 1] = self.gown.Color(0f);
                            ((TriangleMesh)sLeaser.sprites[self.HandSprite(j, 1)]).verticeColors[k * 4 + 2] = self.gown.Color(0.4f);
                            ((TriangleMesh)sLeaser.sprites[self.HandSprite(j, 1)]).verticeColors[k * 4 + 3] = self.gown.Color(0f);
                        }
                    }
                    else
                    {
                        sLeaser.sprites[self.HandSprite(j, 1)].color = main;
                    }
                    sLeaser.sprites[self.FootSprite(j, 0)].color = main;
                    sLeaser.sprites[self.FootSprite(j, 1)].color = main;
                }
            };

            // Edits DrawSprites at two places found by pattern; if a pattern is not found, that
            // edit is skipped.
            IL.OracleGraphics.DrawSprites += (il) =>
            {
                var c = new ILCursor(il);

                ILLabel label = null;
                // Finds the IsPebbles || IsPastMoon || IsSaintPebbles test; label is where its
                // brfalse jumps when none of them is true.
                if (c.TryGotoNext(MoveType.Before,
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_IsPebbles")),
                    x => x.MatchBrtrue(out _),
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_IsPastMoon")),
                    x => x.MatchBrtrue(out _),
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_IsSaintPebbles")),
                        x => x.MatchBrfalse(out label)
                    ))
                {
                    // Inserted before that test: the delegate returns false for a
                    // TotalOracleBehavior oracle, so brfalse jumps to label and the whole block is
                    // skipped. For other oracles the original test runs as before.
                    c.Emit(OpCodes.Ldarg_0);
                    c.EmitDelegate<Func<OracleGraphics, bool>>(graphics =>
                    {
                        if (graphics.oracle.oracleBehavior is TotalOracleBehavior)
                        {
                            return false;
                        }
                        else return true;
                    });
                    c.Emit(OpCodes.Brfalse, label);
                }

                // Next, after a scaleY assignment, this finds an IsPastMoon check and lands just
                // inside its true branch. label now holds that branch's skip target.
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchCallvirt(typeof(FNode).GetMethod("set_scaleY", new Type[] { typeof(float) })),
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_IsPastMoon")),
                    x => x.MatchBrfalse(out label)
                    ))
                {
                    // The past-moon branch continues only when the behavior is an
                    // SSOracleBehavior; a DM with TotalOracleBehavior jumps past it.
                    c.Emit(OpCodes.Ldarg_0);
                    c.EmitDelegate<Func<OracleGraphics, bool>>(graphics =>
                    {
                        if (graphics.oracle.oracleBehavior is SSOracleBehavior)
                        {
                            return true;
                        }
                        else return false;
                    });
                    c.Emit(OpCodes.Brfalse, label);
                }
            };

            // Edits Update around the light-source code that reads SSOracleBehavior.working.
            IL.OracleGraphics.Update += (il) =>
            {
                var c = new ILCursor(il);

                ILLabel label = null;
                // The match starts at the br just before that code, and label takes that br's
                // target.
                if (c.TryGotoNext(MoveType.Before,
                    x => x.MatchBr(out label),
                    x => x.MatchLdarg(0),
                    x => x.MatchLdfld(typeof(OracleGraphics).GetField("lightsource")),
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_oracle")),
                    x => x.MatchLdfld(typeof(Oracle).GetField("oracleBehavior")),
                    x => x.MatchIsinst(typeof(SSOracleBehavior)),
                    x => x.MatchLdfld(typeof(SSOracleBehavior).GetField("working"))
                    ))
                {
                    // Steps past the ldarg.0 that follows the br, so this is already on the stack
                    // for the delegate.
                    c.GotoNext(MoveType.After,
                        x => x.MatchLdarg(0)
                        );
                    // The delegate consumes that this. For a TotalOracleBehavior oracle it returns
                    // true, and brtrue.s jumps to the br's target, skipping the light-source
                    // lines.
                    c.EmitDelegate<Func<OracleGraphics, bool>>(graphics =>
                    {
                        if (graphics.oracle.oracleBehavior is TotalOracleBehavior)
                        {
                            return true;
                        }
                        else return false;
                    });
                    c.Emit(OpCodes.Brtrue_S, label);
                    // Pushes this again to replace the one the delegate took, so the original
                    // ldfld lightsource still finds its operand.
                    c.Emit(OpCodes.Ldarg_0);
                }


                if (c.TryGotoPrev(MoveType.Before,
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_IsRottedPebbles")),
                    x => x.MatchBrfalse(out _)
                    ))
                {

                }
            };
        }
    }
}
