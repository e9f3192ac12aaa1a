using System;
using UnityEngine;

/// <summary>
/// Result of a finished game
/// </summary>
[Serializable]
public class EndGameInfo : EventArgs
{
	/// <summary>
	/// Event payload describing the outcome of a finished game.
	/// </summary>
	public bool winGame;
	public bool lastLevel;
}
