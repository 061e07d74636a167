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

    private Vector2 offset = Vector2.Zero;
    /// <summary>
    /// Where shots leave relative to the owner; SmallFighter passes zero and aims from its own
    /// position.
    /// </summary>
    public Vector2 Offset
    {
        get { return offset; }
    }

    /// <summary>
    /// The two ints are kept for the callers' signature: SmallFighter, the only caller, passes 0
    /// for both and nothing reads them, so the gun holds no state for them.
    /// </summary>
    public Gun(float newRefireTime, Vector2 newOffset, int newGunType, int newGunLevel)
    {
        refireTime = newRefireTime;
        offset = newOffset;
        canFire = true;
        refireTimer = 0.0f;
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
