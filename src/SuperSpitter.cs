/*
 * Sets the red-spit delay to zero before each lizard animation step while enabled, so lizards that
 * have that AI spit without waiting.
 */
namespace ModRequestsVol1.Modules {
    class SuperSpitter : Module {
        public override void Apply() {
            On.Lizard.ActAnimation += (orig, self) => {
                if (!isEnabled()) return orig.Invoke(self);

                // Lizards without that AI skip this.
                if(self.AI.redSpitAI != null) {
                    self.AI.redSpitAI.delay = 0;
                }

                return orig.Invoke(self);
            };
        }

        public SuperSpitter() : base("Super Spitter", "Turns Spitting Lizards into machine guns") {}
    }
}
