/*
 * Checks the texture cache against files in a temporary folder. A subclass points the cache at
 * that folder. Each NewCache call adds a fresh component that loads the index from disk, so a
 * second instance shows what the first one stored. Dispose removes the host object and the folder
 * after each test.
 */
using System;
using System.IO;
using Alvario.Cache;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TextureCacheTests : IDisposable
	{
		class TempTextureCache : TextureCache
		{
			public string Folder;

			/// <summary>
			/// Redirects storage to the test's own folder.
			/// </summary>
			protected override string PathToCache() => Folder;
		}

		/// <summary>
		/// A GUID gives each test its own folder. The trailing slash is needed because file paths
		/// are built by concatenating the folder and the URL hash.
		/// </summary>
		readonly string _folder = Path.Combine(Path.GetTempPath(), "texcache-" + Guid.NewGuid().ToString("N")) + "/";

		readonly GameObject _host = new GameObject("cache");

		TempTextureCache NewCache()
		{
			// A new component each time, so nothing is kept in memory between caches.
			TempTextureCache cache = _host.AddComponent<TempTextureCache>();
			cache.Folder = _folder;
			cache.LoadCache("Textures");
			return cache;
		}

		/// <summary>
		/// xUnit calls this after every test, so the folder is deleted even when an assertion
		/// fails.
		/// </summary>
		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(_host);
			if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
		}

		[Fact]
		public void CachedTextureIsFoundAgainAfterReloadingTheIndex()
		{
			const string url = "http://127.0.0.1/art/a.png";
			NewCache().AddToCache(url, new Texture2D(4, 4));

			TempTextureCache reloaded = NewCache();
			Assert.True(reloaded.HasCached(url));
			// The texture read back must keep its 4×4 size.
			Assert.True(reloaded.TryGetCachedEntity(url, out Texture2D texture));
			Assert.Equal(4, texture.width);
		}

		[Fact]
		public void HashCheckFailsWhenTheStoredFileChanged()
		{
			const string url = "http://127.0.0.1/art/b.png";
			TempTextureCache cache = NewCache();
			cache.AddToCache(url, new Texture2D(2, 2));
			// The hash is taken from the bytes actually stored under the URL's hashed file name.
			string hash = cache.HashData(File.ReadAllBytes(_folder + cache.GetUrlHash(url)));
			Assert.True(cache.HasCached(url, hash));

			// Overwriting the stored file makes its contents differ from the recorded hash, so the
			// check must fail.
			File.WriteAllBytes(_folder + cache.GetUrlHash(url), new byte[] { 1, 2, 3 });
			Assert.False(cache.HasCached(url, hash));
		}
	}
}
