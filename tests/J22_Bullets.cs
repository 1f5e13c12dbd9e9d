using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A level object on the enemies' layer that records the hits it takes.</summary>
public class TestTarget : LevelObject
{
	public float damageTaken;
	public int hits;
	public float knockback;

	/// <summary>A 2 x 6 box on layer 21 standing in the level at x.</summary>
	public static TestTarget Place(float x)
	{
		GameObject go = new GameObject("TestTarget");
		go.layer = 21;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 3f, 0f);
		box.size = new Vector3(2f, 6f, 2f);
		TestTarget target = go.AddComponent<TestTarget>();
		go.AddToTray(x);
		return target;
	}

	protected override void Start()
	{
	}

	public override void ReceiveDamage(IDamageInflicter source, float modifier = 1)
	{
		hits++;
		damageTaken += source.damage * modifier;
	}

	public override void ReceiveKnockback(float amount, Vector3 source_pos, bool isMorphed = false)
	{
		knockback += amount;
	}

	public override int maxHealth
	{
		get { return 100; }
	}
}
