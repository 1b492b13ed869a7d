using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SVGImporter;

/// <summary>
/// Contains the scrolling component of the PageContentSlider
/// </summary>
public class PageContentSlider : MonoBehaviour
{
	/// <summary>
	/// Normalized value (0-1) representing where the content scroller is. 
	/// Determined by activeScroller.  
	/// </summary>
	float CurrentScrollNorm;

	/// <summary>
	/// Normalized value (0-1) representing where the content scroller is. 
	/// Determined by activeScroller using IgnoreHeights.   
	/// </summary>
	float CurrentScrollNorm_withIgnore;
	public float CurrentSliderPositionNorm_withIgnore { get { return CurrentScrollNorm_withIgnore; } }
		
	public float CurrentSliderPositionNorm { get { return CurrentScrollNorm; } }

	/// <summary>
	/// Whether or not we should update the Y-position part of the HeaderBackground and it's children
	/// </summary>
	public bool UseBackgroundImage = true;

	/// <summary>
	/// The end alpha of the BackgroundImage shown in the header.
	/// Will animate 0 - x depending on contentparent position in the master scroller. 
	/// </summary>
	public float BackgroundEndAlpha = 0.35f;

	/// <summary>
	/// Used for positioning of the header, when contracted
	/// </summary>
	public float HeaderHeightContracted = 115f;

	/// <summary>
	/// How much the HeaderBackground should move up when contracting through the scroll
	/// </summary>
	public Vector2 _posEnd_header = new Vector2(0, -45f);

	[Header("List of scrollers")]
	public List<SliderScroller> scrollers;

	private SliderScroller _activeScroller;

	[Header("General SliderElements (shared for all scrollers)")]
	/// <summary>
	/// List of SliderElements in the PageContentSlider
	/// </summary>
	public List<SliderElement> SliderElements;

	/// <summary>
	/// How many pixels should we ignore when calculating the normalized slider position
	/// </summary>
	[Tooltip("How many pixels should we ignore when calculating the normalized slider position")]
	public float IgnoreHeight;

	[Header("General")]
	public Text Header;

	public RawImage BackgroundImage;
	public Image BackgroundImage_sprite;

	public Image BackgroundGradient;
	public SVGImage BackgroundGradientSVG;
	bool hasBackgroundImage;
	bool hasBackgroundGradient;
	public CanvasGroup[] FadeOutGroups;

	IEnumerator _fadeBackground;

	Color _bgStartColor;
	Color _bgEndColor;

	/// <summary>
	/// Used for positioning of the background image and gradient
	/// </summary>
	[Tooltip("Used for positioning of the background image and gradient")]
	public RectTransform HeaderBackground;

	Vector2 _posStart_header;
	Vector2 _posStart_bg;
	public Vector2 _posEnd_bg;

	/// <summary>
	/// Positional start of the background gradient image: this means when the pagecontentslider is displayed in full, without contracting anything 
	/// </summary>
	Vector2 _posStart_gradient;

	/// <summary>
	/// Positional end of the background gradient image: this means when the HeaderBackground is contracted to it's smallest state
	/// </summary>
	Vector2 _posEnd_gradient;

	/// <summary>
	/// How far above the scroller, the contentparent reaches its normalized max point
	/// </summary>
	[Tooltip("How far above the scroller, the contentparent reaches its normalized max point")]
	public float ScrollerEndPoint;

	public delegate bool CanAdjustPosition();
	CanAdjustPosition ShouldUpdateDel;

	bool isSetup = false;

	/// <summary>
	/// Eg. page0 default (stats + settings pages)
	/// </summary>
	/// <returns></returns>
	static bool CanAdjustPositionDefault()
	{
		return true;
	}

	/// <summary>
	/// Setup all startup vars, decide defaults etc
	/// </summary>
	void Setup()
	{
		isSetup = true;

		// Falls back to the first scroller only when none was set; with an empty list the slider
		// stays inert, because Update returns early while _activeScroller is null.
		if (_activeScroller == null && scrollers.Count > 0)
		{
			_activeScroller = scrollers[0];
		}

		// The header's inspector position is captured once and becomes the fully expanded end of
		// the header lerp.
		_posStart_header = new Vector2(Header.rectTransform.anchoredPosition.x, Header.rectTransform.anchoredPosition.y);

		hasBackgroundGradient = BackgroundGradient != null || BackgroundGradientSVG != null;
		hasBackgroundImage = BackgroundImage != null;
		float HeightRemainder = 0f;
		if (hasBackgroundImage)
		{
			// The image is moved by only half the collapsed height, so it drifts up slower than
			// the header shrinks. For example, a 300 px header contracted to 115 gives a 92.5 px
			// shift.
			HeightRemainder = (HeaderBackground.rect.height - HeaderHeightContracted) / 2f;

			_posStart_bg = BackgroundImage.rectTransform.anchoredPosition;
			_posEnd_bg = BackgroundImage.rectTransform.anchoredPosition;
			_posEnd_bg.y += HeightRemainder;
		}
		if (hasBackgroundGradient)
		{
			// The gradient is moved by the full collapsed height, so its lower edge follows the
			// contracted header's edge. With the same 300 and 115, that is a 185 px shift.
			HeightRemainder = HeaderBackground.rect.height - HeaderHeightContracted;

			if (BackgroundGradient != null)
			{
				_posStart_gradient = BackgroundGradient.rectTransform.anchoredPosition;
				_posEnd_gradient = BackgroundGradient.rectTransform.anchoredPosition;
			}
			else
			{
				_posStart_gradient = BackgroundGradientSVG.rectTransform.anchoredPosition;
				_posEnd_gradient = BackgroundGradientSVG.rectTransform.anchoredPosition;
			}
			_posEnd_gradient.y += HeightRemainder;
		}
	}

	/// <summary>
	/// Init with canScrollAction 
	/// used for MainScene
	/// </summary>
	/// <param name="canScrollAction"></param>
	public void Init(CanAdjustPosition canScrollAction = null)
	{
		if (!isSetup)
		{
			Setup();
		}

		// The empty URL routes into the no-image branch, which zeroes both background alphas and
		// resets the image.
		Init(string.Empty, ImageManager.ImgType.none, canScrollAction);

		// This runs after the inner Init has set the gradient to full alpha, so it hides the
		// gradient again for this overload.
		if (hasBackgroundGradient)
		{
			Color bggc = _bgEndColor;
			bggc.a = 0f;

			if (BackgroundGradient != null)
			{
				BackgroundGradient.color = bggc;
			}
			else
			{
				BackgroundGradientSVG.color = bggc;
			}
		}
	}

	/// <summary>
	/// IMAGE PREVIEW in background, overriding a previous SetColor.
	/// Hides the background gradient only when there is no image.
	/// </summary>
	public void Init(string backgroundImageURL, ImageManager.ImgType imageType, CanAdjustPosition canScrollAction = null)
	{
		if (!isSetup)
		{
			Setup();
		}

		// Without a RawImage the divider color is only used to tint the gradient.
		Init(hasBackgroundImage ? BackgroundImage.color : Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Divider), backgroundImageURL, imageType, canScrollAction);

		if (hasBackgroundGradient && backgroundImageURL == string.Empty)
		{
			Color bggc = _bgEndColor;
			bggc.a = 0f;

			if (BackgroundGradient != null)
			{
				BackgroundGradient.color = bggc;
			}
			else
			{
				BackgroundGradientSVG.color = bggc;
			}
		}
	}

	/// <summary>
	/// NO IMAGE PREVIEW - This method will unhide the background gradient, that is, if it exists.
	/// </summary>
	public void Init(Color backgroundColor, string backgroundImageURL, ImageManager.ImgType imageType, CanAdjustPosition canScrollAction = null)
	{
		if (!isSetup)
		{
			Setup();
		}

		if (canScrollAction == null)
		{
			canScrollAction = CanAdjustPositionDefault;
		}
		ShouldUpdateDel = canScrollAction;

		if (BackgroundImage_sprite != null)
		{
			BackgroundImage_sprite.gameObject.SetActive(false);
		}
		if (hasBackgroundImage)
		{
			BackgroundImage.gameObject.SetActive(true);
		}

		// An empty URL means no image is shown. Both start and end alpha are 0, so any later fade
		// stays invisible.
		if (backgroundImageURL == string.Empty)
		{
			_bgEndColor = backgroundColor;
			_bgEndColor.a = 0f;
			_bgStartColor = _bgEndColor;

			DisableBackgroundImage();
		}
		else
		{
			_bgEndColor = backgroundColor;
			_bgEndColor.a = BackgroundEndAlpha;

			_bgStartColor = _bgEndColor;
			_bgStartColor.a = 0f;

			if (hasBackgroundImage)
			{
				DownloadAndShowBackgroundImage(backgroundImageURL, imageType);
			}
		}

		if (hasBackgroundGradient)
		{
			// The gradient always gets the background hue at full opacity, whatever
			// BackgroundEndAlpha is.
			Color bggc = _bgEndColor;
			bggc.a = 1f;

			if (BackgroundGradient != null)
			{
				BackgroundGradient.color = bggc;
			}
			else
			{
				BackgroundGradientSVG.color = bggc;
			}
		}

		if (Header != null)
		{
			Button header_button = Header.gameObject.GetComponent<Button>();
			if (header_button == null)
			{
				header_button = Header.gameObject.AddComponent<Button>();
			}
			// Every Init call adds another listener. Repeated Inits make one header tap call
			// HeaderClick several times, although rolling to start is harmless when repeated.
			header_button.onClick.AddListener(() => { HeaderClick(); });
		}
	}

	/// <summary>
	/// SPRITE INSTEAD OF IMAGE! Used for options menu.
	/// </summary>
	public void Init(Color backgroundColor, Sprite backgroundSprite, CanAdjustPosition canScrollAction = null, bool resetPos = false)
	{
		if (!isSetup)
		{
			Setup();
		}

		if (resetPos)
		{
			// Only the cached value is reset; the scroller content itself is not moved.
			CurrentScrollNorm = 0;
		}

		if (canScrollAction == null)
		{
			canScrollAction = CanAdjustPositionDefault;
		}
		ShouldUpdateDel = canScrollAction;

		_bgEndColor = Color.white;
		_bgEndColor.a = BackgroundEndAlpha;

		_bgStartColor = _bgEndColor;
		_bgStartColor.a = 0f;

		BackgroundImage_sprite.gameObject.SetActive(true);
		BackgroundImage.gameObject.SetActive(false);
		BackgroundImage_sprite.sprite = backgroundSprite;

		bool isPortrait = backgroundSprite.rect.height > backgroundSprite.rect.width;
		// The sprite's longer side is scaled to 640 units with the aspect ratio kept. For example,
		// a 1280x960 landscape sprite gives a ratio of 0.5 and a size of 640x480.
		float ratio = 640f / (isPortrait ? backgroundSprite.rect.height : backgroundSprite.rect.width);

		BackgroundImage_sprite.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, backgroundSprite.rect.height * ratio);
		BackgroundImage_sprite.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, backgroundSprite.rect.width * ratio);

		HeaderBackground.GetComponent<Image>().color = backgroundColor;

		// The previous fade is stopped first, so two coroutines never fight over scale and color.
		if (_fadeBackground != null)
		{
			StopCoroutine(_fadeBackground);
		}
		_fadeBackground = CR_ShowBackground();
		StartCoroutine(_fadeBackground);

		if (hasBackgroundGradient)
		{
			Color bggc = backgroundColor;
			bggc.a = 1f;

			if (BackgroundGradient != null)
			{
				BackgroundGradient.color = bggc;
			}
			else
			{
				BackgroundGradientSVG.color = bggc;
			}
		}

		if (Header != null)
		{
			Button header_button = Header.gameObject.GetComponent<Button>();
			if (header_button == null)
			{
				header_button = Header.gameObject.AddComponent<Button>();
			}
			header_button.onClick.AddListener(() => { HeaderClick(); });
		}
	}

	/// <summary>
	/// Similar to Init(), this method updates the color to the passed in variable.
	/// It uses the same method to animate the background if the image is visible.
	/// </summary>
	public void UpdateColor(Color newcolor)
	{
		// An end alpha of 0 is what Init leaves when no image was given.
		if (!hasBackgroundImage || _bgEndColor.a == 0f)
		{
			_bgEndColor = newcolor;
			_bgEndColor.a = 0f;
			_bgStartColor = _bgEndColor;

			DisableBackgroundImage();
		}
		else
		{
			_bgEndColor = newcolor;
			_bgEndColor.a = BackgroundEndAlpha;

			_bgStartColor = _bgEndColor;
			_bgStartColor.a = 0f;

			// StartCoroutine fails on an inactive object, so the fade is only restarted while the
			// object is shown in the hierarchy.
			if (hasBackgroundImage && gameObject.activeInHierarchy)
			{
				if (_fadeBackground != null)
				{
					StopCoroutine(_fadeBackground);
				}
				_fadeBackground = CR_ShowBackground();
				StartCoroutine(_fadeBackground);
			}
		}

		if (hasBackgroundGradient)
		{
			Color bggc = _bgEndColor;
			bggc.a = 1f;

			if (BackgroundGradient != null)
			{
				BackgroundGradient.color = bggc;
			}
			else
			{
				BackgroundGradientSVG.color = bggc;
			}
		}
	}

	void HeaderClick()
	{
		if (_activeScroller != null)
		{
			_activeScroller.RollScrollerToStart();
		}
	}

	/// <summary>
	/// Check if active scroller is inactive, and switches to next active scroller. 
	/// </summary>
	void CheckNewActiveScroller()
	{
		// The scroller is switched only when the current one is hidden, for example on a tab
		// change. The first active scroller in list order wins.
		if (_activeScroller != null && !_activeScroller.IsActive)
		{
			for (int i = 0; i < scrollers.Count; i++)
			{
				if (scrollers[i].IsActive)
				{
					SetActiveScroller(scrollers[i]);
					break;
				}
			}
		}
	}

	void Update()
	{
		CheckNewActiveScroller();

		if (_activeScroller == null)
		{
			return;
		}

		// Scrolling is tracked when the slider's own delegate allows it and the scroller has no
		// delegate or its delegate allows it.
		if ((ShouldUpdateDel == null || ShouldUpdateDel()) && ((_activeScroller != null && _activeScroller.ShouldUpdateDel == null) || _activeScroller.ShouldUpdateDel()))
		{
			float yPos_activeContent = _activeScroller.ContentParent.anchoredPosition.y;

			// ContentParent y runs from -ScrollerEndPoint to 0, giving 0 to 1, and InverseLerp
			// clamps values outside that range. With ScrollerEndPoint 200, y = -50 gives 0.75.
			CurrentScrollNorm = Mathf.InverseLerp(-ScrollerEndPoint, 0, yPos_activeContent);

			// Subtracting IgnoreHeight shortens the range so this value reaches its limit sooner.
			// With ScrollerEndPoint 200 and IgnoreHeight 50, y = -50 gives about 0.67.
			CurrentScrollNorm_withIgnore = Mathf.InverseLerp(-(ScrollerEndPoint - IgnoreHeight), 0, yPos_activeContent);

			Header.rectTransform.anchoredPosition = Vector2.Lerp(_posStart_header, _posEnd_header, CurrentScrollNorm);

			if (hasBackgroundImage && BackgroundImage != null)
			{
				BackgroundImage.rectTransform.anchoredPosition = Vector2.Lerp(_posStart_bg, _posEnd_bg, CurrentScrollNorm_withIgnore);
			}
			if (BackgroundImage_sprite != null)
			{
				BackgroundImage_sprite.rectTransform.anchoredPosition = Vector2.Lerp(_posStart_bg, _posEnd_bg, CurrentScrollNorm_withIgnore);
			}

			if (hasBackgroundGradient)
			{
				if (BackgroundGradient != null)
				{
					BackgroundGradient.rectTransform.anchoredPosition = Vector2.Lerp(_posStart_gradient, _posEnd_gradient, CurrentScrollNorm_withIgnore);
				}
				else
				{
					BackgroundGradientSVG.rectTransform.anchoredPosition = Vector2.Lerp(_posStart_gradient, _posEnd_gradient, CurrentScrollNorm_withIgnore);
				}
			}

			foreach (CanvasGroup cg in FadeOutGroups)
			{
				cg.alpha = Singleton<PageContentSliderValues>.Instance.FadeOutCurve.Evaluate(CurrentScrollNorm);
			}

			foreach (SliderElement se in SliderElements)
			{
				se.recttransform.anchoredPosition = Vector2.Lerp(se.lowerPosition, se.upperPosition, se.SupportsIgnoreHeight ? CurrentScrollNorm_withIgnore : CurrentScrollNorm);

				if (se.UseScale)
				{
					se.recttransform.sizeDelta = Vector2.Lerp(se.lowerScale, se.upperScale, se.SupportsIgnoreHeight ? CurrentScrollNorm_withIgnore : CurrentScrollNorm);
				}
			}
			// These entries check for a null recttransform, but the shared SliderElements above
			// must all be assigned.
			foreach (SliderElement se in _activeScroller.SliderElements)
			{
				if (se.recttransform != null)
				{
					se.recttransform.anchoredPosition = Vector2.Lerp(se.lowerPosition, se.upperPosition, se.SupportsIgnoreHeight ? CurrentScrollNorm_withIgnore : CurrentScrollNorm);
				}
			}
		}
	}

	private void ResetPosition()
	{
		Header.rectTransform.anchoredPosition = _posStart_header;

		if (hasBackgroundImage && BackgroundImage != null)
		{
			BackgroundImage.rectTransform.anchoredPosition = _posStart_bg;
		}
		if (BackgroundImage_sprite != null)
		{
			BackgroundImage_sprite.rectTransform.anchoredPosition = _posStart_bg;
		}

		if (hasBackgroundGradient)
		{
			if (BackgroundGradient != null)
			{
				BackgroundGradient.rectTransform.anchoredPosition = _posStart_gradient;
			}
			else
			{
				BackgroundGradientSVG.rectTransform.anchoredPosition = _posStart_gradient;
			}
		}

		foreach (CanvasGroup cg in FadeOutGroups)
		{
			cg.alpha = Singleton<PageContentSliderValues>.Instance.FadeOutCurve.Evaluate(0);
		}

		foreach (SliderElement se in SliderElements)
		{
			se.recttransform.anchoredPosition = se.lowerPosition;
		}
		foreach (SliderElement se in _activeScroller.SliderElements)
		{
			if (se.recttransform != null)
			{
				se.recttransform.anchoredPosition = se.lowerPosition;
			}
		}
	}

	/// <summary>
	/// We'll assume scrollers belong to only a single PageContentSlider and the only way to switch to a new active scroller is through moving scroller within scroll rect's bounds. 
	/// </summary>
	/// <param name="value"></param>
	void SetActiveScroller(SliderScroller value)
	{
		if (value != _activeScroller)
		{
			_activeScroller = value;

			float y = _activeScroller.ContentParent.anchoredPosition.y;
			float expectedNorm = Mathf.InverseLerp(-ScrollerEndPoint, 0f, y);
			// The new scroller's content is moved to the current norm so the header does not jump
			// on a switch. This adjusts the scroller to match the header, not the header to match
			// the scroller.
			if (expectedNorm != CurrentScrollNorm)
			{
				float correctedYPos = Mathf.Lerp(-ScrollerEndPoint, 0, CurrentScrollNorm);
				_activeScroller.ContentParent.anchoredPosition = new Vector2(_activeScroller.ContentParent.anchoredPosition.x, correctedYPos);
				DebugManager.LogWarning("Setting pos: " + correctedYPos);
			}
		}
	}

	void OnDisable()
	{
		// Touching components during application quit can reach objects that are already
		// destroyed, so this step is skipped then.
		if (AppStateManager.ApplicationIsQuitting)
		{
			return;
		}

		DisableBackgroundImage();
	}

	void DisableBackgroundImage()
	{
		if (!hasBackgroundImage)
		{
			return;
		}

		if (BackgroundImage != null)
		{
			BackgroundImage.rectTransform.localScale = Vector3.one;
			BackgroundImage.color = _bgStartColor;
		}
		if (BackgroundImage_sprite != null)
		{
			BackgroundImage_sprite.rectTransform.localScale = Vector3.one;
			BackgroundImage_sprite.color = _bgStartColor;
		}
	}

	/// <summary>
	/// This field is static, so it is shared by every slider instance and holds the last requested
	/// URL across all of them.
	/// </summary>
	static string loadedImgUrl = string.Empty;

	/// <summary>
	/// Download background image and fade it in once loaded. 
	/// </summary>
	/// <param name="bgURL"></param>
	void DownloadAndShowBackgroundImage(string bgURL, ImageManager.ImgType imageType)
	{
		DisableBackgroundImage();
		loadedImgUrl = bgURL;
		Singleton<ImageManager>.Instance.GetImageStaqndard(bgURL, Think.Data.Models.ImageSetting.DontCacheOnClient, BackgroundImage, (result) =>
		{
			// The callback may arrive after the page was hidden; the fade is skipped then, and
			// DisableBackgroundImage already left the image transparent.
			if (result && gameObject.activeInHierarchy)
			{
				if (_fadeBackground != null)
				{
					StopCoroutine(_fadeBackground);
				}
				_fadeBackground = CR_ShowBackground();
				StartCoroutine(_fadeBackground);
			}
			else if (!result)
			{
				// On failure an invisible filler texture replaces whatever was partially assigned.
				BackgroundImage.texture = Singleton<ImageManager>.Instance.fillrect_invis;
			}
		});
	}

	IEnumerator CR_ShowBackground()
	{
		float timer = Singleton<PageContentSliderValues>.Instance.BackgroundAnimTime;
		float timerMax = timer;

		var bgtransform = BackgroundImage.transform;

		Singleton<ResourceManager>.Instance.ClearUnusedResources();
		yield return new WaitForSeconds(Singleton<PageContentSliderValues>.Instance.BackgroundAnimWaitTime);

		while (timer > 0)
		{
			// The step is capped at 0.03 s, so a frame hitch slows the fade down rather than
			// skipping it.
			timer -= Mathf.Clamp(Time.deltaTime, 0f, 0.03f);

			// Progress runs from 0 to 1 as the timer falls. The last step can overshoot below 0,
			// which feeds the curve a value just above 1.
			bgtransform.localScale = Vector3.one * Singleton<PageContentSliderValues>.Instance.BackgroundSizeCurve.Evaluate(1 - timer / timerMax);

			if (BackgroundImage != null)
			{
				BackgroundImage.color = Color.Lerp(_bgStartColor, _bgEndColor, 1 - timer / timerMax);
			}
			if (BackgroundImage_sprite != null)
			{
				BackgroundImage_sprite.color = Color.Lerp(_bgStartColor, _bgEndColor, 1 - timer / timerMax);
			}
			yield return null;
		}
		yield return null;
		yield return null;
	}


	/// <summary>
	/// Custom class for per scroller content. 
	/// </summary>
	[System.Serializable]
	public class SliderScroller
	{
		public CanAdjustPosition ShouldUpdateDel = CanAdjustPositionDefault;

		/// <summary>
		/// The sibling scroller components are resolved on first access and then cached. A null
		/// ContentParent counts as never active.
		/// </summary>
		public bool IsActive
		{
			get
			{
				if (!isInitialized)
				{
					isInitialized = true;

					if (ContentParent != null)
					{
						contentGO = ContentParent.gameObject;

						scroller = ContentParent.parent.GetComponent<SimpleScroller>();
						scrolling = ContentParent.parent.GetComponent<SimpleScrollingOnly>();
					}
				}

				return contentGO != null ? contentGO.activeInHierarchy : false;
			}
		}

		public void RollScrollerToZero()
		{
			if (scroller != null)
			{
				scroller.RollToZeroNow();
			}
			if (scrolling != null)
			{
				scrolling.RollToZeroNow();
			}
		}

		public void RollScrollerToStart()
		{
			if (scroller != null)
			{
				scroller.RollToStartNow();
			}
			if (scrolling != null)
			{
				scrolling.RollToStartNow();
			}
		}

		SimpleScroller scroller;
		SimpleScrollingOnly scrolling;

		public RectTransform ContentParent;

		[Tooltip("Scroller specific SliderElements")]
		/// <summary>
		/// List of SliderElements in the PageContentSlider
		/// </summary>
		public List<SliderElement> SliderElements;

		[Tooltip("How many pixels to be ignored for scroller specific SliderElements")]
		/// <summary>
		/// How many pixels should we ignore when calculating the normalized slider position
		/// </summary>
		public float IgnoreHeight;

		GameObject contentGO;

		bool isInitialized = false;
	}

	/// <summary>
	/// Custom class for components used in PageContentSlider
	/// </summary>
	[System.Serializable]
	public class SliderElement
	{
		public RectTransform recttransform;

		public Vector2 upperPosition;
		public Vector2 lowerPosition;

		public bool UseScale;

		public Vector2 upperScale;
		public Vector2 lowerScale;

		public bool SupportsIgnoreHeight;
	}
}
