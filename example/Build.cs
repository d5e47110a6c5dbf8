using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the editor does for a scene: makes objects, wires their fields, and activates the roots in order.
/// </summary>
public static class Build
{
	/// <summary>A root object (built inactive, activated later by Activate) or an active child of parent.</summary>
	public static GameObject Go(string name, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent == null)
			g.SetActive(false);
		else
			g.transform.SetParent(parent);
		return g;
	}

	/// <summary>A child that starts hidden, as a closed window or panel.</summary>
	public static GameObject Hidden(string name, Transform parent)
	{
		GameObject g = Go(name, parent);
		g.SetActive(false);
		return g;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	/// <summary>A UI child with a RectTransform, as a list that rows are added to.</summary>
	public static RectTransform Rect(string name, Transform parent)
	{
		RectTransform r = new GameObject(name).AddComponent<RectTransform>();
		r.SetParent(parent);
		return r;
	}

	public static Text Txt(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Img(string name, Transform parent)
	{
		return Add<Image>(name, parent);
	}

	/// <summary>Blank placeholder art and sound: a name and nothing else.</summary>
	public static Sprite Spr(string name)
	{
		return new Sprite { name = name };
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static Material Mat(string name)
	{
		return new Material { name = name };
	}

	public static void Activate(params GameObject[] roots)
	{
		foreach (GameObject g in roots)
			g.SetActive(true);
	}

	/// <summary>The services every scene holds: ads, analytics, billing, sign-in, sound and language.</summary>
	public static GameObject Services()
	{
		GameObject g = Go("Services");
		g.AddComponent<AdsManager>();
		g.AddComponent<GoogleAnalyticsV4>();
		g.AddComponent<IAPManager>();
		g.AddComponent<GPS>();
		g.AddComponent<SmartLocalization.Localisation>();
		AudioController a = g.AddComponent<AudioController>();
		a.source = g.AddComponent<AudioSource>();
		a.clips = new AudioClip[] { Clip("click"), Clip("fuel"), Clip("upgrade"), Clip("scream") };
		return g;
	}
}
