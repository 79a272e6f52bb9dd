/*
 * Downloads resources from a configured base URL one at a time and hands each result to the
 * definition's type handler. LoadResource queues definitions that are still unloaded. Update moves
 * queued entries into the loading list while fewer than MaxLoading are running. Each
 * LoadingResource runs a coroutine that removes itself from that list once it finishes or finally
 * fails. Outside the editor, non-bundle bytes go through a local database cache and asset bundles
 * through Unity's versioned bundle cache. Configure must set the base URL before the first load
 * starts, because the URL is built when the entry is created.
 */
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Helper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

public class WWWResourceLoader : MonoBehaviour, IResourceLoader
{
  private class LoadingResource
  {
    private readonly bool _isAssetBundle;
    private readonly WWWResourceLoader _loader;
    private readonly ResourceDefinition _resourceDefinition;
    private readonly string _url;
    private readonly int _version;
    private WWW _www;
    /// <summary>
    /// Starting at 9, a failing download is tried ten times in all; after the last failure the
    /// count is -1, which Display reports as ERROR.
    /// </summary>
    private int _retryCount = 9;

    public LoadingResource(WWWResourceLoader loader, ResourceDefinition resourceDefinition, int version)
    {
      _loader = loader;
      _resourceDefinition = resourceDefinition;
      _version = version;
      _isAssetBundle = _resourceDefinition.isAssetBundle;
      _resourceDefinition.state = ResourceState.Enqueued;
      _url = BuildUrl(_resourceDefinition);
    }

    public float Progress
    {
      get { return (float)(_www == null ? 0f : _www.progress) * 100f; }
    }

    public string Display
    {
      get
      {
        return _resourceDefinition.name + " " + ((_retryCount < 0) ? "ERROR" : Progress.ToString("F2"));
      }

    }

    public void Start()
    {
      _loader.StartCoroutine(Load());
    }


    private IEnumerator Load()
    {
      var cached = false;
      // The cache lookup is skipped in the editor, for asset bundles, and whenever
      // DBCache.CheckVersion returns false.
      if (!Application.isEditor && !_isAssetBundle && DBCache.Instance.CheckVersion())
      {
        var result = DBCache.Instance.Fetch<byte[]>(DBCache.Table.Assets, out cached , _url);
        if (cached)
        {
          foreach (var bytes in result)
          {
            foreach (var each in HandleResult(bytes))
            {
              yield return each;
            }
            _loader._loading.Remove(this);
          }
          yield return null;
        }
      }
      if (cached)
      {
        yield break;
      }
      // Outside the editor, bundles use Unity's disk cache keyed by URL and version, so an
      // unchanged version avoids a new download.
      _www = _isAssetBundle && !Application.isEditor ? WWW.LoadFromCacheOrDownload(_url, _version) : new WWW(_url);

      while (!Caching.ready)
      {
        yield return null;
      }
      while (!_www.isDone)
      {
        yield return new WaitForSeconds(0.1f);
      }
      if (_www.error != null)
      {
        _www.Dispose();
        _www = null;
        // On retry, the state goes back to Unloaded and Start launches a new coroutine on this
        // same object, which stays in the loading list meanwhile.
        if (_retryCount-- > 0)
        {
          _resourceDefinition.state = ResourceState.Unloaded;
          Start();
        }
        else
        {
          ServiceLocator.Instance.GetService<ErrorLogger>().LogAssetLoadingError(_resourceDefinition.name);
          _loader._loading.Remove(this);
        }
        yield break;
      }
      if (_isAssetBundle)
      {

        foreach (var each in HandleResult(_www.assetBundle))
        {
          yield return each;
        }
      }
      else if (_resourceDefinition.type == "sound")
      {
        foreach (var each in HandleResult(_www.audioClip))
        {
          yield return each;
        }
      }
      else
      {
        if (!Application.isEditor)
        {
          // Raw bytes are cached before handling, so a later non-editor run can take the cached
          // path above.
          DBCache.Instance.Insert(DBCache.Table.Assets, _www.bytes, _url);
        }
        foreach (var each in HandleResult(_www.bytes))
        {
          yield return each;
        }
      }
      _loader._loading.Remove(this);
      _www.Dispose();
      _www = null;
      yield return null;
    }

    private IEnumerable HandleResult(object data)
    {
      _resourceDefinition.state = ResourceState.Loaded;
      if (_resourceDefinition.type == "manifest" && Application.isEditor)
      {
        Debug.Log("[Resource] Manifest loaded" + _resourceDefinition.name);
      }
      // The type handler's enumerator is stepped by hand so that its yields pass through this
      // coroutine.
      IEnumerator resourceTypeHandler = _resourceDefinition.typeHandler.Handle(_resourceDefinition, data);
      while (resourceTypeHandler.MoveNext())
      {
        yield return resourceTypeHandler.Current;
      }
      var bundle = data as AssetBundle;
      if (bundle != null)
      {
        // Unload(false) frees the bundle's own data but keeps objects already loaded from it.
        bundle.Unload(false);
      }
      _loader._loading.Remove(this);
      yield return null;
    }

    private string BuildUrl(ResourceDefinition definition)
    {
      Debug.Log("[Resource] Load " + definition.name);
      string folder = definition.location;
      if (definition.isAssetBundle)
      {
        // A bundle location "x" becomes "x_and.data" under the base URL.
        folder += "_and";
        folder += ".data";
      }
      return Path.Combine(_loader._baseUrl, folder);
    }
  }

  private const int MaxLoading = 1;

  private readonly Queue<LoadingResource> _enqueued = new Queue<LoadingResource>();
  private readonly List<LoadingResource> _loading = new List<LoadingResource>();
  private string _baseUrl;
  public bool Loading
  {
    get { return _loading.Any(); }
  }

  public float Progress
  {
    get
    {
      // An empty list reports 100; otherwise the result is the mean of the per-resource
      // percentages, so loads at 40 and 80 give 60.
      if (_loading.Count == 0)
      {
        return 100f;
      }
      float progress = 0f;
      int i = 0;
      int count = _loading.Count;
      while (i < count)
      {
        progress += _loading[i].Progress;
        i++;
      }
      progress /= (float)_loading.Count;
      return progress;
    }
  }

  public string LoadingMessage
  {
    get
    {
      return _loading.Aggregate(string.Empty, (soFar, each) => soFar + each.Display + Environment.NewLine);
    }
  }

  public int ProcessCount
  {
    get { return _loading.Count; }
  }

  public void LoadResource(ResourceDefinition def)
  {
    // Only Unloaded definitions are queued, so repeated requests for one resource add it once.
    if (def.state != ResourceState.Unloaded)
    {
      return;
    }
    def.state = ResourceState.Enqueued;

    var loadingResource = new LoadingResource(this, def, DBCache.Instance.CacheVersionKey);
    _enqueued.Enqueue(loadingResource);
  }

  public void Configure(IConfig config)
  {


    _baseUrl = config.GetValue("cdn/baseurl");


    Logger.Log("[CDN:g]Baseurl set to " + _baseUrl);
  }

  public void Update()
  {
    // With MaxLoading at 1, only one resource is in flight, and the next one starts only after the
    // current one removes itself from _loading.
    while (_loading.Count < MaxLoading)
    {
      if (_enqueued.Count <= 0)
      {
        break;
      }
      _loading.Add(_enqueued.Dequeue());
      _loading[_loading.Count - 1].Start();
    }
  }
}
