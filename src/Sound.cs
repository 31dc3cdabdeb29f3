/// <summary>
/// The game's sound effects, played through SoundManager.PlaySound.
/// </summary>
public enum Sound
{
	Button,
	MenuSlideIn,
	MenuSlideOut,
	Coin,
	ChangePic,
	PuckHit,
	GroundLight,
	PuckEnlarge,
	PuckShrink
}
