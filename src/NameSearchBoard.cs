/*
 * Runs one word-search board. Init lays out a grid of letter tiles, fills it from
 * WordBoardGenerator and records which tile indices spell each word. Drag events then press a
 * straight run of tiles, and on release the pressed letters are compared with the unfound words.
 * Tiles sit in LettersOld column by column, so every lookup goes through GetLetterIndex. A match
 * marks its tiles used and reports the running found count through WhenWordFound, and
 * WhenAllWordsFound is raised from DragEnd once no word is left. Init must run before
 * SetActive(true), because Init switches dragging off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Think.Common;
using System.Linq;
using System;
using UnityEngine.UI;

public class NameSearchBoard : MonoBehaviour
{
  public const int MAX_WORD_LENGTH = 7;

  /// <summary>
  /// Invoked by CheckDone once no word is left unfound; Init replaces it on every call.
  /// </summary>
  public System.Action WhenAllWordsFound;
  /// <summary>
  /// Receives the running count of words found on this board, 1 for the first find. It is not the
  /// position of the word in the list given to Init.
  /// </summary>
  public System.Action<int> WhenWordFound;

  private string[,] __letters;
  private int _wordsFound = 0;
  /// <summary>
  /// Height is the number of rows and so the length of each column in LettersOld; GetLetterIndex
  /// multiplies by it. Init overwrites both values.
  /// </summary>
  public int Height = 6;
  public int Width = 7;
  public RectTransform LetterParent;
  /// <summary>
  /// Pool of tile objects; Init activates only the first Width * Height of them.
  /// </summary>
  public List<NameSearchLetter> AllLetterObjects;

  /// <summary>
  /// The active tiles of this board in column-major order: the tile in column c, row r sits at
  /// index c * Height + r.
  /// </summary>
  public List<NameSearchLetter> LettersOld;

  /// <summary>
  /// One target word, uppercased by Init, with the LettersOld indices of the tiles that spell it.
  /// IsFound turns true once a drag selection matches it.
  /// </summary>
  private class Word
  {
    public bool IsFound;
    public string _wordString = string.Empty;
    public List<int> connectedLetters = new List<int>();

    public Word(string _word)
    {
      _wordString = _word;
    }
  }

  private List<Word> __words = new List<Word>();
  public CanvasGroup boardGroup;

  /// <summary>
  /// Gates DragBegin. Init clears it and SetActive sets it.
  /// </summary>
  private bool canDrag = true;
  private Camera mainCamera;

  private Vector2 _mousePos;
  private bool _isDragging;
  /// <summary>
  /// _startLetter is the anchor tile the current drag began on; _dragLetter is the last tile found
  /// under the pointer.
  /// </summary>
  private NameSearchLetter _startLetter;
  private NameSearchLetter _dragLetter;
  /// <summary>
  /// Portrait layout size the board is designed for; the two scale methods compare the real screen
  /// against it after matching widths.
  /// </summary>
  Vector2 ReferenceResolution = new Vector2(1080, 1920);

  /// <summary>
  /// Scales the reference layout to the screen width, then divides the screen height by the scaled
  /// reference height, each less a 150-unit band. A 1080x1920 screen gives 1. A 1440x1920 screen
  /// gives diff_res 1.333, source_diff_res 0.75, updated_height 2560 and (1920 - 112.5) / (2560 -
  /// 112.5) ≈ 0.74, so a relatively wider screen shrinks the board.
  /// </summary>
  float ComputeHeightScale()
  {
    float adjust = 150f;
    Vector2 screen = new Vector2(Screen.width, Screen.height);
    float diff_res = screen.x / ReferenceResolution.x;
    float source_diff_res = ReferenceResolution.x / screen.x;
    float updated_height = diff_res * ReferenceResolution.y;
    float actual_diff = (screen.y - adjust * source_diff_res) /
        (updated_height - adjust * source_diff_res);
    return actual_diff;
  }

  /// <summary>
  /// Exactly the reciprocal of ComputeHeightScale, about 1.35 for the 1440x1920 example, so the
  /// vertical offset grows as the board shrinks.
  /// </summary>
  float ComputeReversedHeightScale()
  {
    float adjust = 150f;
    Vector2 screen = new Vector2(Screen.width, Screen.height);
    float diff_res = screen.x / ReferenceResolution.x;
    float source_diff_res = ReferenceResolution.x / screen.x;
    float updated_height = diff_res * ReferenceResolution.y;
    float actual_diff = (updated_height - adjust * source_diff_res) /
        (screen.y - adjust * source_diff_res);
    return actual_diff;
  }

  /// <summary>
  /// Returns how many words are still unfound after setup. The board is filled by
  /// WordBoardGenerator at the given width and height.
  /// </summary>
  public int Init(string[] correctCombos, System.Action<int> _whenWordFound, System.Action _whenDone, int width = 6, int height = 7, int heightAdjust = -75)
  {
    float scale = 1f;
    scale = ComputeHeightScale();
    // Taller screens give a scale above 1; it is capped so the board never grows past its designed
    // size.
    if (scale > 1f)
      scale = 1f;
    transform.localScale = new Vector3(scale, scale, 1f);
    // The default -75 becomes -101 at 1440x1920, after truncation toward zero.
    heightAdjust = (int)(heightAdjust * ComputeReversedHeightScale());
    // Centres the grid of 90-unit cells on its parent using integer division: 7 columns give -315
    // and 11 rows give 495 before the height offset.
    LetterParent.anchoredPosition = new Vector2(width * -90 / 2, height * 90 / 2 + heightAdjust);
    Height = height;
    Width = width;

    LettersOld.Clear();
    // LettersOld is rebuilt from the first Width * Height pooled tiles, and the remaining tiles
    // are deactivated.
    for (int i = 0; i < AllLetterObjects.Count; i++)
    {
      AllLetterObjects[i].gameObject.SetActive(i < Width * Height);
      if (i < Width * Height)
        LettersOld.Add(AllLetterObjects[i]);
    }

    for (int x = 0; x < width; x++)
    {
      for (int y = 0; y < height; y++)
      {
        // GetLetterIndex(y, x) returns x * Height + y. With Height 11, the tile for column 2, row
        // 3 is index 25 and is placed at (180, -270).
        int index = GetLetterIndex(y, x);
        (LettersOld[index].transform as RectTransform).anchoredPosition = new Vector2(x * 90, y * -90);
      }
    }

    _wordsFound = 0;
    WhenWordFound = _whenWordFound;
    WhenAllWordsFound = _whenDone;

    // Every tile starts hidden at once; SetVisible(true) later reveals them with the animation.
    foreach (NameSearchLetter l in LettersOld)
      l.SetVisible(false, true);

    // Dragging stays off until SetActive(true).
    canDrag = false;
    _isDragging = false;
    mainCamera = Camera.main;

    __words = new List<Word>();
    for (int i = 0; i < correctCombos.Length; i++)
      __words.Add(new Word(correctCombos[i].ToUpper()));

    WordBoardEntry[,] entries = WordBoardGenerator.GetBoard(correctCombos.ToList(), width, height);

    // entries is read as [column, row]. Each tile gets its character and a BoardPosition of (row,
    // column), and every word the entry belongs to gains the tile's index.
    for (int x = 0; x < entries.GetLength(0); x++)
    {
      for (int y = 0; y < entries.GetLength(1); y++)
      {
        // BoardPosition holds (row, column), the order in which GetLettersOld and Drag read it
        // back.
        GetLettersOld(y, x).Init(entries[x, y].Char.ToString(), new Vector2(y, x));

        foreach (string word in entries[x, y].PartOfWords)
        {
          // Generator words are matched ignoring case, because the stored words were uppercased
          // above.
          Word w = __words.Find(f => f._wordString.ToLower() == word.ToLower());
          w.connectedLetters.Add(GetLetterIndex(y, x));
        }
      }
    }

    // Every Word was just created with IsFound false, so this equals the number of entries in
    // correctCombos.
    return __words.FindAll(x => x.IsFound == false).Count;
  }

  /// <summary>
  /// Highlights one random tile of one random unfound word; ordering by fresh Guids shuffles both
  /// picks. Does nothing once every word is found.
  /// </summary>
  public void ShowClue()
  {
    Word first = __words.Where(x => !x.IsFound).OrderBy(x => Guid.NewGuid()).FirstOrDefault();
    if (first != null)
    {
      LettersOld[first.connectedLetters.OrderBy(x => Guid.NewGuid()).First()].SetAsClue();
    }
  }

  /// <summary>
  /// The first argument is the row and the second the column, the same (row, column) order as
  /// BoardPosition.
  /// </summary>
  private NameSearchLetter GetLettersOld(int x, int y)
  {
    return LettersOld[GetLetterIndex(x, y)];
  }

  /// <summary>
  /// Column-major index: y selects the column and x the offset within it.
  /// </summary>
  private int GetLetterIndex(int x, int y)
  {
    return (y * Height) + x;
  }

  private bool InsertWords(bool forceVerticalOnly = false, bool forceHorizontalOnly = false)
  {
    int FoundWords = 0;

    foreach (Word w in __words.OrderBy(x => x._wordString.Length))
    {
      bool wordPlaced = false;

      int maxTries = 10;
      do
      {
        w.connectedLetters = new List<int>();

        maxTries--;
        //FindPlace
        int wordLength = w._wordString.Length;
        bool tryToPlaceHorizontal = wordLength > Height ? false : UnityEngine.Random.value < 0.5f;

        if (forceHorizontalOnly)
          tryToPlaceHorizontal = true;
        if (forceVerticalOnly)
          tryToPlaceHorizontal = false;

        if (tryToPlaceHorizontal) //Horizontal
        {
          int tX = (int)(UnityEngine.Random.value * (__letters.GetLength(0) - wordLength));
          int tY = (int)(UnityEngine.Random.value * (__letters.GetLength(1) - 1));
          bool possibleToPlace = true;

          for (int i = 0; i < wordLength; i++)
          {
            try
            {
              possibleToPlace = __letters[tX + i, tY].IsNullOrWhiteSpace() == false ? false : possibleToPlace;
            }
            catch (Exception e)
            {
              DebugManager.LogWarning(e);
            }
          }

          if (possibleToPlace)
          {
            try
            {
              for (int i = 0; i < wordLength; i++)
              {
                __letters[tX + i, tY] = w._wordString[i].ToString();
                w.connectedLetters.Add(GetLetterIndex(tX + i, tY));
              }
              wordPlaced = true;
              FoundWords++;
            }
            catch (Exception e)
            {
              DebugManager.LogWarning(e);
            }
          }
        }
        else//vertical
        {
          int tX = (int)(UnityEngine.Random.value * (__letters.GetLength(1) - wordLength));
          int tY = (int)(UnityEngine.Random.value * (__letters.GetLength(0) - 1));
          bool possibleToPlace = true;

          for (int i = 0; i < wordLength; i++)
          {
            try
            {
              possibleToPlace = __letters[tY, tX + i].IsNullOrWhiteSpace() == false ? false : possibleToPlace;
            }
            catch (Exception e)
            {
              DebugManager.LogWarning(e);
            }
          }
          if (possibleToPlace)
          {
            try
            {
              for (int i = 0; i < wordLength; i++)
              {
                __letters[tY, tX + i] = w._wordString[i].ToString();
                w.connectedLetters.Add(GetLetterIndex(tY, tX + i));
              }
              wordPlaced = true;
              FoundWords++;
            }
            catch (Exception e)
            {
              DebugManager.LogWarning(e);
            }
          }
        }

      } while (wordPlaced == false && maxTries > 0);



      if (!wordPlaced)
      {
        DebugManager.Log("Couldnt find a proper placement for word \"" + w._wordString + "\"");
        w.IsFound = true;
      }
    }

    return FoundWords == __words.Count;
  }

  /// <summary>
  /// Shows the group at once, then animates the tiles in one by one in random order, 0.01 seconds
  /// apart.
  /// </summary>
  public void SetVisible(bool visible)
  {
    boardGroup.alpha = visible ? 1 : 0;
    StartCoroutine(SetTilesVisible(visible));
  }

  IEnumerator SetTilesVisible(bool enable)
  {
    foreach (NameSearchLetter letter in LettersOld.OrderBy(x => Guid.NewGuid()))
    {
      letter.SetVisible(enable);
      yield return new WaitForSeconds(0.01f);
    }

    yield return null;
  }

  /// <summary>
  /// A selection still pressed is scored first. The hard reset that follows also clears every
  /// tile's used state, so ShowUnPicked repaints found and missed words afterwards. CheckDone is
  /// not called here, so a word completed this way does not raise WhenAllWordsFound.
  /// </summary>
  public void SetActive(bool active)
  {
    canDrag = active;
    _startLetter = null;
    _isDragging = false;
    EvaluateSelection();
    ResetSelection(true);
  }

  /// <summary>
  /// Paints the tiles of unfound words red and of found words green. A tile shared by both ends up
  /// green, because the used pass runs second. Tiles in no word shrink away at once; the rest
  /// shrink after about two seconds.
  /// </summary>
  public void ShowUnPicked()
  {
    foreach (var item in __words.Where(x => !x.IsFound))
      for (int i = 0; i < item.connectedLetters.Count; i++)
        LettersOld[item.connectedLetters[i]].SetUnPicked();

    foreach (var item in __words.Where(x => x.IsFound == true))
      for (int i = 0; i < item.connectedLetters.Count; i++)
        LettersOld[item.connectedLetters[i]].SetUsed();

    foreach (var item in LettersOld.Where(x => x.IsUsed == false && x.IsUnpicked == false))
      item.SetVisible(false);

    foreach (var item in LettersOld.Where(x => x.IsUsed || x.IsUnpicked))
      item.SetVisible(false, 2f);
  }

  static System.Random _random = new System.Random();

  static int getrandomcharacter_tempint = 0;
  private static char GetRandomCharacter()
  {

    if (UnityEngine.Random.value < 0.2)
    {
      getrandomcharacter_tempint = _random.Next(192, 255);
      if (getrandomcharacter_tempint == 0xF7)
        getrandomcharacter_tempint = _random.Next(192, 246);
      return (char)getrandomcharacter_tempint;
    }
    else
    {
      getrandomcharacter_tempint = _random.Next(65, 0x5A);

      return (char)getrandomcharacter_tempint;
    }
  }

  /// <summary>
  /// Handles only the first tile under the pointer, then breaks. That first tile becomes the
  /// anchor. A later tile in the anchor's row or column clears the earlier path and presses the
  /// whole run between them. A tile off both lines presses nothing new, so the last valid run stays
  /// pressed.
  /// </summary>
  public void Drag(BaseEventData data)
  {
    if (_isDragging)
    {
      _mousePos = Input.mousePosition;
      foreach (NameSearchLetter letter in LettersOld)
      {
        if (letter.IsMouseOver(_mousePos, mainCamera))
        {
          _dragLetter = letter;

          if (_startLetter == null)
          {
            _startLetter = letter;
            letter.SetPressed();
          }
          else if (letter.IsInLine(_startLetter.BoardPosition))
          {
            // A line from the anchor replaces the path pressed before it.
            foreach (NameSearchLetter pressed in LettersOld.Where(x => x.IsPressed && x != _startLetter))
              pressed.Reset(false);
            letter.SetPressed();
          }

          // Same BoardPosition.x: presses every tile between the two along BoardPosition.y, in
          // either drag direction. The next branch does the same along BoardPosition.x. When both
          // coordinates match, the tile is the anchor, and only this branch runs, over a single
          // tile.
          if (_startLetter.BoardPosition.x == _dragLetter.BoardPosition.x)
          {
            //VERTICAL
            if (_startLetter.BoardPosition.y < _dragLetter.BoardPosition.y)
            {
              for (int i = (int)_startLetter.BoardPosition.y; i <= (int)_dragLetter.BoardPosition.y; i++)
                GetLettersOld((int)_startLetter.BoardPosition.x, i).SetPressed();
            }
            else
            {
              for (int i = (int)_dragLetter.BoardPosition.y; i <= (int)_startLetter.BoardPosition.y; i++)
                GetLettersOld((int)_startLetter.BoardPosition.x, i).SetPressed();
            }
          }
          else if (_startLetter.BoardPosition.y == _dragLetter.BoardPosition.y)
          {
            //HORIZONAL
            if (_startLetter.BoardPosition.x < _dragLetter.BoardPosition.x)
            {
              for (int i = (int)_startLetter.BoardPosition.x; i <= (int)_dragLetter.BoardPosition.x; i++)
                GetLettersOld(i, (int)_startLetter.BoardPosition.y).SetPressed();
            }
            else
            {
              for (int i = (int)_dragLetter.BoardPosition.x; i <= (int)_startLetter.BoardPosition.x; i++)
                GetLettersOld(i, (int)_startLetter.BoardPosition.y).SetPressed();
            }
          }

          break;
        }
      }
    }
  }

  /// <summary>
  /// Dragging starts only when the board is active; otherwise Drag ignores pointer movement until
  /// the next DragBegin.
  /// </summary>
  public void DragBegin(BaseEventData data)
  {
    if (canDrag)
    {
      _isDragging = true;
    }
    else
    {
      _isDragging = false;
    }
  }

  /// <summary>
  /// The soft reset keeps tiles of matched words green while clearing the current selection.
  /// </summary>
  public void DragEnd(BaseEventData data)
  {
    _startLetter = null;
    if (_isDragging)
    {
      _isDragging = false;
      EvaluateSelection();
      ResetSelection(false);
      CheckDone();
    }
  }

  /// <summary>
  /// Sorts pressed tiles by BoardPosition.y and then BoardPosition.x. OrderBy is stable, so the
  /// last key is the primary one. The run therefore always reads left to right or top to bottom,
  /// whichever way it was dragged. Only an unfound word equal to the selection, ignoring case,
  /// counts, so selecting a found word again scores nothing.
  /// </summary>
  void EvaluateSelection()
  {
    List<NameSearchLetter> pressed = LettersOld.Where(x => x.IsPressed).OrderBy(x => x.BoardPosition.x).OrderBy(x => x.BoardPosition.y).ToList();
    string wordSelection = string.Empty;

    for (int i = 0; i < pressed.Count; i++)
    {
      wordSelection += pressed[i].text.text;
    }

    if (__words.Exists(x => x.IsFound == false && x._wordString.ToUpper() == wordSelection.ToUpper()))
    {
      _wordsFound++;
      foreach (NameSearchLetter l in pressed)
        l.SetUsed();

      // Marks only the first matching word, so a word listed twice needs two separate selections.
      __words.FirstOrDefault(x => x.IsFound == false && x._wordString.ToUpper() == wordSelection.ToUpper()).IsFound = true;

      if (WhenWordFound != null)
        WhenWordFound(_wordsFound);
    }
  }

  void ResetSelection(bool isHardReset)
  {
    foreach (NameSearchLetter letter in LettersOld)
      letter.Reset(isHardReset);
  }

  /// <summary>
  /// Called from DragEnd only.
  /// </summary>
  void CheckDone()
  {
    if (__words.Exists(x => x.IsFound == false) == false)
    {
      if (WhenAllWordsFound != null)
        WhenAllWordsFound();
    }
  }
}
