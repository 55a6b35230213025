/// <summary>
/// Four kinds of collider the ball can touch, valued 0 to 3.
/// </summary>
public enum BallColliderType
{
	Net,
	Pole,
	UnderNet,
	Ground
}
