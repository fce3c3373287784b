/*
 * When enabled, restyles oracles for which IsPebbles or IsSaintPebbles is true, and replaces one
 * Pebbles conversation. The palette and gown-colour hooks repaint those oracles after the original
 * colouring. An IL edit to InitiateSprites sends Pebbles down the same branch the moon checks
 * take. The conversation hook queues its own text and pause events instead of the original list.
 */
using System;
using System.Linq;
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
    class SquidPebbles : Module
    {
        public SquidPebbles() : base("Squidward Pebbles", "Turns Five Pebbles into Squidward")
        {

        }

        public override void Apply()
        {
            // Runs after the original palette pass and overrides the body, neck, head, chin, hand
            // and foot colours with one flat colour, plus near-black eyes.
            On.OracleGraphics.ApplyPalette += (orig, self, sLeaser, rCam, palette) =>
            {
                orig(self, sLeaser, rCam, palette);

                if (!isEnabled()) return;

                if (self.IsPebbles || self.IsSaintPebbles)
                {
                    Color main = new Color(0.675f, 0.824f, 0.773f);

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
                        // The sleeve mesh is coloured per vertex, 7 segments of 4 vertices,
                        // alternating gown.Color(0.4) and gown.Color(0); those calls go through
                        // the Gown.Color hook below.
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
                }
            };

            On.OracleGraphics.Gown.Color += (orig, self, f) =>
            {
                if (isEnabled() && (self.owner.IsPebbles || self.owner.IsSaintPebbles))
                {
                    // Hue lerps from 0.08 to 0.02 by f squared, saturation from 0.8 to 0.6 by f,
                    // and lightness stays at 0.4. At f=0.5, hue is 0.08 - 0.06*0.25 = 0.065 and
                    // saturation is 0.7.
                    return Custom.HSL2RGB(Mathf.Lerp(0.08f, 0.02f, Mathf.Pow(f, 2f)), Mathf.Lerp(0.8f, 0.6f, f), 0.4f);
                }
                else return orig(self, f);
            };

            IL.OracleGraphics.InitiateSprites += (il) =>
            {
                var c = new ILCursor(il);

                ILLabel label = null;
                // Matches the IsMoon and IsPastMoon brtrue pair. Both out parameters write label,
                // so it ends as the IsPastMoon branch target.
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_IsMoon")),
                    x => x.MatchBrtrue(out label),
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(typeof(OracleGraphics).GetMethod("get_IsPastMoon")),
                        x => x.MatchBrtrue(out label)
                    ))
                {
                    // Appends a third test after the pair: with the module on, Pebbles also jumps
                    // to that target. IsSaintPebbles is not part of this test.
                    c.Emit(OpCodes.Ldarg_0);
                    c.EmitDelegate<Func<OracleGraphics, bool>>(graphics =>
                    {
                        if (isEnabled() && graphics.IsPebbles)
                        {
                            return true;
                        }
                        else return false;
                    });
                    c.Emit(OpCodes.Brtrue_S, label);
                }
            };

            On.SSOracleBehavior.PebblesConversation.AddEvents += (orig, self) =>
            {
                // The translator is fetched first because the local functions below capture it.
                var t = self.owner.oracle.room.game.rainWorld.inGameTranslator;

                // For Pebbles_Yellow the original events are never built; the events below are
                // queued in order instead.
                if (isEnabled() && self.id == Conversation.ID.Pebbles_Yellow)
                {
                    dialog("...Spongebob, is this reaching you?");
                    pause(4);
                    dialog("A little fry cook, on the floor of my chamber. I think I know what you are looking for.");
                    dialog("You're stuck in the Krusty Krab, a dead end job. You want a way out.");
                    // The <LINE> marker joins two lines into a single text event.
                    dialog("Know that this does not make you special - every living fish shares the same frustration." 
                        + "<LINE>" +
                        "From plankton in the Chum Bucket to me, who am, if you excuse me, more talented and special than you will ever be.");
                    dialog("Unfortunity, Spongebob, you've come all this way for nothing. Even as a being such as this" 
                        + "<LINE>" +
                        "there is no escape from the work hours of Mr. Krabs.");
                    pause(10);
                    dialog("So your best bet is to wake up and make some Krabby Patties like a good" 
                        + "<LINE>" +
                        "employee of the month fry cook, and not day dream yourself in the world of Rain World.");
                    // Local functions may be called above their declaration. dialog queues a text
                    // event with no initial wait and no linger; pause queues a wait-until-still
                    // event with the given wait.
                    void dialog(string text) => self.events.Add(new TextEvent(self, 0, t.Translate(text), 0));
                    void dialog_linger(string text, int initialWait, int textLinger) => self.events.Add(new TextEvent(self, initialWait, t.Translate(text), textLinger));
                    void pause(int initialWait) => self.events.Add(new SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent(self, self.convBehav, initialWait));
                }
                else orig(self);
            };
        }
    }
}
