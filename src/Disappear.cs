using DG.Tweening;
using UnityEngine;

/// <summary>
/// A light that fades its sprite out and then hides itself; it shows at full alpha again when it
/// is turned back on.
/// </summary>
public class Disappear : MonoBehaviour
{
	public float fadeTime = 0.5f;

	private tk2dSprite sprite;
	private Tweener fading;

	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
	}

	void OnEnable()
	{
		if (fading != null)
		{
			fading.Kill();
		}
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
	}

	public void StartFading()
	{
		fading = DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0f, fadeTime).OnComplete(() => gameObject.SetActive(false));
	}
}
