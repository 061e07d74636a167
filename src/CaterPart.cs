/*
 * Base for caterpillar segments: a GameObj with a TargetPosChange flag that derived parts can read
 * and set, plus a static horizontal placement value of 30 shared by all parts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class CaterPart : GameObj
{
    protected bool targetPosChange = false;

    public bool TargetPosChange
    {
        get
        {
            return targetPosChange;
        }
        set
        {
            targetPosChange = value;
        }
    }    

    public static int partWidthPlacement = 30;

    public CaterPart()
        : base()
    {
        
    }
}
