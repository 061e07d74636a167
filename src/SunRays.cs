/*
 * A single large background sprite of sun rays with one looping idle anim. LoadContent loads the
 * sheet once for all instances. Launch places the object, clears Deleted and enters IDLE; WakeUp
 * re-enters IDLE to restart the anim. Update only advances the state timer, and Draw renders the
 * sprite only while IDLE, centered on Pos through the half-cell origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


public class SunRays : GameObj
{
	private static SpriteSheet				spriteSheet			= null;
	private static SpriteAnimShared[]		spriteAnimShared	= null;

	private static float					playSpeed			= 1.0f;
	/// <summary>
	/// 1.0f divided by 5 gives 0.2 seconds per frame.
	/// </summary>
	private static float					animTimePerFrame	= 1.0f/animFramesPerSecond;

	const int								animFramesPerSecond	= 5;

	enum ANIMS
	{
		IDLE,
		MAX
	};

	enum STATES
	{
		IDLE,
		DEAD,
	}

	/// <summary>
	/// The field initializer bypasses the setter, so PlayAnim is not called until Launch or WakeUp
	/// runs.
	/// </summary>
	STATES			currentState				= STATES.IDLE;

	STATES			CurrentState
	{
		get { return currentState; }
		set
		{
			currentState = value;

			currentStateTime = 0;

			switch (currentState)
			{
				case STATES.IDLE:
					PlayAnim( (int)ANIMS.IDLE, playSpeed );

					break;
			}
		}
	}
	
	float			currentStateTime		= 0.0f;

	public SunRays() : base()
	{
		anims						= new SpriteAnim[(int)ANIMS.MAX];
		spriteAnimShared			= new SpriteAnimShared[(int)ANIMS.MAX];

		cellWidth					= 639;
		cellHeight					= 399;

		// Integer halves give an origin of (319, 199).
		origin						= new Vector2( cellWidth / 2, cellHeight / 2 );
	}


	private void InitAnim( int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames )
	{
		anims[newAnimIndex] = new SpriteAnim( spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame );
	}

	public override void LoadContent( ContentManager content, PorkGame newGame )
	{
		base.LoadContent( content, newGame );

		if (spriteSheet == null)
		{
			spriteSheet	= new SpriteSheet( content.Load<Texture2D>( "textures\\back_sun_rays" ) );
		}
	
		// A single frame, so the looping anim shows a still image.
		InitAnim( (int)ANIMS.IDLE,
				  true,
				  1,
				  1,
				  new Point( 0, 0),
				  1 );
	}

	public static void NewGameCleanUp( PorkGame pgame )
	{
	}

	public override bool IsDead()
	{
		return currentState == STATES.DEAD;
	}


	public void Launch( Vector2 startPos )
	{
		Deleted					= false;
		Pos						= startPos;
		angle					= 0;
		// Going through the setter resets the state timer and starts the idle anim.
		CurrentState			= STATES.IDLE;
	}

	public void WakeUp()
	{
		CurrentState			= STATES.IDLE;
	}

	public override void Update( FrameTime frameTime )
	{
		base.Update( frameTime );

		currentStateTime += frameTime.GetStep();

		switch (currentState)
		{
			case STATES.IDLE:
			break;
		}
	}

	public override void Draw( SpriteBatch batch )
	{
		switch (currentState)
		{
			case STATES.IDLE:

				base.Draw( batch );

			    if (currentAnim != null)
			    {
				    currentAnim.Draw(   batch,
										Pos,
										angle,
										origin,
										Scale,
										ColorAccess );
			    }
			    break;
		}
	}
}
