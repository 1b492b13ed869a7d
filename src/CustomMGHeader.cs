/*
 * Header subclass adding a method that writes a given message to Unity's debug log.
 */
using UnityEngine;

public class CustomMGHeader: MiniGameStandardHeader 
{
	public void LogTest(string message)
	{
		Debug.Log(message);
	}
}
