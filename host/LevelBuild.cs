/*
 * Builds prefab objects through EngineHost, records them by name in Prefabs, and gives them
 * colliders, bodies, markers and animators through small helpers. Anim reads a compact state
 * string and passes each state to EngineHost.SetAnimatorState. Wire first sets the named values it
 * is given. It then walks the public and [SerializeField] fields of the component's class chain
 * and fills each reference that is still unset with a part made by Make: a sprite, a material, a
 * component on the same object or a new child named after the field. Level objects made this way
 * are wired in turn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Level prefab kit: builds prefab objects and fills their unset serialized references the way a designer wires them in the editor.
public static class LevelBuild
{
	/// <summary>
	/// Layer indices; a mask for the ground layer is 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int GroundLayer = 8, PlayerLayer = 9, EnemyLayer = 10, TrapLayer = 12, EnemyShotLayer = 13;
	public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// A second prefab with the same name replaces the first entry in Prefabs.
	/// </summary>
	public static GameObject Prefab(string name, int layer = 0)
	{
		var go = EngineHost.CreatePrefab(name);
		go.layer = layer;
		Prefabs[name] = go;
		return go;
	}

	/// <summary>
	/// Throws KeyNotFoundException if the named prefab has not been built yet, so callers must
	/// build a prefab before looking it up.
	/// </summary>
	public static GameObject P(string name) => Prefabs[name];

	public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, bool active = true)
	{
		// The child takes the parent's layer, so the parts of a prefab share its layer unless a
		// caller resets it.
		var go = Build.Obj(name, parent.transform, active);
		go.layer = parent.layer;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	public static BoxCollider2D Box(GameObject go, float w, float h, float ox = 0f, float oy = 0f, bool trigger = true)
	{
		var c = go.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		c.offset = new Vector2(ox, oy);
		c.isTrigger = trigger;
		return c;
	}

	public static S_LevelObject Marker(GameObject go, LevelObjectType type)
	{
		// Reuses an existing marker, so calling Marker again only changes its type.
		var m = go.GetComponent<S_LevelObject>() ?? go.AddComponent<S_LevelObject>();
		m.levelObjectType = type;
		return m;
	}

	public static Rigidbody2D Body(GameObject go, float gravity)
	{
		var rb = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
		rb.gravityScale = gravity;
		return rb;
	}

	public static Component Comp(GameObject go, Type t)
	{
		return go.AddComponent(t);
	}

	// "State:length:Method@time,Method@time;State2:..." gives an animator its states and animation events.
	public static Animator Anim(GameObject go, string states)
	{
		var a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		// Empty entries are dropped, so a trailing ';' adds no state.
		foreach (var st in states.Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			// "N|State:…" puts the state on layer N.
			int layer = st.Contains('|') ? int.Parse(st.Split('|')[0]) : 0;
			var p = st.Substring(st.IndexOf('|') + 1).Split(':');
			var evs = new List<(string, float)>();
			if (p.Length > 2)
			{
				foreach (var e in p[2].Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					var q = e.Split('@');
					evs.Add((q[0].Trim(), F(q[1])));
				}
			}
			EngineHost.SetAnimatorState(a, layer, p[0].Trim(), F(p[1]), evs.ToArray());
		}
		return a;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same under any system locale.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static IEnumerable<FieldInfo> Fields(Type t)
	{
		// Climbs base types and stops at Unity's component classes, so inherited fields of game
		// base classes are visited too; DeclaredOnly keeps each field from appearing once per
		// level of the chain.
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
		{
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) yield return f;
			}
		}
	}

	/// <summary>
	/// Also counts a Unity object whose overloaded == reports null.
	/// </summary>
	static bool IsNull(object v) => v == null || (v is UnityEngine.Object o && o == null);

	// Sets the given fields, then fills every unset reference field (and ground masks) of the component with a child or sibling part named after it.
	public static T Wire<T>(T c, params object[] kv) where T : Component
	{
		// Reads kv as name/value pairs and sets them first, so the fill pass below sees these
		// fields as set and leaves them alone.
		for (int i = 0; i < kv.Length; i += 2) Build.Set(c, (string)kv[i], kv[i + 1]);
		// Holds the colliders already handed out, so two collider fields on one component get
		// different colliders.
		var used = new HashSet<Component>();
		foreach (var f in Fields(c.GetType()))
		{
			var v = f.GetValue(c);
			if (f.FieldType == typeof(LayerMask))
			{
				// Only zero masks whose name contains "round" are set; "groundMask" becomes 256,
				// while a mask named "enemyMask" stays 0.
				if (((LayerMask)v).value == 0 && f.Name.IndexOf("round", StringComparison.OrdinalIgnoreCase) >= 0) f.SetValue(c, (LayerMask)(1 << GroundLayer));
				continue;
			}
			if (f.FieldType.IsArray)
			{
				var et = f.FieldType.GetElementType();
				// Only a null array is filled; an existing array, even an empty one, is kept.
				if (v != null || !Makeable(et)) continue;
				// Level-object arrays get three parts and others get two, named after the field:
				// "swords_0", "swords_1" and so on.
				int n = et.IsSubclassOf(typeof(S_LevelObject)) ? 3 : 2;
				var arr = Array.CreateInstance(et, n);
				for (int i = 0; i < n; i++) arr.SetValue(Make(c, et, f.Name + "_" + i, used), i);
				f.SetValue(c, arr);
				continue;
			}
			if (!IsNull(v) || !Makeable(f.FieldType)) continue;
			f.SetValue(c, Make(c, f.FieldType, f.Name, used));
		}
		return c;
	}

	/// <summary>
	/// Lists the types Make can produce. Level objects qualify only as concrete trap or bullet
	/// subclasses; other reference fields stay unset.
	/// </summary>
	static bool Makeable(Type t) =>
		t == typeof(GameObject) || t == typeof(Transform) || t == typeof(Sprite) || t == typeof(Material)
		|| t == typeof(Animator) || t == typeof(Rigidbody2D) || typeof(Collider2D).IsAssignableFrom(t)
		|| t == typeof(SpriteRenderer) || t == typeof(ParticleSystem) || t == typeof(SkinnedMeshRenderer) || t == typeof(TextMesh)
		|| t == typeof(Text) || t == typeof(Image) || t == typeof(Button) || t == typeof(Slider) || t == typeof(CameraShake)
		|| (typeof(S_LevelObject).IsAssignableFrom(t) && !t.IsAbstract && (t.IsSubclassOf(typeof(S_Traps)) || t.IsSubclassOf(typeof(S_Bullet))));

	static object Make(Component c, Type t, string name, HashSet<Component> used)
	{
		var root = c.gameObject;
		if (t == typeof(Sprite)) return Build.Sprite(name);
		if (t == typeof(Material)) return new Material { name = name };
		if (t == typeof(Animator)) return root.GetComponent<Animator>() ?? root.AddComponent<Animator>();
		if (t == typeof(Rigidbody2D)) return root.GetComponent<Rigidbody2D>() ?? root.AddComponent<Rigidbody2D>();
		if (typeof(Collider2D).IsAssignableFrom(t))
		{
			// Hands out the first matching collider on the object that is not yet used, before
			// adding a new one.
			foreach (var k in root.GetComponents<Component>()) if (t.IsInstanceOfType(k) && used.Add(k)) return k;
			// A field typed as the abstract Collider2D gets a BoxCollider2D, which starts as a 1×1
			// trigger.
			var col = (Collider2D)Comp(root, t == typeof(Collider2D) ? typeof(BoxCollider2D) : t);
			col.isTrigger = true;
			if (col is BoxCollider2D b) b.size = new Vector2(1f, 1f);
			used.Add(col);
			return col;
		}
		// Every other type gets a new child named after the field, carrying the component.
		var go = Child(root, name);
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		// Adds an Image before the Button.
		if (t == typeof(Button)) go.AddComponent<Image>();
		var made = Comp(go, t);
		if (made is CameraShake cs)
		{
			// A made CameraShake starts disabled, with a duration of 1.
			cs.enabled = false;
			cs.shakeDuration = 1f;
		}
		if (made is S_LevelObject lo)
		{
			// A made level object gets a 1×1 trigger box, and its own fields are wired the same
			// way.
			Box(go, 1f, 1f);
			Wire(lo);
		}
		return made;
	}
}
