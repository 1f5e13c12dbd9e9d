using UnityEngine;

// A definition class
// this represents an in-game entity for a runtime application
// in editor / level designer, this represents a popup in an xml intended to describe an entity
public abstract class VampirevilleDefinition {
	[XMLBind("", XMLBindType.single, true)]
	public string id;
	
	/// <summary>
	/// The base definition reserves no assets. Subclasses list what needs preloading.
	/// </summary>
	public virtual Reservation[] reserve_assets() { return new Reservation[0] ;}
	
	public virtual void on_parse_complete() {
	}
	// a class for a simple string that defines where to get a resource and still retains a typed reference to
	// said resource
	public class Reservation {
		public Reservation(string id, ResType type) {
			this.id = id;
			this.type = type;
		}
		public string id;
		public ResType type;

		// dynamic asset can be any resource type; either the instance of the asset itself when its a Prefab, or the Object.Instantiated of it
		public UnityEngine.Object dynamic_asset; // reference for use in preloads

		/// <summary>
		/// Looked up again on every access; load reads it several times.
		/// </summary>
		public object resource_asset { get { return ResourceManager.get_resource(id, type); } }
		
		/// <summary>
		/// Failures leave dynamic_asset null rather than throwing.
		/// </summary>
		public void load() { // called for preloads
			Debug.Log("preload instantiating " + id);
			if (this.resource_asset == null) {
				Debug.LogWarning("Definition " + id + " resource does not exist!!!");
				return; // failed, leave the dynamic_asset null, makes the preload fail gracefully
			}
			if (this.resource_asset as UnityEngine.Object == null) {
				Debug.LogWarning("Definition " + id + " cannot be converted into a resource object");
				return; // failed, leave the dynamic_asset null, makes the preload fail gracefully
			}
			dynamic_asset = UnityEngine.Object.Instantiate(this.resource_asset as UnityEngine.Object);
			if (dynamic_asset is GameObject) {
				((GameObject)dynamic_asset).SetActive(false); // for some reason this must happen or the prefabs will get activated on level load
			}
		}
		
		/// <summary>
		/// These operators dereference both sides, so comparing against null with == throws. Use
		/// ReferenceEquals or "is" instead.
		/// </summary>
		public static bool operator==(Reservation a, Reservation b) { return a.id == b.id && a.type == b.type; }
		public static bool operator!=(Reservation a, Reservation b) { return a.id != b.id || a.type != b.type; }
		/// <summary>
		/// Consistent with the equality rule: the hash combines id and type.
		/// </summary>
		public override int GetHashCode() { return id.GetHashCode() + (type.GetHashCode() << 16); }
		public override bool Equals(object obj) { if (obj is Reservation) { return this == (Reservation)obj; } return false; }
	}
}
