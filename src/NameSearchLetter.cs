/*
 * A single letter tile. It keeps its (row, column) board position and three state flags, each set
 * together with a background colour, and animates its own show and hide by scaling Content. Only
 * one scale coroutine runs at a time, because every SetVisible stops the previous one first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NameSearchLetter : MonoBehaviour
{
  public Transform Content;
  public Text text;
  public Image background;

  [HideInInspector]
  public Vector2 BoardPosition;
  public RectTransform container;

  public GameObject ClueOverlay;

  public bool IsPressed
  {
    get;
    private set;
  }

  public bool IsUsed
  {
    get;
    private set;
  }

  public bool IsUnpicked
  {
    get;
    private set;
  }

  public void Init(string character, Vector2 _boardPosition)
  {
    BoardPosition = _boardPosition;

    text.text = character.ToUpper();
    Reset(true);
  }

  public void SetPressed()
  {
    background.color = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.OverlayBackground);
    IsPressed = true;
  }

  /// <summary>
  /// Also hides any clue overlay; Reset(false) calls this again to keep a used tile green.
  /// </summary>
  public void SetUsed()
  {
    background.color = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Green);
    IsPressed = false;
    IsUsed = true;
    ClueOverlay.SetActive(false);
  }

  public void SetUnPicked()
  {
    background.color = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Red);
    IsPressed = false;
    IsUsed = false;
    IsUnpicked = true;
    ClueOverlay.SetActive(false);
  }

  /// <summary>
  /// A hard reset clears every state. A soft reset keeps a used tile green and clears only the
  /// pressed and unpicked states.
  /// </summary>
  public void Reset(bool isHardReset)
  {
    if (isHardReset)
    {
      background.color = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Foreground);
      IsPressed = false;
      IsUsed = false;
      IsUnpicked = false;
      ClueOverlay.SetActive(false);
    }
    else
    {
      if (IsUsed)
        SetUsed();
      else
        background.color = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Foreground);
      IsPressed = false;
      IsUnpicked = false;
      ClueOverlay.SetActive(false);
    }
  }

  IEnumerator cr_scale;

  /// <summary>
  /// Subtracts up to 0.1 s at random, so tiles given the same delay don't move in lockstep.
  /// </summary>
  public void SetVisible(bool visible, float delay)
  {
    delay -= UnityEngine.Random.value * 0.1f;
    if (cr_scale != null)
      StopCoroutine(cr_scale);
    cr_scale = Scale(visible, delay);
    StartCoroutine(cr_scale);
  }

  public void SetVisible(bool visible, bool instantly = false)
  {
    if (cr_scale != null)
      StopCoroutine(cr_scale);

    if (instantly)
    {
      background.gameObject.SetActive(visible);
      text.gameObject.SetActive(visible);
      if (visible)
        Content.localScale = Vector3.one;
    }
    else
    {
      cr_scale = Scale(visible);
      StartCoroutine(cr_scale);
    }
  }

  public void SetAsClue()
  {
    ClueOverlay.SetActive(true);
  }

  /// <summary>
  /// Scales Content over 0.2 s. Each frame's step is capped at 0.03 s, so the animation takes at
  /// least 7 frames however slow the frame rate. Showing enables the graphics before growing;
  /// hiding disables them after shrinking.
  /// </summary>
  IEnumerator Scale(bool scaleBigger, float delay = 0f)
  {
    if (delay != 0f)
      yield return new WaitForSeconds(delay);

    if (scaleBigger)
    {
      background.gameObject.SetActive(true);
      text.gameObject.SetActive(true);
    }

    float timer = 0.2f;

    while (timer > 0)
    {
      timer -= Mathf.Clamp(Time.deltaTime, 0f, 0.03f);

      if (scaleBigger)
        Content.localScale = Vector3.one * Mathf.Clamp(1f - timer / 0.2f, 0, 1);
      else
        Content.localScale = Vector3.one * Mathf.Clamp(timer / 0.2f, 0f, 1f);

      yield return null;
    }

    if (!scaleBigger)
    {
      background.gameObject.SetActive(false);
      text.gameObject.SetActive(false);
      yield return null;
    }
  }

  /// <summary>
  /// True when the other position shares this tile's row or column, including the tile itself.
  /// </summary>
  public bool IsInLine(Vector2 other)
  {
    return (other.x == BoardPosition.x || other.y == BoardPosition.y);
  }

  /// <summary>
  /// Tests against container rather than the whole tile, using the given camera.
  /// </summary>
  public bool IsMouseOver(Vector2 screenpoint, Camera cam)
  {
    return RectTransformUtility.RectangleContainsScreenPoint(container, screenpoint, cam);
  }
}
