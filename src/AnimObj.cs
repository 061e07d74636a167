/*
 * Base for animated scenery objects: a small state machine whose setter resets the state timer,
 * starts the idle anim on IDLE and deletes the object on DEAD. Subclasses build their anims
 * through InitAnim, which uses the shared cell size and frame time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class AnimObj : FxObj
{
	protected enum ANIMS
	{
		IDLE,
		IDLE1,
		IDLE2,
		IDLE3,
		MAX
	};

	public enum STATES
	{
		DEAD,
		IDLE,
		WAIT,
	}

	public GameObj			Owner
	{
		get { return owner; }
		set { owner = value; }
	}

	public STATES			currentState;

	public virtual STATES	CurrentState
	{
		get { return currentState; }
		set
		{
			currentState		= value;
			// Every state change restarts the state timer, even re-entering the current state.
			currentStateTime	= 0.0f;

			switch (currentState)
			{
				case STATES.IDLE:
					PlayAnim( idleAnimIndex, playSpeed );
					break;

				case STATES.DEAD:
					Deleted	= true;
					break;
			}
		}
	}

	protected GameObj				owner				= null;

	/// <summary>
	/// Static and public, so changing it affects every object that reads it, such as the
	/// front-layer flowers.
	/// </summary>
	public static float				frontLayerParallaxSpeed		= 1.3f;

	public static float				backLayerParallaxSpeed		= 0.9f;

	/// <summary>
	/// About 0.083 seconds per frame, or twelve frames per second.
	/// </summary>
	protected float					animTimePerFrame	= 1.0f/12.0f;
									
	/// <summary>
	/// Static, so every subclass using this field shares one array, and its length bounds the anim
	/// indexes InitAnim may use.
	/// </summary>
	protected static SpriteAnimShared[] spriteAnimShared	= null;
									
	private static float			playSpeed			= 1;

	private int						idleAnimIndex		= (int)ANIMS.IDLE;

	protected float					currentStateTime	= 0.0f;

	protected Vector2				oldPos;

	public AnimObj() : base()
	{
	}

	protected void InitAnim(						 SpriteSheet useSpriteSheet,
													 int newAnimIndex,
													 bool newLooping,
													 int rowEnd,
													 int columnEnd,
													 Point startFrame,
													 int frames )
	{
		anims[newAnimIndex]					= new SpriteAnim( spriteAnimShared[newAnimIndex],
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

	/// <summary>
	/// Only checks the state; the pool scans also test Deleted, because objects that leave the
	/// screen are deleted without becoming DEAD.
	/// </summary>
	public override bool IsDead()
	{
		return currentState == STATES.DEAD;
	}
}
