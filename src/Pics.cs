using UnityEngine;

/// <summary>
/// Holds the opponent's picture (pic2) for the match; null means the default picture.
/// </summary>
public class Pics : MonoBehaviour
{
	public Sprite pic2;
}
