/*
 * Serializable references to assets loaded from Resources by a GUID path string. Each typed class
 * wraps the protected generic Get and LoadAsync of the base class. AssetType reports the type that
 * each wrapper loads. Get keeps the first loaded object, while LoadAsync starts a new request on
 * each call.
 */
using UnityEngine;
using System;

/// <summary>
/// The generic variant exposes only Get; it has no LoadAsync or AssetType.
/// </summary>
[System.Serializable]
public class ResourceAsset<T> : ResourceAsset where T : UnityEngine.Object
{
	public T Get()
	{
		return Get<T>();
	}
	

}

[System.Serializable]
public class ResourceGameObject : ResourceAsset
{
	public GameObject Get()
	{
		return Get<GameObject>();
	}
	
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<GameObject>();
	}
	
	public static Type AssetType()
	{
		return typeof(GameObject);
	}
}

[System.Serializable]
public class ResourceAudioClip : ResourceAsset
{
	public AudioClip Get()
	{
		return Get<AudioClip>();
	}
	
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<AudioClip>();
	}
	
	public static Type AssetType()
	{
		return typeof(AudioClip);
	}
}

[System.Serializable]
public class ResourceTextAsset : ResourceAsset
{
	public TextAsset Get()
	{
		return Get<TextAsset>();
	}
	
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<TextAsset>();
	}
	
	public static Type AssetType()
	{
		return typeof(TextAsset);
	}
}

[System.Serializable]
public class ResourceTexture : ResourceAsset
{
	public Texture Get()
	{
		return Get<Texture>();
	}
	
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<Texture>();
	}
	
	public static Type AssetType()
	{
		return typeof(Texture);
	}
}

[System.Serializable]
public class ResourceSprite : ResourceAsset
{
	public Sprite Get()
	{
		return Get<Sprite>();
	}
	
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<Sprite>();
	}
	
	public static Type AssetType()
	{
		return typeof(Sprite);
	}
}

[System.Serializable]
public class ResourceMaterial : ResourceAsset
{
	public Material Get()
	{
		return Get<Material>();
	}
	
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<Material>();
	}
	
	public static Type AssetType()
	{
		return typeof(Material);
	}
}

[System.Serializable]
public class ResourceRuntimeAnimatorController : ResourceAsset
{
	public RuntimeAnimatorController Get()
	{
		return Get<RuntimeAnimatorController>();
	}
	
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<RuntimeAnimatorController>();
	}
	
	public static Type AssetType()
	{
		return typeof(RuntimeAnimatorController);
	}
}

[System.Serializable]
public class ResourceScriptableObject : ResourceAsset
{
	public ScriptableObject Get()
	{
		return Get<ScriptableObject>();
	}
		
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<ScriptableObject>();
	}
		
	public static Type AssetType()
	{
		return typeof(ScriptableObject);
	}
}

[System.Serializable]
public class ResourceFixedTile : ResourceAsset
{
	public FixedTile Get()
	{
		return Get<FixedTile>();
	}
		
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<FixedTile>();
	}
		
	public static Type AssetType()
	{
		return typeof(FixedTile);
	}
}

[System.Serializable]
public class ResourceHumanBaseExtra : ResourceAsset
{
	public HumanBaseExtra Get()
	{
		return Get<HumanBaseExtra>();
	}
		
	public ResourceRequest LoadAsync()
	{
		return LoadAsync<HumanBaseExtra>();
	}
		
	public static Type AssetType()
	{
		return typeof(HumanBaseExtra);
	}
}

/// <summary>
/// An asset referenced by GUID and loaded through Resources on first use; Get keeps what it
/// loaded. An empty GUID loads nothing.
/// </summary>
[System.Serializable]
public class ResourceAsset
{
	public string GUID;

	/// <summary>
	/// Not serialized, so the cache starts empty each time the owner is loaded.
	/// </summary>
	[NonSerialized]
	UnityEngine.Object loaded;

	/// <summary>
	/// Because the cache is typed as Object, if it holds something that is not T, the as-cast
	/// returns null and no reload is tried, since loaded is already set.
	/// </summary>
	protected T Get<T>() where T : UnityEngine.Object
	{
		if (loaded == null && !string.IsNullOrEmpty(GUID))
		{
			// Resources.Load returns null when nothing is found, so the next Get tries again.
			loaded = Resources.Load<T>(GUID);
		}
		return loaded as T;
	}

	/// <summary>
	/// Does not fill the cache, and the GUID is passed on without the empty check that Get makes.
	/// </summary>
	protected ResourceRequest LoadAsync<T>() where T : UnityEngine.Object
	{
		return Resources.LoadAsync<T>(GUID);
	}
}
