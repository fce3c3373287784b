/*
 * Replaces what Gourmand pulls from its stomach with a random object or creature while the module
 * is enabled, and runs the original method otherwise. Apply hooks RandomStomachItem, and the hook
 * flips a coin between every registered object type except Creature and every creature type. It
 * then builds the chosen entity in the caller's room at its first chunk's position with a new ID.
 */
using MoreSlugcats;

namespace ModRequestsVol1.Modules {
    class SuperGourb : Module {
        public override void Apply() {
            On.MoreSlugcats.GourmandCombos.RandomStomachItem += On_GourmandCombos_RandomStomachItem;
        }

        AbstractPhysicalObject On_GourmandCombos_RandomStomachItem(On.MoreSlugcats.GourmandCombos.orig_RandomStomachItem orig, PhysicalObject caller) {
            if (!isEnabled()) return orig.Invoke(caller);

            // Random.value runs from 0 to 1, so each branch is taken about half the time.
            bool is_object = UnityEngine.Random.value < 0.5f;

            AbstractPhysicalObject ret = null;

            if (is_object) {
                var arr = new System.Collections.Generic.List<string>();

                // Copies every registered name, including entries added by other mods, so those
                // can be drawn too; creatures come from the other branch.
                for (int i = 0; i < AbstractPhysicalObject.AbstractObjectType.values.Count; i++) {
                    arr.Add(AbstractPhysicalObject.AbstractObjectType.values.entries[i]);
                }
                arr.Remove(AbstractPhysicalObject.AbstractObjectType.Creature.value);

                // The integer overload of Range excludes the upper bound, so with 40 names the
                // index runs from 0 to 39.
                var type = arr[UnityEngine.Random.Range(0, arr.Count)];
                ret = new AbstractPhysicalObject(caller.room.world, new AbstractPhysicalObject.AbstractObjectType(type), null, caller.room.GetWorldCoordinate(caller.firstChunk.pos), caller.room.game.GetNewID());

                arr.Clear();
            }
            else {
                var arr = new System.Collections.Generic.List<string>();

                for (int i = 0; i < CreatureTemplate.Type.values.Count; i++) {
                    arr.Add(CreatureTemplate.Type.values.entries[i]);
                }

                var type = arr[UnityEngine.Random.Range(0, arr.Count)];
                // The creature's template is looked up from the drawn type name before the
                // abstract creature is built.
                ret = new AbstractCreature(caller.room.world, StaticWorld.GetCreatureTemplate(new CreatureTemplate.Type(type)), null, caller.room.GetWorldCoordinate(caller.firstChunk.pos), caller.room.game.GetNewID());

                arr.Clear();
            }

            if(ret == null) {
                // Callers get a FlyLure rather than null if no entity was built.
                ret = new AbstractPhysicalObject(caller.room.world, AbstractPhysicalObject.AbstractObjectType.FlyLure, null, caller.room.GetWorldCoordinate(caller.firstChunk.pos), caller.room.game.GetNewID());
            }

            return ret;
        }

        public SuperGourb() : base("Super Gourb", "Pull anything out of your stomach as Gourmand, I cannot be held liable for any damage caused.") {}
    }
}
