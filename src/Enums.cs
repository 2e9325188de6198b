/*
 * Declares the GameTheme values, in order, that level indices map onto.
 */
using UnityEngine;

public enum GameTheme{jungle,mountains,sea,outerSpace,lastTheme}

public class Enums
{
}
