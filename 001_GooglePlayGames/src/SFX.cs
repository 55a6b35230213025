/// <summary>
/// Twelve sound effects, indexed 0 to 11 in declaration order.
/// </summary>
public enum SFX
{
	CrowdCheerAmbient,	
	CrowdCheerPositive,
	CrowdCheerNegative,	
	WhistleOnce,
	KickStrong,	
	KickWeak,
	CameraZoomIn,
	ImpactBallGround,
	BallThrow,
	StarBlink,
	PathNodeBlink,
	StoryEventUnlocked
}
