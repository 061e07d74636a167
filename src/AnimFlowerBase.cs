/*
 * Shared behavior for multi-part flower sprites that drift left at the front-layer parallax speed.
 * LaunchInternal places a flower past its start point and enters IDLE. Each Update then recomputes
 * velocity from the global scroll speed, moves the flower, tracks whether it has come on screen,
 * deletes it once it leaves, and advances the head bob. Draw renders every entry in partsOffset
 * with its own anim frame and bobs only the head part.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

class AnimFlowerBase : AnimObj
{
	protected enum PARTS
	{
		BOTTOM,
		TOP
	}

	protected bool			insideScreen		= false;

	protected float			alpha				= 1f;

	protected Vector2		offsetPos			= Vector2.Zero;
	
	protected Vector2[]		partsOffset;

	/// <summary>
	/// Highest part index that receives headBobPos; with a value of 1, only part 1 (TOP) bobs.
	/// </summary>
	private int					partBobMax			= 1;

	protected void InitAnim( int newAnimIndex,
							 bool newLooping,
							 int rowEnd,
							 int columnEnd,
							 Point startFrame,
							 int frames,
							 SpriteSheet		useSpriteSheet )
	{
		anims[newAnimIndex]	= new SpriteAnim( spriteAnimShared[newAnimIndex],
											  newAnimIndex,
											  newLooping,
											  useSpriteSheet,
											  cellWidth,
											  cellHeight,
											  1,
											  rowEnd,
											  columnEnd,
											  startFrame,
											  frames,
											  animTimePerFrame );
	}

	protected void LaunchInternal( Vector2 startPos, Vector2 startDir )
	{
		color				= Color.White;

		insideScreen		= false;

		Deleted				= false;

		vel					= startDir;

		// Example: cellWidth 127 and offsetPos (0, -20) put a flower launched at (800, 300) at
		// (927, 280).
		Pos					= startPos + new Vector2( cellWidth, 0.0f ) + offsetPos;
		
		// Set last because the state setter resets the state timer and starts the idle anim.
		CurrentState		= STATES.IDLE;
	}

	public virtual void UpdateVel()
	{
		// Overwrites the launch direction every frame, so startDir only matters until the first
		// IDLE update.
		vel					= new Vector2( -frontLayerParallaxSpeed * LevelController.scrollSpeed, 0.0f );
	}

	public override void Update( FrameTime frameTime )
	{
		base.Update( frameTime );

		currentStateTime += frameTime.GetStep();

		switch (currentState)
		{
			case STATES.IDLE:
				UpdateVel();

				pos		+= vel * frameTime.GetStep();

				// insideScreen flips once the flower is within the big screen, and leaving it then
				// deletes the flower.
				if ( insideScreen )
				{
					if ( OutsideScreenTestBig( pos ) )
					{
						Deleted				= true;
					}
				}
				else if ( !OutsideScreenTestBig( pos ) )
				{
					insideScreen		= true;
				}

				UpdateHeadBob( frameTime );

				break;
		}
	}

	public override void Draw( SpriteBatch batch )
	{
		switch (currentState)
		{
			case STATES.IDLE:

				if ( currentAnim != null )
				{
					Color useColor = new Color( (float)color.R, (float)color.G, (float)color.B, alpha );

					// loop parts
					for ( int partIndex = 0; partIndex < partsOffset.Length; partIndex++ )
					{
						// Each part selects its own frame, so the part index doubles as the frame
						// index.
						SetAnimFrame( partIndex );

						Vector2			currentOffsetPos;

						if ( ( partIndex > 0 ) &&
							 ( partIndex <= partBobMax ) )
						{
							// The position is rounded to whole pixels before the part offset is
							// added.
							currentOffsetPos	= MathHelp.RoundVector2( Pos + headBobPos );
						}
						else
						{
							currentOffsetPos	= MathHelp.RoundVector2( Pos );
						}

						currentAnim.Draw( batch,
										  currentOffsetPos + partsOffset[partIndex],
										  angle,
										  origin,
										  Scale,
										  useColor );
				    }
			    }
			    break;
		}
	}
}
