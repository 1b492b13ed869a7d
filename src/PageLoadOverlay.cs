/*
 * A loading overlay that can appear at once or with a 0.3 second fade. It hides either by fading
 * out or at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PageLoadOverlay : MonoBehaviour
{
    public GameObject Loader;
    public CanvasGroup LoaderCanvas;

    private int _showFrame = -1;

    public void Show(bool fadeIn = false)
    {
        _showFrame = Time.frameCount;
        gameObject.SetActive(true);
        if(fadeIn == true)
        {
            StartCoroutine(Fade(true));
        } else {
            LoaderCanvas.alpha = 1f;
        }
    }

    public void Hide(bool fadeOut)
    {
        // An inactive overlay is already hidden, and a coroutine cannot be started on an inactive
        // object, so that case is skipped.
        if(gameObject.activeInHierarchy)
        {
            if (fadeOut == true)
            {
                StartCoroutine(Fade(false));
            }
            else
            {
                LoaderCanvas.alpha = 0f;
                gameObject.SetActive(false);
            }
        }
    }

    public void Hide()
    {
        // Fades out only if Show ran on an earlier frame. An overlay shown and hidden in the same
        // frame disappears with no fade.
        Hide(_showFrame != Time.frameCount);
    }

	IEnumerator Fade(bool fadeIn)
	{
        float fadeTime = .3f;
        float timer = 0;
        LoaderCanvas.alpha = fadeIn == true ? 0 : 1;
        while(timer <= fadeTime)
        {
            timer += Time.deltaTime;
            LoaderCanvas.alpha = fadeIn == true ? Mathf.Lerp(0, 1, timer / fadeTime) : Mathf.Lerp(1, 0, timer / fadeTime);
            yield return false;
        }
        // A fade-in leaves the loader showing; only a fade-out hides it.
        if (!fadeIn)
            gameObject.SetActive(false);
    }

}
