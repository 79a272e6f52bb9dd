/*
 * Loads textures by URL one at a time, keeps each result in memory and, outside the editor, in a
 * persistent cache. A call made while a load is running is queued as a coroutine. Each finished or
 * failed load starts the next queued one, and only an empty queue clears the in-progress flag. A
 * texture already in memory is passed to the callback immediately.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

public class ImageLoader : InitializableService
{
	public static float ScreenScaleFactor = 1.992f;
	private readonly bool cachingEnabled;
	private bool loadingInProgress;
	private List<IEnumerator> loadingQueue;
	private readonly Dictionary<string,Texture2D> loadedTextures;

	public override InitPriority Priority
	{
		get
		{
			return InitPriority.Default;
		}
	}

	public ImageLoader(IMessageBus messageBus) : base(messageBus)
	{
		loadedTextures = new Dictionary<string, Texture2D>();
		cachingEnabled = !Application.isEditor;
	}

	public void LoadImage(string url, System.Action<Texture2D> callback = null)
	{
		// Only finished loads are in the dictionary, so a URL requested again while its load is
		// pending or queued is loaded once more.
		if (!loadedTextures.ContainsKey(url))
		{
			if (loadingInProgress)
			{
				if (loadingQueue == null)
				{
					loadingQueue = new List<IEnumerator>();
				}
				IEnumerator coroutine;
				if (!loadingQueue.Contains(coroutine = LoadImageAsync(url, callback)))
				{
					loadingQueue.Add(coroutine);
				}
			}
			else
			{
				loadingInProgress = true;
				Bootstrap.Instance.StartCoroutine(LoadImageAsync(url, callback));
			}
		}
		else
		{
			if (callback != null)
			{
				callback.Invoke(loadedTextures[url]);
			}
		}
	}

	protected override void DeInitializeSelf()
	{
	}

	protected override void InitializeSelf()
	{
	}

	private string GetCacheVersion()
	{
		return PlayerPrefs.HasKey("ZooM_DBCache_") ? PlayerPrefs.GetInt("ZooM_DBCache_").ToString() : "0";
	}

	private IEnumerator LoadImageAsync(string url, System.Action<Texture2D> callback)
	{
		if (Application.isEditor) Debug.Log("Loading Image: " + url);

		Texture2D image = null;

		bool cached = false;

		if (cachingEnabled && DBCache.Instance.CheckVersion())
		{
			var imageResult = DBCache.Instance.Fetch<DBCache.SerializedTextureObject>(DBCache.Table.Assets, out cached, url);

			if (cached)
			{
				image = imageResult.FirstOrDefault().Deserialize();
			}
		}

		if (!cached)
		{
			// The stored cache version is appended as a query string, so the requested URL changes
			// whenever that version changes; with no stored value it is "0".
			var www = new WWW(url + "?" + GetCacheVersion());

			yield return www;

			// On failure nothing is stored and the callback is not called, but the queue still
			// moves on.
			if (www.error != null)
			{
				if (Application.isEditor) Debug.LogWarning("Image loading Failed: " + url);

				StartNextQueuedLoad();
				yield break;
			}

			image = www.texture;

			if (cachingEnabled)
			{
				DBCache.Instance.Insert(DBCache.Table.Assets, new DBCache.SerializedTextureObject(www.texture), url);
			}
		}

		loadedTextures[url] = image;

		if (callback != null)
		{
			callback.Invoke(image);
		}

		StartNextQueuedLoad();
	}

	private void StartNextQueuedLoad()
	{
		if (loadingQueue != null && loadingQueue.Count > 0)
		{
			var next = loadingQueue[0];
			loadingQueue.RemoveAt(0);
			Bootstrap.Instance.StartCoroutine(next);
		}
		else
		{
			loadingInProgress = false;
		}
	}
}
