using Microsoft.Xna.Framework;

/// <summary>
/// Refire timer. Clearing CanFire starts the wait; once RefireTime has passed in Update the gun
/// can fire again.
/// </summary>
public class Gun
{
    private float refireTime = 0.0f;
    /// <summary>
    /// Seconds between shots. A change applies from the next Update, so a wait under way is
    /// measured against the new time.
    /// </summary>
    public float RefireTime
    {
        get { return refireTime; }
        set { refireTime = value; }
    }

    private float refireTimer = 0.0f;

    private bool canFire = true;
    /// <summary>
    /// Setting it false restarts the refire wait; setting it true makes the gun ready at once.
    /// </summary>
    public bool CanFire
    {
        get { return canFire; }
        set
        {
            canFire = value;
            refireTimer = 0.0f;
        }
    }

    /// <summary>
    /// The offset and the two ints are kept for the caller's signature: SmallFighter, the only
    /// caller, passes zeros, aims from its own position and reads none of them back.
    /// </summary>
    public Gun(float newRefireTime, Vector2 newOffset, int newGunType, int newGunLevel)
    {
        refireTime = newRefireTime;
    }

    /// <summary>
    /// Call once per frame. The wait only counts down while refireTimerOn is true, so a gun that
    /// is held back keeps its remaining wait.
    /// </summary>
    public void Update(float step, bool refireTimerOn)
    {
        if (!canFire && refireTimerOn)
        {
            refireTimer += step;
            if (refireTimer >= refireTime)
            {
                canFire = true;
                refireTimer = 0.0f;
            }
        }
    }
}
