/*
 * Fades a tk2d sprite, or a tk2d text mesh if there is no sprite, between full opacity and a
 * chosen alpha floor by 0.1 per frame. FadeIn and FadeOut only set flags, and each clears the
 * other. Update then steps the alpha and clears the flag once the target is reached.
 */
using UnityEngine;

public class FadingMenuItem : MonoBehaviour {
	private bool fadein;
	private bool fadeout;

	private tk2dSprite sprite;
	private tk2dTextMesh textMesh;

	private float fadeOutLevel = 0.2f;

	// Use this for initialization
	void Start () {
		// The sprite takes precedence. With neither component present, Update changes nothing.
		if(GetComponent<tk2dSprite>() != null)
			sprite = GetComponent<tk2dSprite>();
		else if(GetComponent<tk2dTextMesh>() != null)
			textMesh = GetComponent<tk2dTextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		if(sprite != null) {
			// The step is per frame and does not use Time.deltaTime, so the speed depends on frame
			// rate. Starting at alpha 0.95, one frame gives 1.05, and the next frame sets it to
			// 1.0.
			if(fadein)
				if(sprite.color.a < 1.0f)
					sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,sprite.color.a + 0.1f);
				else {
					sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, 1.0f);
					fadein = false;
				}
			else if(fadeout)
				if(sprite.color.a > fadeOutLevel)
					sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,sprite.color.a - 0.1f);
				else {
					// With a floor of 0.2 and alpha 0.25, one frame gives 0.15, and the next frame
					// lifts it back to 0.2.
					sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b, fadeOutLevel);
					fadeout = false;
				}
		}
		else if(textMesh != null) {
			if(fadein)
				if(textMesh.color.a < 1.0f)
					textMesh.color = new Color(textMesh.color.r,textMesh.color.g,textMesh.color.b,textMesh.color.a + 0.1f);
				else {
					textMesh.color = new Color(textMesh.color.r,textMesh.color.g,textMesh.color.b, 1.0f);
					fadein = false;
				}
			else if(fadeout)
				if(textMesh.color.a > fadeOutLevel)
					textMesh.color = new Color(textMesh.color.r,textMesh.color.g,textMesh.color.b,textMesh.color.a - 0.1f);
				else {
					textMesh.color = new Color(textMesh.color.r,textMesh.color.g,textMesh.color.b, fadeOutLevel);
					fadeout = false;
				}
		}
	}

	/// <summary>
	/// The level stays in effect as the floor for later fades. Before the first call, the floor is
	/// 0.2.
	/// </summary>
	public void FadeOut(float level) {
		fadeOutLevel = level;
		fadeout = true;
		fadein = false;
	}

	public void FadeIn() {
		fadein = true;
		fadeout = false;
	}
}
