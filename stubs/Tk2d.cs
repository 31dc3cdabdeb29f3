// Stand-in for 2D Toolkit (tk2d), the sprite and text library: a sprite's colour, scale and
// sprite name, and a text mesh's text and colour. Nothing is drawn.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dSpriteDefinition CurrentSprite { get; private set; } = new tk2dSpriteDefinition { name = "" };

	public void SetSprite(string spriteName) { CurrentSprite = new tk2dSpriteDefinition { name = spriteName }; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}
