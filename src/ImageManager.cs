/*
 * Requests funnel into the callback overload of GetImageStaqndard, which answers at once from the
 * URL cache or starts the Download coroutine. The RawImage overloads put the result on the image,
 * falling back to the placeholder only for profile images. Awake creates the fillers that failures
 * hand back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads images through WWW and keeps them by URL (unless told not to). A missing or failed
/// image gives the placeholder; a profile picture then shows it.
/// </summary>
public class ImageManager : Singleton<ImageManager>
{
    public enum ImgType { none, profile, brand, pagebackground }
    public enum ImgSize { }

    public Texture2D placeholderTexture { get; private set; }
    public Texture2D fillrect_invis { get; private set; }

    /// <summary>
    /// Filled only by successful downloads not flagged DontCacheOnClient and never emptied, so a
    /// repeat URL calls back synchronously with the same texture.
    /// </summary>
    private readonly Dictionary<string, Texture2D> _cache = new Dictionary<string, Texture2D>();

    protected override void Awake()
    {
        base.Awake();
        // No art ships here, so both fillers are blank textures.
        placeholderTexture = new Texture2D(2, 2);
        fillrect_invis = new Texture2D(2, 2);
    }

    public void GetImageStaqndard(string url, RawImage image, Action<bool> done = null)
    {
        GetImageStaqndard(url, ImageSetting.None, image, done);
    }

    public void GetImageStaqndard(string url, ImageSetting setting, RawImage image, Action<bool> done = null)
    {
        GetImageStaqndard(url, setting, (success, texture) =>
        {
            // On failure, an image without IsProfileImage keeps the texture it already had.
            if (success)
                image.texture = texture;
            else if ((setting & ImageSetting.IsProfileImage) != 0)
                image.texture = placeholderTexture;

            if (done != null)
                done(success);
        });
    }

    public void GetImageStaqndard(string url, ImageSetting setting, Action<bool, Texture2D> done)
    {
        Texture2D cached;
        // The emptiness check comes first because Dictionary.TryGetValue throws on a null key.
        if (!string.IsNullOrEmpty(url) && _cache.TryGetValue(url, out cached))
            done(true, cached);
        else
            StartCoroutine(Download(url, setting, done));
    }

    private IEnumerator Download(string url, ImageSetting setting, Action<bool, Texture2D> done)
    {
        if (string.IsNullOrEmpty(url))
        {
            done(false, placeholderTexture);
            yield break;
        }

        var www = new WWW(url);
        yield return www;

        // A download with no error but zero bytes is treated as failed too.
        if (!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0)
        {
            done(false, placeholderTexture);
            yield break;
        }

        var texture = www.texture;
        if ((setting & ImageSetting.DontCacheOnClient) == 0)
            _cache[url] = texture;
        done(true, texture);
    }
}
