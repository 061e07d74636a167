/*
 * Base for ground pieces that scroll left endlessly at their own parallax speed. LaunchInternal
 * places a piece one cell width past its start point and enters IDLE. Each Update recomputes
 * velocity from parallaxSpeed and the global scroll speed, moves the piece, wraps it to the right
 * once it is fully past the left edge, and advances the head bob. Draw renders one anim frame at
 * the rounded position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

class FloorChunkBase : AnimObj
{
	protected bool			insideScreen		= false;

	protected float			alpha				= 1f;

	protected Vector2		offsetPos			= Vector2.Zero;
	
	protected float			parallaxSpeed		= 1f;

	protected void InitAnim( int newAnimIndex,
							 bool newLooping,
							 int rowEnd,
							 int columnEnd,
							 Point startFrame,
							 int frames,
							 SpriteSheet useSpriteSheet )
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

		Pos					= startPos + new Vector2( cellWidth, 0.0f ) + offsetPos;
		
		CurrentState		= STATES.IDLE;
	}

	public virtual void UpdateVel()
	{
		// Recomputed every frame, so the launch direction only lasts until the first IDLE update.
		vel					= new Vector2( -parallaxSpeed * LevelController.scrollSpeed, 0.0f );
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

				// Example, with cellWidth c and target width W: x = -c - 5 becomes W + c - 5, just
				// past the right edge, so the strip repeats with no gap.
				if ( pos.X < -cellWidth )
				{
					// loop back over to other side
					pos.X		+= ( PorkGame.targetGraphicsWidth + ( 2.0f * cellWidth ) );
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
					// Color channels are bytes, so they are divided by 255 to give the 0-to-1
					// floats this constructor takes.
					Color useColor = new Color( color.R / 255f, color.G / 255f, color.B / 255f, alpha );

					currentAnim.Draw(	batch,
										MathHelp.RoundVector2(   Pos ),
										angle,
										origin,
										Scale,
										useColor );
			    }
			    break;
		}
	}
}
