/*
 * Binds a CardData record to a reusable UI tile and keeps the tile's views in step with it. SetUp
 * swaps the data's ContentUpdated subscription, sizes the tile and stores the click and input
 * callbacks. It also syncs the favourite state and claims a named overlay from CardPool.
 * UpdateContent pushes each string, icon, image and colour into whichever view fields are
 * assigned, hiding views whose value is empty. It runs on SetUp, on ContentUpdated and on language
 * changes while enabled. Taps, favourite taps, drag, swipe and expand or contract events are
 * forwarded to the card data and the tile-click callback.
 */
using UnityEngine.UI;
using UnityEngine;
using SVGImporter;

public class Card : MonoBehaviour
{
	/// <summary>
	/// SetUp sets only the height of this transform, from data.Height, and keeps its current width.
	/// </summary>
	public RectTransform TileTransform;

	/// <summary>
	/// Passed back to onTileClickAction on every tap so the owner can tell which entry was hit.
	/// </summary>
	public int				DataIndex;
	public CardData			CurrentCard;
	public bool				IsTemporary = false;
	public bool IsExpanded = false;

	//generic
	public Image     	    BackGroundImage;
	public SVGImage     	BackGroundImageSVG;
	public Text				Header;
	public Text				Content;
	public SVGImage			Icon;
	public RawImage			Image;
	public GameObject		ImageParent;
	public Text           HeaderCenterMisaligned;
    public Text           HeaderCenter;
    public Text           TopRightCornerText;
	public GameObject     VerifiedObject;

	//lame alternatives, don't use these anymore, let's use the FlexibleObjects instead please
	public Text				HeaderAlternative;
	public SVGImage			IconAlternative;
	public RawImage			ImageAlternative;
	public GameObject		ImageParentAlternative;
	public SVGImage     	TypeIcon;
	public Text				TypeText;

	//Flexible
	public Text         FlexibleCondensedA;
	public Text         FlexibleNormalA;
	public Text         FlexibleCondensedB;
	public Text         FlexibleNormalB;
	public Text         FlexibleNormalC;
    
  //Flexible adjuster
  private FontAdjuster FlexibleCondensedAAdjuster;
  private FontAdjuster FlexibleCondensedBAdjuster;

  public SVGImage     FlexibleIconA;
	public SVGImage     FlexibleIconB;
	public RawImage     FlexibleImageA;
	public RawImage     FlexibleImageB;
	public GameObject   ImageParentFlexibleImageA;
	public GameObject   ImageParentFlexibleImageB;
	public Image	    ColorBoxA;

    //Other
	public FavoriteButton       FavoriteButtonController;

  //Actions
  private System.Action<int, bool>      onTileClickAction;
  /// <summary>
  /// Takes a continuation that reports a bool. GetIgnoreInput reads that bool through it.
  /// </summary>
  private System.Action<System.Action<bool>> ignoreInputAction;

  // Unique overlay
	private UniqueCardOverlay _currentOverlay;

  public Transform Transform;

  private void OnEnable()
  {
    // Subscribed only while enabled, so disabled tiles do not rebuild their content when the
    // language changes.
    LanguageManager.LanguageUpdated += OnLanguageUpdated;
  }

  private void OnDisable()
  {
    LanguageManager.LanguageUpdated -= OnLanguageUpdated;
  }

  private void OnLanguageUpdated()
  {
    // A tile that has not been set up has no data to redraw.
    if (CurrentCard != null)
    {
      UpdateContent();
    }

    return;
  }

  public bool CanExpand()
  {
    // Requires SetUp to have run, because CurrentCard is null until then.
    return CurrentCard.CanExpand;
  }

  /// <summary>
  /// settings.SetFlexibleTransform lays out the element's RectTransform, and the anchors, size and
  /// position are then written back onto that same transform. With null settings the layout is left
  /// untouched.
  /// </summary>
  private void SetFlexible(Graphic element, FlexibleCardObjectSettings settings)
  {
    if (settings != null)
    {
      RectTransform tmpTransform = element.rectTransform;
      settings.SetFlexibleTransform(tmpTransform);
      element.rectTransform.anchorMin = tmpTransform.anchorMin;
      element.rectTransform.anchorMax = tmpTransform.anchorMax;
      element.rectTransform.sizeDelta = tmpTransform.sizeDelta;
      element.rectTransform.anchoredPosition = tmpTransform.anchoredPosition;
    }
  }

  /// <summary>
  /// The adjuster runs after the font size is set, so it works from the new size. Only the
  /// condensed texts pass one.
  /// </summary>
  private void SetFlexibleTextSettings(Text text, FlexibleCardObjectSettings settings, FontAdjuster adjuster = null)
  {
    if (settings != null)
    {
      text.alignment = settings.TextAlignment;
      text.fontSize = settings.FontSize;

      if (adjuster != null)
      {
        adjuster.Adjust();
      }
    }
  }

  /// <summary>
  /// The box is hidden whenever the colour is empty. Layout and colour are applied only when both
  /// the colour and the settings are present, so a colour with null settings shows the box with its
  /// previous look.
  /// </summary>
  private void SetColorBox(Image boxImage, string color, FlexibleCardObjectSettings settings)
  {
    if (boxImage != null)
    {
      if (!string.IsNullOrEmpty(color) && settings != null)
      {
        SetFlexible(boxImage, settings);
        boxImage.color = ColorManager.ParseHex(color);
      }

      boxImage.gameObject.SetActive(!string.IsNullOrEmpty(color));
    }
  }

  public void SetUp(CardData data, int dataIndex, System.Action<int, bool> onTileClick, System.Action<System.Action<bool>> ignoreInputCheck)
  {
     if (FlexibleCondensedA != null && FlexibleCondensedAAdjuster == null)
     {
      FlexibleCondensedAAdjuster = FlexibleCondensedA.GetComponent<FontAdjuster>();
     }

     if (FlexibleCondensedB != null && FlexibleCondensedBAdjuster == null)
     {
      FlexibleCondensedBAdjuster = FlexibleCondensedB.GetComponent<FontAdjuster>();
     }

    // Unhooks the previous data first, so a reused tile stops redrawing for data it no longer
    // shows. Passing the same data again still leaves exactly one subscription.
    if (CurrentCard != null)
    {
      CurrentCard.ContentUpdated -= UpdateContent;
    }

    CurrentCard = data;
    // Content is drawn immediately, before the subscription is added.
    UpdateContent();

    CurrentCard.ContentUpdated += UpdateContent;
    TileTransform.sizeDelta = new Vector2(TileTransform.sizeDelta.x, (float)data.Height);
    DataIndex = dataIndex;
    onTileClickAction = onTileClick;
    ignoreInputAction = ignoreInputCheck;

    // The favourite flag is recomputed from UserManager's list on every SetUp, overwriting
    // whatever data.IsFavorite held.
    data.IsFavorite = Singleton<UserManager>.Instance.FavoriteQuizzes.Contains(data.AssociatedId());

    // Set up favorite button
    if (data.CanFavorite)
    {
      FavoriteButtonController.gameObject.SetActive(true);
      FavoriteButtonController.SetState(data.IsFavorite);
    }
    else
    {
      FavoriteButtonController.gameObject.SetActive(false);
    }

    // Release overlay when it is no longer needed
    if (_currentOverlay != null && _currentOverlay.User == this)
    {
      _currentOverlay.User = null;
      CardPool.Instance.DeactivateOverlay(_currentOverlay);
    }

    if (!string.IsNullOrEmpty(data.OverlayName))
    {
      // ActivateOverlayByName may return null. In that case no user is recorded and the data is
      // not notified, but _currentOverlay still becomes null.
      _currentOverlay = CardPool.Instance.ActivateOverlayByName(data.OverlayName, Transform);
      if (_currentOverlay != null)
      {
        _currentOverlay.User = this;
        data.OnSetUniqueOverlay(_currentOverlay);
      }
    }
  }

  private void UpdateContent()
  {
    if(this.VerifiedObject != null) {
      this.VerifiedObject.SetActive(this.CurrentCard.VerifiedContent);
    }
    
    //generic
    SetString(CurrentCard.HeaderAlternative, HeaderAlternative, CurrentCard.HeaderAlternativeColor);
    SetString(CurrentCard.TypeText, TypeText, CurrentCard.TypeTextColor);
    SetIcon(CurrentCard.IconAlternative, IconAlternative, CurrentCard.IconAlternativeColor);
    SetIcon(CurrentCard.TypeIcon, TypeIcon, CurrentCard.TypeIconColor);
    SetImage(CurrentCard.ImageAlternative, ImageAlternative, ImageParentAlternative, CurrentCard.ImageTypeAlternative);

    SetString(CurrentCard.Header, Header, CurrentCard.HeaderColor);
    SetString(CurrentCard.HeaderCenter, HeaderCenter, CurrentCard.HeaderCenterColor);
    SetString(CurrentCard.HeaderCenterMisaligned, HeaderCenterMisaligned, CurrentCard.HeaderCenterMisalignedColor);
    SetString(CurrentCard.TopRightCornerText, TopRightCornerText, CurrentCard.TopRightCornerTextColor);
    SetString(CurrentCard.Content, Content, CurrentCard.ContentColor);

    SetIcon(CurrentCard.Icon, Icon, CurrentCard.IconColor);
    SetImage(CurrentCard.Image, Image, ImageParent, CurrentCard.ImageType);

    // Both background variants get the same colour, parsed from CurrentCard.Color.
    if (BackGroundImage != null)
    {
      BackGroundImage.color = ColorManager.ParseHex(CurrentCard.Color);
    }
    
    if (BackGroundImageSVG != null)
    {
       BackGroundImageSVG.color = ColorManager.ParseHex(CurrentCard.Color);
    }

    //flex
    SetFlexible(FlexibleCondensedA, CurrentCard.FlexibleCondensedASettings); 
    SetString(CurrentCard.FlexibleCondensedA, FlexibleCondensedA, CurrentCard.FlexibleCondensedASettings);
    SetFlexibleTextSettings(FlexibleCondensedA, CurrentCard.FlexibleCondensedASettings, FlexibleCondensedAAdjuster);

    SetFlexible(FlexibleCondensedB, CurrentCard.FlexibleCondensedBSettings); 
    SetString(CurrentCard.FlexibleCondensedB, FlexibleCondensedB, CurrentCard.FlexibleCondensedBSettings);
    SetFlexibleTextSettings(FlexibleCondensedB, CurrentCard.FlexibleCondensedBSettings, FlexibleCondensedBAdjuster);

    SetFlexible(FlexibleNormalA, CurrentCard.FlexibleNormalASettings); 
    SetString(CurrentCard.FlexibleNormalA, FlexibleNormalA, CurrentCard.FlexibleNormalASettings);
    SetFlexibleTextSettings(FlexibleNormalA, CurrentCard.FlexibleNormalASettings);

    SetFlexible(FlexibleNormalB, CurrentCard.FlexibleNormalBSettings); 
    SetString(CurrentCard.FlexibleNormalB, FlexibleNormalB, CurrentCard.FlexibleNormalBSettings);
    SetFlexibleTextSettings(FlexibleNormalB, CurrentCard.FlexibleNormalBSettings);

    SetFlexible(FlexibleNormalC, CurrentCard.FlexibleNormalCSettings); 
    SetString(CurrentCard.FlexibleNormalC, FlexibleNormalC, CurrentCard.FlexibleNormalCSettings);
    SetFlexibleTextSettings(FlexibleNormalC, CurrentCard.FlexibleNormalCSettings);

    // Icons and images take only layout from their settings. SetImage ignores settings, so an
    // image shows whenever its URL is non-empty.
    SetFlexible(FlexibleIconA, CurrentCard.FlexibleIconASettings);
    SetIcon(CurrentCard.FlexibleIconA, FlexibleIconA, CurrentCard.FlexibleIconASettings);

    SetFlexible(FlexibleIconB, CurrentCard.FlexibleIconBSettings);
    SetIcon(CurrentCard.FlexibleIconB, FlexibleIconB, CurrentCard.FlexibleIconBSettings);

    SetFlexible(FlexibleImageA, CurrentCard.FlexibleImageASettings);
    SetImage(CurrentCard.FlexibleImageA, FlexibleImageA, ImageParentFlexibleImageA, CurrentCard.ImageTypeFlexibleImageA);

    SetFlexible(FlexibleImageB, CurrentCard.FlexibleImageBSettings);
    SetImage(CurrentCard.FlexibleImageB, FlexibleImageB, ImageParentFlexibleImageB, CurrentCard.ImageTypeFlexibleImageB);
    
    SetColorBox(ColorBoxA, CurrentCard.ColorBoxA, CurrentCard.ColorBoxASettings);
  }

  /// <summary>
  /// With settings, this delegates using settings.Color. Without settings, the text is left as it
  /// was and only visibility follows str.
  /// </summary>
  private void SetString(string str, Text textObject, FlexibleCardObjectSettings settings)
  {
    if (settings != null)
    {
      SetString(str, textObject, settings.Color);
    }
    else if (textObject != null)
    {
      textObject.gameObject.SetActive(!string.IsNullOrEmpty(str));
    }
  }

  private void SetString(string str, Text textObject, string color)
  {
    if (textObject == null)
    {
      return;
    }

    // Null or empty input keeps the old text and colour but hides the object.
    if (!string.IsNullOrEmpty(str))
    {
      textObject.text = ProcessString(str);
      textObject.color = ColorManager.ParseHex(color);
    }

    if (textObject != null)
    {
      textObject.gameObject.SetActive(!string.IsNullOrEmpty(str));
    }
  }

  /// <summary>
  /// Same pattern as SetString: without settings, the icon is only shown or hidden.
  /// </summary>
  private void SetIcon(string icon, SVGImage iconObject, FlexibleCardObjectSettings settings)
  {
    if (settings != null)
    {
      SetIcon(icon, iconObject, settings.Color);
    }
    else if (iconObject != null)
    {
      iconObject.gameObject.SetActive(!string.IsNullOrEmpty(icon));
    }
  }

  private void SetIcon(string icon, SVGImage iconObject, string iconColor)
  {
    if (iconObject == null)
    {
      return;
    }

    if (!string.IsNullOrEmpty(icon))
    {
      // The vector graphic is looked up by name from GraphicsResourceManager.
      iconObject.vectorGraphics = GraphicsResourceManager.Instance.GetIcon(icon);
      iconObject.color = ColorManager.ParseHex(iconColor);
    }

    if (iconObject != null)
    {
      iconObject.gameObject.SetActive(!string.IsNullOrEmpty(icon));
    }
  }

  /// <summary>
  /// Both the image and its parent are required. If either is missing nothing changes, not even
  /// visibility.
  /// </summary>
  private void SetImage(string url, RawImage imageObject, GameObject imageParent, ImageManager.ImgType imageType)
  {
    if (imageObject == null || imageParent == null)
    {
      return;
    }

    if (!string.IsNullOrEmpty(url))
    {
      // Fallback
      if (imageType == ImageManager.ImgType.brand)
      {
        imageObject.texture = ImageManager.Instance.fillrect_invis;
        ImageManager.Instance.GetImageStaqndard(url, imageObject, (bool success) =>
        {
          if (success)
          {
            imageObject.color = Color.white;
          }
          else
          {
            imageObject.color = Color.white;
          }
        });
      }
      else if (imageType == ImageManager.ImgType.profile)
      {
        // Profile images start from the placeholder texture and load with the profile image
        // setting, with no completion callback.
        imageObject.texture = ImageManager.Instance.placeholderTexture;
        ImageManager.Instance.GetImageStaqndard(url, Think.Data.Models.ImageSetting.IsProfileImage, imageObject, null);
      }
      else
      {
        // Other image types turn white only on success. A failed load keeps the invisible fill
        // texture and the existing colour.
        imageObject.texture = ImageManager.Instance.fillrect_invis;
        ImageManager.Instance.GetImageStaqndard(url, imageObject, (bool success) =>
        {
          if (success)
          {
            imageObject.color = Color.white;
          }
        });
      }
    }

    // The parent, not the RawImage itself, controls visibility.
    if (imageParent != null)
    {
      imageParent.SetActive(!string.IsNullOrEmpty(url));
    }
  }

  /// <summary>
  /// Markers are stripped wherever they appear, then the language lookup runs before uppercasing.
  /// For example, "&lt;upper&gt;&lt;language-string&gt;menu_title" looks up "menu_title" and
  /// returns the translated text in upper case. Plain text passes through unchanged.
  /// </summary>
  public static string ProcessString(string input)
  {
    bool  Uppercase = false;
    bool languageString = false;

    if (input.Contains("<upper>"))
    {
      Uppercase = true;
      input = input.Replace("<upper>", string.Empty);
    }

    if (input.Contains("<language-string>"))
    {
      languageString = true;
      input = input.Replace("<language-string>", string.Empty);
    }

    if (languageString)
    {
      input = LanguageManager.Instance.GetString(input);
    }

    if (Uppercase)
    {
      input = input.ToUpper();
    }

    return input;
  }

  /// <summary>
  /// result changes only if the callback invokes its continuation before returning. Otherwise this
  /// returns false.
  /// </summary>
  private bool GetIgnoreInput()
  {
    bool result = false;

    if (ignoreInputAction != null)
    {
      ignoreInputAction((res) =>
      {
        result = res;
      });
    }

    return result;
  }

  /// <summary>
  /// The owner is notified first, then the data's own tap handling runs.
  /// </summary>
  public void OnTap()
  {
    if (onTileClickAction != null)
    {
			onTileClickAction(this.DataIndex, false);
    }

    this.CurrentCard.OnTap();
  }

  /// <summary>
  /// The button state flips before the callback, based on the current IsFavorite. The IsFavorite
  /// flag itself is not changed here.
  /// </summary>
  public void OnFavoriteButtonTap()
  {
		// Update right away for better ux
		if (CurrentCard.CanFavorite)
		{
			if (!CurrentCard.IsFavorite)
			{
				this.FavoriteButtonController.Favorite();
			}
			else
			{
				this.FavoriteButtonController.UnFavorite();
			}
		}

    if (onTileClickAction != null)
    {
			onTileClickAction(this.DataIndex, true);
    }
    else
    {
      // With no callback registered, the visual toggle still happens but is only reported to
      // ErrorManager.
      ErrorManager.Instance.SubmitSimpleError("Card:FavoriteButtonClick() OnTileClick is null", false);
    }
  }

  public void ClearCardData()
  {
  }

	public void ReLoadCardData()
	{
	}

  /// <summary>
  /// Does nothing when no data has been set.
  /// </summary>
  public void OnBeginDrag()
  {
    if (CurrentCard != null)
    {
      CurrentCard.OnBeginDrag();
    }
  }

  /// <summary>
  /// This and the expand and contract handlers below forward straight to CurrentCard and need SetUp
  /// to have run.
  /// </summary>
  public void OnEndSwipeOut()
  {
    this.CurrentCard.OnEndSwipeOut();
  }

  public void OnBeginExpand()
  {
    this.CurrentCard.OnBeginExpand();
  }

  public void OnEndExpand()
  {
    this.CurrentCard.OnEndExpand();
  }
  public void OnBeginContract()
  {
    this.CurrentCard.OnBeginContract();
  }

  public void OnEndContract()
  {
    this.CurrentCard.OnEndContract();
  }
}
