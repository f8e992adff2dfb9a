// Small helpers the scene builders share: objects, components, placeholder clips and textures.
using System;
using UnityEngine;

public static class Kit
{
	// A new object under parent (or at the root), at a local position, with a tag.
	public static GameObject Obj(string name, GameObject parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		if (tag != null) go.tag = tag;
		return go;
	}

	public static GameObject At(this GameObject go, float x, float y, float z)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(this GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	// An object holding an AudioSource with a placeholder clip (the BgmResouce-style holders and sound players).
	public static AudioSource Sound(GameObject go, string clipName, float length, float volume = 1f)
	{
		var source = go.GetComponent<AudioSource>() ?? go.Add<AudioSource>();
		source.playOnAwake = false;
		source.clip = clipName == null ? null : new AudioClip(clipName, length);
		source.volume = volume;
		return source;
	}

	// A renderer (its material, a copy of its own, is made when first read).
	public static Renderer Quad(GameObject go)
	{
		return go.GetComponent<MeshRenderer>() ?? go.Add<MeshRenderer>();
	}
}
