using System.Collections.Generic;
using UnityEngine;

	/// <summary>
	/// A bullet described in the XML files.
	/// Holds all the data needed to create a bullet.
	/// </summary>
	public abstract class BulletDefinition : VampirevilleDefinition
	{
		[XMLBind("", XMLBindType.single, true)]
		public string type = "(undefined)";

		[XMLBind("", XMLBindType.single, false)]
		public float min_damage = 1;

		[XMLBind("", XMLBindType.single, false)]
		public float max_damage = 1;

		[XMLBind("multiplier", XMLBindType.list, false)]
		public List<DamageModifier> modifiers = new List<DamageModifier>();

		[XMLBind("", XMLBindType.single, false)]
		public string hit_effect;

		[XMLBind("", XMLBindType.single, false)]
		public string attaches_modifier = string.Empty;

		/// <summary>
		/// autocast to save on typing
		/// </summary>
		public static implicit operator BulletDefinition(string id)
		{
			return Definitions.bullet(id);
		}
        public override void on_parse_complete()
        {
	        base.on_parse_complete();
        }
    }

    /// <summary>
    /// A class that simply holds that a bullet does a bonus to some kind of entity type.
    /// In effect, we don't need to multiply all those multipliers really.
    /// </summary>
    public class DamageModifier 
    {
        [XMLBind("", XMLBindType.single, false)]
        public string against_type = string.Empty;
        [XMLBind("", XMLBindType.single, false)]
        public int damage_percent = 100;

        public DamageModifier() { }
        public DamageModifier(string against, int percent)
        {
            this.against_type = against;
            this.damage_percent = percent;
        }
    }
