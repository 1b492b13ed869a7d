using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds a name-search board: places each name left to right or top to bottom (the directions the
/// board reads a selection in), lets names cross where they share a letter, fills the other cells
/// with random letters, and tells for each cell which names it is part of.
/// </summary>
public class WordBoardGenerator
{
    private const int TRIES_PER_WORD = 100;

    private static System.Random _random = new System.Random();

    /// <summary>
    /// The board is indexed [column, row]. A name that does not fit is left out.
    /// </summary>
    public static WordBoardEntry[,] GetBoard(List<string> words, int width, int height)
    {
        var board = new WordBoardEntry[width, height];
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                board[x, y] = new WordBoardEntry();

        // Longest first, as the long names are the hardest to fit.
        foreach (string word in words.OrderByDescending(w => w.Length))
        {
            string letters = word.ToUpper();
            for (int i = 0; i < TRIES_PER_WORD; i++)
            {
                bool horizontal = _random.Next(2) == 0;
                int dx = horizontal ? 1 : 0;
                int dy = horizontal ? 0 : 1;
                int maxX = width - 1 - (letters.Length - 1) * dx;
                int maxY = height - 1 - (letters.Length - 1) * dy;
                if (maxX < 0 || maxY < 0)
                    continue;

                int startX = _random.Next(maxX + 1);
                int startY = _random.Next(maxY + 1);
                if (Fits(board, letters, startX, startY, dx, dy))
                {
                    for (int c = 0; c < letters.Length; c++)
                    {
                        WordBoardEntry entry = board[startX + c * dx, startY + c * dy];
                        entry.Char = letters[c];
                        entry.PartOfWords.Add(word);
                    }
                    break;
                }
            }
        }

        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                if (board[x, y].PartOfWords.Count == 0)
                    board[x, y].Char = (char)('A' + _random.Next(26));

        return board;
    }

    static bool Fits(WordBoardEntry[,] board, string letters, int startX, int startY, int dx, int dy)
    {
        for (int c = 0; c < letters.Length; c++)
        {
            WordBoardEntry entry = board[startX + c * dx, startY + c * dy];
            if (entry.PartOfWords.Count > 0 && entry.Char != letters[c])
                return false;
        }
        return true;
    }
}
