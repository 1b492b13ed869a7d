/*
 * Holds a text key with per-location counts and formats them into one summary line.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

public class ExistingLanguageKey
{
    public string TheString;
    public Dictionary<string, int> UsedLocations;

    public ExistingLanguageKey()
    {

    }

    public string CompileString()
    {
        // For example, "Hi" with {A:2, B:1} gives "Hi: A(2) , B(1)"; UsedLocations must be set
        // first.
        return TheString + ": " + string.Join(" , ", UsedLocations.Select(x => x.Key + "(" + x.Value + ")").ToArray());
    }
}
