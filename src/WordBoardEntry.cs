/*
 * A board cell holding a character, '*' by default, and the words that cell is part of.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordBoardEntry
{
    public char Char = '*';
    public List<string> PartOfWords = new List<string>();
}
