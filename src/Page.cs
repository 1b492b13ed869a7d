/*
 * Base for the app's pages. Enabling a page makes its header and content groups fully transparent,
 * ContentLoaded fades them in together, and HidePage deactivates the page's object. The header
 * group is optional and skipped when absent; the content group and background object are used
 * unchecked.
 */
using static Footer;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class Page : MonoBehaviour
{
    public PageType type;

    public GameObject backgroundGroup;
    public CanvasGroup headerGroup;
    public CanvasGroup contentGroup;

    public Text Header;
    public Image HeaderBackground;
    public FooterType footerType;

    public Color HeaderBackgroundColor
    {
        get { return HeaderBackground.color; }
        set
        {
            // Alpha is forced to 1, so any colour set through this property leaves the header
            // background opaque.
            value.a = 1f;
            HeaderBackground.color = value;
        }
    }

    protected void OnEnable()
    {
        if (headerGroup != null)
        {
            headerGroup.alpha = 0f;
        }
        contentGroup.alpha = 0f;
    }

    public virtual void HidePage()
    {
        gameObject.SetActive(false);
    }

    protected void ContentLoaded()
    {
        StartCoroutine(Fading(true));
    }

    float deltaTime
    {
        // Clamped to 0.03 seconds so one long frame cannot jump the fade. At 5 per second, a fade
        // from 0 to 1 takes about 0.2 seconds, and longer when frames take more than 0.03 seconds.
        get { return Mathf.Clamp(Time.deltaTime, 0.0f, 0.03f); }
    }

    IEnumerator Fading(bool fadeIn)
    {
        if (fadeIn)
        {
            backgroundGroup.SetActive(true);
            while (contentGroup.alpha < 1f)
            {
                if (headerGroup != null)
                {
                    headerGroup.alpha += deltaTime * 5f;
                }
                contentGroup.alpha += deltaTime * 5f;
                yield return null;
            }
        }
        else
        {
            while (contentGroup.alpha > 0f)
            {
                if (headerGroup != null)
                {
                    headerGroup.alpha -= deltaTime * 5f;
                }
                contentGroup.alpha -= deltaTime * 5f;
                yield return null;
            }

            backgroundGroup.SetActive(false);
        }

        yield return null;
    }

}
