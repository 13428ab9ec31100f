// What Unity's editor holds for the game: the layers and their collision matrix, placeholder art
// (blank sprites, silent clips, Spine data with the animation and event names the scripts use) and
// small helpers that make a scene's objects in code.
using System;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class World
{
	/// <summary>
	/// The six layers are numbered 8 to 13 in the order of the names in DefineLayers, which relies
	/// on that match.
	/// </summary>
	public const int Heroes = 8, Zombies = 9, ZombieHit = 10, Bullets = 11, Items = 12, Preview = 13;

	// Tags and Layers, and the 2D physics collision matrix.
	public static void DefineLayers()
	{
		string[] names = { "Heroes", "Zombies", "ZombieHit", "Bullets", "Items", "Preview" };
		for (int i = 0; i < names.Length; i++)
			LayerMask.Define(names[i], Heroes + i);
		// Each pair of layers 0 to 13 is ignored unless it is listed here in either order. So
		// Bullets–ZombieHit collide, Heroes–Zombies do not, and layer 0 meets nothing.
		var touching = new[] { (Bullets, ZombieHit), (Bullets, Heroes), (Zombies, Zombies), (Zombies, Items), (Preview, Items), (Preview, Zombies), (Preview, Heroes) };
		for (int a = 0; a <= Preview; a++)
			for (int b = 0; b <= Preview; b++)
				Physics2D.IgnoreLayerCollision(a, b, !touching.Contains((a, b)) && !touching.Contains((b, a)));
		Physics2D.gravity = new Vector2(0, -981);
	}

	// Placeholder art -----------------------------------------------------------------------------
	public static Sprite Blank(string name, int size = 4) => Filled(name, size, Color.clear);

	public static Sprite Filled(string name, int size, Color color)
	{
		var texture = new Texture2D(size, size);
		texture.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
		// The pivot is the bottom-left corner, at one pixel per unit. Each call makes a new
		// texture.
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, size, size), Vector2.zero, 1);
		sprite.name = name;
		return sprite;
	}

	/// <summary>
	/// The clips are mono at 44100 Hz, so 0.5 s makes 22050 samples.
	/// </summary>
	public static AudioClip Silent(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

	public static SkeletonDataAsset HeroData(string name) => new SkeletonDataAsset { name = name }
		.AddAnimation("Stand", 1).AddAnimation("Walk", 0.8f).AddAnimation("Die", 1)
		.AddAnimation("Shoot_Revolver", 0.3f).AddAnimation("Shoot_Drobovik", 0.4f).AddAnimation("Shoot_Avtomat", 0.2f)
		.AddAnimation("Shoot_RPD", 0.15f).AddAnimation("Shoot_Granatamet", 0.5f)
		.AddSkins("Revolver", "Uzi", "Drobovik", "Avtomat", "RPD", "Granatamet");

	public static SkeletonDataAsset ZombieData(string name) => new SkeletonDataAsset { name = name }
		.AddAnimation("Idle", 1).AddAnimation("Walk", 1).AddAnimation("Attack", 1, ("Attack", 0.5f))
		.AddAnimation("Shoot", 0.3f).AddAnimation("Spell", 1, ("Attack", 0.5f)).AddAnimation("Die", 1)
		.AddSkins("Skin1", "Skin2", "Skin3");

	// Making objects ------------------------------------------------------------------------------
	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject At(this GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	public static GameObject Tagged(this GameObject go, string tag, int layer = 0)
	{
		go.tag = tag;
		go.layer = layer;
		return go;
	}

	public static GameObject Off(this GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static GameObject UI(string name, Transform parent, params Type[] components) =>
		Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());

	public static T Set<T>(this GameObject go, Action<T> set = null) where T : Component
	{
		// A second Set of the same type reuses the component. The setter runs at once, before Set
		// returns.
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	public static GameObject Image(string name, Transform parent) => UI(name, parent, typeof(Image));

	public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
	{
		TextMeshProUGUI tx = UI(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		tx.text = text;
		return tx;
	}

	// A button as the scenes hold them: an image, the Button with its onClick listeners, ButtonScr.
	public static GameObject Button(string name, Transform parent, params UnityAction[] onClick)
	{
		GameObject go = UI(name, parent, typeof(Image), typeof(Button), typeof(ButtonScr));
		// Listeners are added, and later run, in argument order.
		foreach (UnityAction call in onClick)
			go.GetComponent<Button>().onClick.AddListener(call);
		return go;
	}

	public static GameObject Canvas() => UI("Canvas", null);

	public static GameObject Prefab(GameObject root) => Engine.Prefab(root);

	// An effect that lives out its duration, as a particle system with ParticlesDestroy.
	public static GameObject Effect(string name, float duration = 0.5f, bool ui = false)
	{
		// With ui true the effect gets a RectTransform.
		GameObject go = ui ? UI(name, null) : Obj(name, null);
		go.Set<SpriteRenderer>(r => r.sprite = Blank(name));
		go.Set<ParticleSystem>(p => p.duration = duration);
		go.Set<ParticlesDestroy>();
		return Prefab(go);
	}

	public static GeneralScr General => GameObject.Find("GeneralObj").GetComponent<GeneralScr>();
}
