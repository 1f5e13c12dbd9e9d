/*
 * Abstract attribute base for fields, one per field, carrying dataField and startsWith (empty by
 * default) and includeNone (true).
 */
using UnityEngine;
using System;

namespace Spine.Unity {
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {

		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}
}
