using UnityEngine;

/// <summary>
/// The small arena on the menu, with each team's pucks in the colour saved as Team0Color and
/// Team1Color.
/// </summary>
public class MiniMap : MonoBehaviour
{
	public tk2dSprite[] team0Pucks;
	public tk2dSprite[] team1Pucks;
	public Color[] colors;

	public void Refresh()
	{
		foreach (tk2dSprite puck in team0Pucks)
		{
			puck.color = colors[PlayerPrefs.GetInt("Team0Color")];
		}
		foreach (tk2dSprite puck in team1Pucks)
		{
			puck.color = colors[PlayerPrefs.GetInt("Team1Color")];
		}
	}
}
