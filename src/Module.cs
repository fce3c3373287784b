/*
 * Base for each switchable feature: the constructor binds a per-class boolean option that defaults
 * to off, then installs the subclass's hooks through Apply.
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
using Menu;
using MoreSlugcats;
using String = Menu.Remix.MixedUI.OpComboBox.String;
using On;

namespace ModRequestsVol1.Modules
{
    abstract class Module
    {
        public string name;
        public string description;

        public Configurable<bool> enabled { get; set; }

        public Module(string name, string description)
        {
            this.name = name;
            this.description = description;

            // The option is keyed by the concrete class name, so each subclass gets its own
            // setting; ModOptions.Instance must already exist.
            enabled = ModOptions.Instance.config.Bind(this.GetType().Name, false, new ConfigurableInfo(description, null, "", name));

            // Runs inside the base constructor, before the subclass constructor body. Hooks stay
            // installed and check isEnabled on each call.
            Apply();
        }

        public void Enable() => enabled.Value = true;
        public void Disable() => enabled.Value = false;
        public bool isEnabled() => enabled.Value;

        public abstract void Apply();
    }
}
