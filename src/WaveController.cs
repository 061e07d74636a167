/*
 * Base for an enemy wave. It holds the emitters a subclass creates, flags for the warning and name
 * display, and an end-wait timer. Reset clears the flags, resets each emitter and reloads the
 * timer; Update does nothing here and is overridden by subclasses.
 */
using Microsoft.Xna.Framework;

//screen wave-specific manager
public class WaveController
{
    protected PorkGame game;
    protected EnemyEmitter[] launchers;

    /// <summary>
    /// Lane heights as fractions of the emitter screen bottom; 0.3 of 720 is 216.
    /// </summary>
    public static float highAttackPerc = 0.3f;
    public static float bottomAttackPerc = 0.5f;

    public static float highAttackPercMine = 0.3f;
    public static float bottomAttackPercMine = 0.65f;
    
    public virtual bool EmittersFinished
    {
        get
        {
            return emittersFinished;
        }
    }

    protected bool showedWarning = false;
    protected bool showedName = false;
    protected float warningTime = 0.0f;    
    protected float startBossOfs = 7.0f;
    public string waveName = "";
    protected static float engineTime = 1.0f;
    protected static float nameTime = 2.5f;
    protected float timeEndWait = 0.0f;
    protected float timerEndWait = 0.0f;
    protected bool emittersFinished = false;
    protected static float turnTimeStart = 1.0f;
    protected static float turnTimeEnd = 3.0f;

    /// <summary>
    /// levelTime is not used here; subclasses add their end wait to it.
    /// </summary>
    public WaveController(PorkGame newGame, ref float levelTime)
    {
        game = newGame;
        launchers = null;
    }

    public WaveController(PorkGame newGame)
    {
        game = newGame;
        launchers = null;        
    }

    public virtual void Reset()
    {
        warningTime = 0.0f;        
        showedName = false;
        showedWarning = false;
        emittersFinished = false;

        // The subclass constructor must fill launchers before Reset, or this loop throws on null.
        for (int i = 0; i < launchers.Length; i++)
        {
            launchers[i].Reset();
        }

        timerEndWait = timeEndWait;
    }

    protected Vector2 RandPos(Vector2 startPos, float randMag)
    {
        // Scales both coordinates by a factor from 1 up to 1 + randMag, so points farther from the
        // origin spread more.
        return (startPos * (1 + randMag * (float)game.Rand.NextDouble()));
    }

    public virtual void Update(FrameTime frameTime)
    {

    }

    protected float ReduceFireRate1()
    {
        // Difficulty above 10 is capped, giving 0.1 per level up to 1.0: 7 gives 0.7, 15 gives
        // 1.0.
        int difficulty = game.LevelControllerAccess.DifficultyUse;

        if (difficulty > 10)
        {
            difficulty = 10;
        }

        return (((float)difficulty) * 0.1f);
    }
}
