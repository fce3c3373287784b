/*
 * When enabled, draws every spear as a sword: after the original DrawSprites each frame, sprite 0
 * is given one of two atlas elements looked up by name, a white colour and scale 0.4.
 */
using System;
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
    class Minecraft : Module
    {
        public Minecraft() : base("Minecraft", "minecraf")
        {

        }

        public override void Apply()
        {
            On.Spear.DrawSprites += (orig, self, sLeaser, rCam, timeStacker, camPos) =>
            {
                orig(self, sLeaser, rCam, timeStacker, camPos);

                if (!isEnabled()) return;

                // Explosive spears take the first element; every other spear, any other Spear
                // subclass included, takes the second.
                if (self is ExplosiveSpear) sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName("mvr_netheritesword");
                else sLeaser.sprites[0].element = Futile.atlasManager.GetElementWithName("mvr_stonesword");

                sLeaser.sprites[0].color = new Color(1f, 1f, 1f);
                sLeaser.sprites[0].scale = 0.4f;
            };
        }
    }
}
