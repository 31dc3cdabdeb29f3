/*
 * A toggled pop-up menu that fades the tk2d sprites and text meshes found under this object in or
 * out with DOTween. Its 2D colliders are switched on only after a fade-in ends. Start caches those
 * components and closes the menu instantly, and ButtonPressed then flips between states with
 * 0.3-second fades. The open flag, the cached arrays and the button and hover renderers are shared
 * by both paths.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MiniMenu : MonoBehaviour
{
	public bool open;
	private tk2dSprite[] sprites;
	private tk2dTextMesh[] textMeshes;
	private Collider2D[] colliders;
	public Renderer button;
	public Renderer hover;

	// Use this for initialization
	void Start ()
	{
		sprites = GetComponentsInChildren<tk2dSprite> ();
		textMeshes = GetComponentsInChildren<tk2dTextMesh> ();
		colliders = GetComponentsInChildren<Collider2D> ();
		// The arrays must be filled before this call, since CloseMenu loops over them; a zero
		// duration makes the menu start hidden.
		CloseMenu (0f);
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}

	public void ButtonPressed ()
	{
		if (open) {
			CloseMenu(0.3f);
		}
		else {
			OpenMenu(0.3f);
		}
	}

	private void OpenMenu (float openTime)
	{
		open = true;
		hover.enabled = true;
		button.enabled = false;
		for (int i = 0; i < sprites.Length; i++) {
			tk2dSprite sprite = sprites [i];
			Color tempColor = sprite.color;
			// Each fade-in starts from fully transparent, even if a fade-out was still running.
			tempColor.a = 0f;
			sprite.color = tempColor;
			DOTween.ToAlpha (() => sprite.color, x => sprite.color = x, 1f, openTime).SetEase(Ease.OutQuint);
		}

		for (int n = 0; n < textMeshes.Length; n++) {
			tk2dTextMesh textMesh = textMeshes [n];
			Color tempColor = textMesh.color;
			tempColor.a = 0f;
			textMesh.color = tempColor;
			DOTween.ToAlpha (() => textMesh.color, x => textMesh.color = x, 1f, openTime).SetEase(Ease.OutQuint);
		}

		// With openTime 0.3, items become clickable 0.3 seconds after the press.
		StartCoroutine (SetColliders (true, openTime));
	}

	private void CloseMenu (float closeTime)
	{
		open = false;
		hover.enabled = false;
		button.enabled = true;
		// A fade-in's pending switch-on is dropped, so a menu closed within it stays unclickable.
		StopAllCoroutines ();
		// Colliders go off at the start of the close rather than after the fade-out.
		StartCoroutine (SetColliders (false, 0f));
		for (int i = 0; i < sprites.Length; i++) {
			tk2dSprite sprite = sprites [i];
			Color tempColor = sprite.color;
			tempColor.a = 1f;
			sprite.color = tempColor;
			DOTween.ToAlpha (() => sprite.color, x => sprite.color = x, 0f, closeTime).SetEase(Ease.OutQuart);
		}

		for (int n = 0; n < textMeshes.Length; n++) {
			tk2dTextMesh textMesh = textMeshes [n];
			Color tempColor = textMesh.color;
			tempColor.a = 1f;
			textMesh.color = tempColor;
			DOTween.ToAlpha (() => textMesh.color, x => textMesh.color = x, 0f, closeTime).SetEase(Ease.OutQuint);
		}
	}

	private IEnumerator SetColliders (bool flag, float delay)
	{
		yield return new WaitForSeconds (delay);
		for (int i = 0; i < colliders.Length; i++) {
			colliders [i].enabled = flag;
		}
	}
}
