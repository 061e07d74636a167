/*
 * Emits a scripted sequence of pickups and hazards along one lane as the level scrolls. emitPosX
 * accumulates scroll distance on each Update. Each time it crosses the next section boundary, the
 * pattern entry for that section is launched at the right edge of the emitter area. The height is
 * given as a fraction of the emitter area's bottom, and the index then advances. Once all ten
 * sections have passed, FinishedLaunches reports true, and Reset rewinds the distance and index
 * for reuse.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class EnemyChainGroup
{
    public enum EMIT_CLASS
    {
        DONUT = 0,
        ICE_CREAM = 1,
        HAMBURGER = 2,
        HOT_DOG = 3,
        MINE = 4,
        WARNING = 5,
        STORK_SIGN = 6,
        STORK = 7,
        BUMBLEBEE = 8,
    }

    private static int emitPatternMax = 10;
    /// <summary>
    /// Sections are 130 units apart, so a full pattern of ten spans a TravelDistance of 1300.
    /// </summary>
    private static float emitPosSectionSize = 130;
    public static float TravelDistance 
    { 
        get {
            return emitPosSectionSize*emitPatternMax;
        }
    }

    /// <summary>
    /// A private copy of the caller's pattern; each entry is an EMIT_CLASS value, or negative for
    /// an empty section.
    /// </summary>
    public int[] emitPattern = new int[emitPatternMax];
    public float emitPosX = 0;
    private int emitPosIndex = 0;
    private float percYEmit = 0.5f;

    private PorkGame game;

    /// <summary>
    /// Copies the first ten entries, so the passed array must hold at least ten; the array is only
    /// read.
    /// </summary>
    public EnemyChainGroup(PorkGame newGame, ref int[] newEmitPattern, float newPercY)
    {
        game = newGame;
        percYEmit = newPercY;

        for (int i = 0; i < emitPattern.Length; i++)
        {
            emitPattern[i] = newEmitPattern[i];
        }
    }

    public void Reset()
    {
        emitPosIndex = 0;
        emitPosX = 0;
    }

    public bool FinishedLaunches()
    {
        return emitPosIndex >= emitPattern.Length;
    }

    /// <summary>
    /// Pushes a height fraction 0.05 away from the middle: 0.3 becomes 0.25, and 0.5 (not below the
    /// middle) becomes 0.55.
    /// </summary>
    private float ModifyPercY(float newPercYEmit)
    {
        if (newPercYEmit < 0.5f)
        {
            newPercYEmit -= 0.05f;
        }
        else
        {
            newPercYEmit += 0.05f;
        }

        return newPercYEmit;
    }

    public void Update(FrameTime frameTime)
    { 
        float oldPosX = emitPosX;

        emitPosX = (LevelController.scrollSpeed* frameTime.GetStep()) + emitPosX;

        // Section k fires when the distance passes 130 × (k + 1), so the first entry fires at 130,
        // not at 0; at most one entry fires per Update.
        float nextEmitSectionMarker = emitPosSectionSize * (emitPosIndex + 1);

        if (oldPosX < nextEmitSectionMarker
            &&
            emitPosX >= nextEmitSectionMarker)
        {
            // Once every entry has fired, further crossings do nothing.
            if (emitPosIndex < emitPattern.Length)
            {
                int enemyEmitClass = emitPattern[emitPosIndex];
                // A negative entry emits nothing, but the index still advances below.
                if (enemyEmitClass >= 0)
                {
                    switch (enemyEmitClass)
                    {
                        case (int)EMIT_CLASS.DONUT:
                            ScoreObj.Launch(game.LevelControllerAccess, new Vector2(game.GetEmitterScreenRight(), percYEmit * game.GetEmitterScreenBottom()),0,-Vector2.UnitX);
                            break;

                        case (int)EMIT_CLASS.ICE_CREAM:
                            ScoreObj.Launch(game.LevelControllerAccess, new Vector2(game.GetEmitterScreenRight(), percYEmit * game.GetEmitterScreenBottom()),1, -Vector2.UnitX);
                            break;

                        case (int)EMIT_CLASS.HAMBURGER:
                            ScoreObj.Launch(game.LevelControllerAccess, new Vector2(game.GetEmitterScreenRight(), percYEmit * game.GetEmitterScreenBottom()), 2, -Vector2.UnitX);
                            break;

                        case (int)EMIT_CLASS.HOT_DOG:
                            ScoreObj.Launch(game.LevelControllerAccess, new Vector2(game.GetEmitterScreenRight(), percYEmit * game.GetEmitterScreenBottom()), 3, -Vector2.UnitX);
                            break;

                        case (int)EMIT_CLASS.MINE:
                            // Mines, warnings and bumblebees use the lane height pushed away from
                            // the middle; a bumblebee on a 0.5 lane goes to 0.35 and then 0.30.
                            float percYMine = percYEmit;
                            percYMine = ModifyPercY(percYEmit);
                            WaterMine.Launch(game.LevelControllerAccess, new Vector2(game.GetEmitterScreenRight(), percYMine * game.GetEmitterScreenBottom()), 0, -Vector2.UnitX);
                            break;

                        case (int)EMIT_CLASS.WARNING:
                            float percYWarning = percYEmit;
                            percYWarning = ModifyPercY(percYEmit);
                            // Warning icons appear at 95% of the right edge rather than at the
                            // edge itself.
                            WarningIcon.Launch(game.LevelControllerAccess, new Vector2(0.95f*game.GetEmitterScreenRight(), percYWarning * game.GetEmitterScreenBottom()),0);
                            break;

                        case (int)EMIT_CLASS.STORK_SIGN:
                            float percYStorkSignPost = percYEmit;
                            percYStorkSignPost = ModifyPercY(percYEmit);
                            // The sign post's height comes from ChainController.signPostPerc, not
                            // from this lane.
                            game.LevelControllerAccess.SignPostAccess.Launch(new Vector2(0.95f * game.GetEmitterScreenRight(), ChainController.signPostPerc * game.GetEmitterScreenBottom()));
                            break;

                        case (int)EMIT_CLASS.STORK:
                            float percYStorkLeg = percYEmit;
                            percYStorkLeg = ModifyPercY(percYEmit);
                            game.LevelControllerAccess.StorkAccess.Launch(Vector2.Zero);
                            break;

                        case (int)EMIT_CLASS.BUMBLEBEE:
                            float percYBumblebee = percYEmit;
                            percYBumblebee = ModifyPercY(percYEmit - 0.15f);
                            Bumblebee.Launch(game.LevelControllerAccess, new Vector2(game.GetEmitterScreenRight(), percYBumblebee * game.GetEmitterScreenBottom()), 0, -Vector2.UnitX);
                            break;

                        default:
                            break;
                    }
                }

                emitPosIndex++;
            }
        }
    }

}
