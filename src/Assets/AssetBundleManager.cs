/*
 * Keeps downloaded asset bundles in memory, keyed by url and version joined with '#', so
 * downloadAssetBundle never downloads a cached pair again. While that coroutine runs, it exposes
 * its request in www, and afterwards it clears www only if no later download has replaced it. On
 * an error or a missing bundle it logs and caches nothing, so a later call retries, and
 * getAssetBundle returns null until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AssetBundleManager
{
    public static WWW www;

    private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

    private static string Key(string url, int version)
    {
        return url + "#" + version;
    }

    public static bool isBundleCached(string url, int version)
    {
        return bundles.ContainsKey(Key(url, version));
    }

    public static AssetBundle getAssetBundle(string url, int version)
    {
        AssetBundle bundle;
        bundles.TryGetValue(Key(url, version), out bundle);
        return bundle;
    }

    public static IEnumerator downloadAssetBundle(string url, int version)
    {
        if (isBundleCached(url, version))
        {
            yield break;
        }
        WWW request = new WWW(url);
        www = request;
        yield return request;
        if (string.IsNullOrEmpty(request.error) && request.assetBundle != null)
        {
            bundles[Key(url, version)] = request.assetBundle;
        }
        else
        {
            Debug.Log("[AssetBundleManager] Download error " + url + " " + request.error);
        }
        if (www == request)
        {
            www = null;
        }
        request.Dispose();
    }
}
