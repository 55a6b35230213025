/// <summary>
/// Projectile properties: the ball's size, mass, air resistance and ground friction.
/// </summary>
public class ProjectileVO
{
    /// <summary>
    ///     Radius; a path never ends with the centre lower than the ground plus this.
    /// </summary>
    public readonly float Radius;
    /// <summary>
    ///     Mass; with the drag it sets the terminal velocity sqrt(m*g/k).
    /// </summary>
    public readonly float Mass;
    /// <summary>
    ///     Quadratic air resistance coefficient k; 0 means no air resistance.
    /// </summary>
    public readonly float Drag;
    /// <summary>
    ///     Friction coefficient while rolling on the ground.
    /// </summary>
    public readonly float Friction;

    /// <summary>
    /// Constructs the projectile. For detailed info, see <see cref="ProjectileVO"/>.
    /// </summary>
    public ProjectileVO(float radius, float mass, float drag, float friction)
    {
        Radius = radius;
        Mass = mass;
        Drag = drag;
        Friction = friction;
    }
}
