/*
 * Base for enemy spawn chains: a subclass fills launchers with EnemyChainGroup objects, and Reset
 * and Update pass each call to every group in order. Reset also clears emittersFinished, which
 * subclasses set. Launchers starts null, so a subclass must assign it before Reset or Update loops
 * over it.
 */
using Microsoft.Xna.Framework;

public class ChainController
{
    public static float highAttackPerc = 0.3f;
    public static float bottomAttackPerc = 0.5f;
    public static float signPostPerc = 0.7f;

    protected EnemyChainGroup[] launchers;
    protected PorkGame game;

    protected bool emittersFinished = false;
    public virtual bool EmittersFinished
    {
        get { return emittersFinished; }
    }

    public ChainController(PorkGame newGame)
    {
        game = newGame;
        launchers = null;

    }

    public virtual void Reset()
    {
        emittersFinished = false;
        for (int i = 0; i < launchers.Length; i++)
        {
            launchers[i].Reset();
        }
    }

    /// <summary>
    /// Scales the whole vector by a factor in [1, 1 + randMag). With startPos (100, 50), randMag
    /// 0.1 and a draw of 0.5, the result is (105, 52.5).
    /// </summary>
    protected Vector2 RandPos(Vector2 startPos, float randMag)
    {
        return startPos * (1 + randMag * (float)game.Rand.NextDouble());
    }

    public virtual void Update(FrameTime frameTime)
    {
        for (int i = 0; i < launchers.Length; i++)
        {
            launchers[i].Update(frameTime);
        }
    }
}
