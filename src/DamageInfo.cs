/// <summary>
/// Carries one damage event (amount, score multiplier, dealing object and player pad index) through
/// a single shared static instance that Setup overwrites before each use, so any reader sees only
/// the most recent event.
/// </summary>
public class DamageInfo
{
    float damageAmount = 0;
    float scoreMult = 1;
    GameObj damager;
    /// <summary>
    /// Stays -1 until Setup or the setter assigns a pad index.
    /// </summary>
    int playerPadIndex = -1;
    
    public DamageInfo ()
    {
    }

    public float DamageAmount
    {
        get { return damageAmount; }
        set { damageAmount = value; }
    }

    public float ScoreMult
    {
        get { return scoreMult; }
        set { scoreMult = value; }
    }

    public GameObj Damager
    {
        get { return damager; }
        set { damager = value; }
    }

    public int PlayerPadIndex
    {
        get { return playerPadIndex; }
        set { playerPadIndex = value; }
    }

    /// <summary>
    /// Overwrites the shared instance and resets ScoreMult to 1, so a multiplier from an earlier
    /// call never carries over.
    /// </summary>
    public static void Setup(float amount, GameObj newDamager, int newPlayerPadIndex)
    {
        damageInfo.damageAmount = amount;
        damageInfo.damager = newDamager;
        damageInfo.playerPadIndex = newPlayerPadIndex;
        damageInfo.scoreMult = 1;
    }
    
    public static void Setup(float amount, GameObj newDamager, float newScoreMult, int newPlayerPadIndex)
    {
        damageInfo.damageAmount = amount;
        damageInfo.damager = newDamager;
        damageInfo.playerPadIndex = newPlayerPadIndex;
        damageInfo.scoreMult = newScoreMult;
    }
    
    
    public static DamageInfo damageInfo = new DamageInfo();
}
