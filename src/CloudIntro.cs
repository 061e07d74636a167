/*
 * Pooled enemy clouds that drift, spin and fade out when touched. PreLoad fills a pool of 150 on
 * the first call and marks every cloud Deleted on later calls. Launch gives the first free cloud
 * to the level controller, and LaunchInternal randomizes its spin, angle and scale. Clouds ignore
 * player shots and their collisions do no damage. When something hits a cloud, HittingObj sets a
 * pull toward that object, turns the spin, pushes the cloud sideways and moves it to DYING. Update
 * then fades it over the dying time and ends in DEAD, which deletes it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


class CloudIntro : Enemy
{
	private static SpriteSheet	spriteSheet			= null;
	private static SpriteAnimShared[] spriteAnimShared	= null;

	enum ANIMS
	{
		IDLE,
		MAX
	};

	/// <summary>
	/// A state set of its own, separate from AnimObj's, with DYING between IDLE and DEAD.
	/// </summary>
	enum STATES
	{
		DEAD,
		DYING,
        IDLE,
	}
    STATES			currentState;

	STATES			CurrentState
	{
		get { return currentState; }
		set
		{
			currentState		= value;
			currentStateTime	= 0.0f;

			switch( currentState )
			{
				case STATES.IDLE:
					PlayAnim( (int)ANIMS.IDLE, playSpeed );
					// Randomizing the start frame keeps many clouds from animating in step.
					RandomizeAnimFrame();
					break;

				case STATES.DYING:
					break;

                case STATES.DEAD:

					Deleted = true;
					break;
			}
		}
	}

	float			currentStateTime	= 0.0f;

	float			totalTime			= 0.0f;

	float			bodySpin			= 0.0f;

	float			alpha				= 1f;

	static float	playSpeed			= 1f;
	static float	animTimePerFrame	= 0.25f;

	/// <summary>
	/// Pool size; at most this many clouds can be active at once.
	/// </summary>
	static int		enemyMax			= 150;

	public static CloudIntro[] enemyList		= null;

	const int		animFramesPerSecond	= 4;

	static float	bodySpinMax			= 1.0f;
	static float	hitSpin				= 2.0f;

	static float	hitSpeedXStart		= 10.0f;
	static float	hitSpeedX			= 1.0f;

	/// <summary>
	/// Speed of the pull toward the hitting object, set at the moment of the hit.
	/// </summary>
	static float	suckSpeed			= 200.0f;
	static float	suckAcc				= 10.0f;

	static float	suckStartTime		= 0.5f;
	/// <summary>
	/// Length of DYING in seconds; alpha reaches endAlpha here and the cloud becomes DEAD.
	/// </summary>
	static float	dyingTime			= 2.5f;

	Vector2			startScale;

	static int		collSize			= 120;

	static Vector2	suckVel;
	
	static Vector2	collOfs;

	static float	startAlpha			= 1.0f;
	static float	endAlpha			= 0.0f;

	static float	startScaleAdd		= 0.5f;
	static float	startScaleBase		= 1.5f;

	public CloudIntro() : base()
	{
		anims						= new SpriteAnim[(int)ANIMS.MAX];
		spriteAnimShared			= new SpriteAnimShared[(int)ANIMS.MAX];

		pointsAwarded				= 1;

		cellWidth					= 99;
		// Cells are square, and InitAnim passes cellWidth for both sides.
		cellHeight					= cellWidth;

		origin						= new Vector2( cellWidth / 2, cellWidth / 2 );

		collOfs						= Vector2.Zero;

		collisionDoesDamage			= false;
	}

	public override bool CollisionOn()
	{
		// Collision stays on only while health is above zero; LaunchInternal restores health to
		// healthMax.
		return health > 0;
	}

	public override bool CollisionOnPlayerShots()
	{
		return false;
	}
	
	static public void PreLoad( ContentManager content, PorkGame newGame )
	{
		if(enemyList == null)
		{
			enemyList = new CloudIntro[enemyMax];

			for ( int enemyIndex = 0; enemyIndex < enemyList.Length; enemyIndex++ )
			{
				enemyList[enemyIndex] = new CloudIntro();

				enemyList[enemyIndex].LoadContent( content, newGame );
			}
		}
		else
		{
			for( int enemyIndex = 0; enemyIndex < enemyList.Length; enemyIndex++ )
			{
				enemyList[enemyIndex].Deleted = true;
			}
		}

		SmallExplosion.PreLoad( content, newGame );
	}

	private void InitAnim( int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames )
	{
		anims[newAnimIndex] = new SpriteAnim( spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, spriteSheet, cellWidth, cellWidth, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame );
	}

	public override void LoadContent( ContentManager content, PorkGame newGame )
	{
		base.LoadContent( content, newGame );

		if (spriteSheet == null)
		{
			spriteSheet	= new SpriteSheet( content.Load<Texture2D>( "effects\\cloudIntro" ) );
		}
	
		InitAnim( (int)ANIMS.IDLE,
				  true,
				  4,
				  2,
				  new Point( 0, 0),
				  8 );
	}

	public override bool IsDead()
	{
		return currentState == STATES.DEAD;
	}

	public override void HittingObj( GameObj objHit, DamageInfo deliveredDamage, int newPlayerIndex )
	{
		// suck in
		suckVel		= objHit.Pos - pos;

		// Normalizing a zero vector would give NaN, so an object at exactly the same position
		// leaves no pull.
		if ( suckVel != Vector2.Zero )
		{
			suckVel.Normalize();
			suckVel *= suckSpeed;
		}

		// turn body
		if ( pos.X >= objHit.Pos.X )
		{
			bodySpin	= hitSpin;
			vel.X		+= hitSpeedX;
		}
		else
		{
			bodySpin	= -hitSpin;
			vel.X		-= hitSpeedX;
		}

		// start dying
		if ( currentState != STATES.DYING )
		{
			CurrentState = STATES.DYING;

			// push away
			if ( pos.X >= objHit.Pos.X )
			{
				vel.X	+= hitSpeedXStart;
			}
			else
			{
				vel.X	-= hitSpeedXStart;
			}
		}
    }

    public static void Launch(LevelController levelController,
                              Vector2 startPos,
                              Vector2 startDir)
	{
		for( int enemyIndex = 0; enemyIndex < enemyList.Length; enemyIndex++ )
		{
			// Only the first dead or deleted slot is offered, and a refusal by NewEnemy launches
			// nothing.
			if ( ( enemyList[enemyIndex].IsDead() == true ) ||
				 ( enemyList[enemyIndex].Deleted == true ) )
			{
				if ( levelController.NewEnemy( enemyList[enemyIndex] ) )
				{
					enemyList[enemyIndex].LaunchInternal(startPos, startDir);
				}
				break;
			}
		}
	}

	private void LaunchInternal( Vector2 startPos, Vector2 startDir )
	{
		alpha					= startAlpha;

		suckVel					= Vector2.Zero;

		totalTime				= 0;

		// Spin magnitude falls in [0, bodySpinMax), with the sign chosen at random below.
		bodySpin				= (float)game.Rand.NextDouble() * bodySpinMax;

		if (game.Rand.Next( 2 ) == 0)
		{
			bodySpin            = -bodySpin;
		}

		color					= Color.White;

		Deleted					= false;
		insideScreen			= false;

		// The cloud starts two cell widths (198 units) above the requested point.
		Pos						= startPos + new Vector2( 0.0f, -2f * cellWidth );

		angle					= 2.0f * (float)(game.Rand.NextDouble() * Math.PI);

		// Scale falls in [1.5, 2.0): startScaleBase plus up to startScaleAdd.
		float					newScale = (float)game.Rand.NextDouble() * startScaleAdd + startScaleBase;

		startScale				= new Vector2( newScale, newScale );
		scale					= startScale;

		vel						= startDir;

		health					= healthMax;
		
		// The box is set at launch so collision is valid before the first Update.
		boundingRect.FindBoundingRect( pos + collOfs, collSize, collSize );

		CurrentState			= STATES.IDLE;
	}

	public override void Update( FrameTime frameTime )
	{
        base.Update(frameTime);

		currentStateTime += frameTime.GetStep();

		// Spin applies in every state, so dying clouds keep turning.
		angle += bodySpin * frameTime.GetStep();

		totalTime += frameTime.GetStep();

		switch (currentState)
		{
			case STATES.IDLE:
				pos		+= vel * frameTime.GetStep();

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
				break;

			case STATES.DYING:
				pos		+= vel * frameTime.GetStep();
				
				// The pull waits 0.5 seconds into DYING so the push-away shows first; after that,
				// each axis is passed through MathHelp.Decel with suckAcc every frame.
				if ( currentStateTime > suckStartTime )
				{
					float stepSize = frameTime.GetStep();

					suckVel.X	= MathHelp.Decel( suckVel.X, stepSize, suckAcc );
					suckVel.Y	= MathHelp.Decel( suckVel.Y, stepSize, suckAcc );
					pos			+= suckVel * frameTime.GetStep();
				}

				// A linear fade: 1.25 seconds into DYING gives alpha 0.5 with the 2.5-second dying
				// time.
				alpha	= MathHelper.Lerp( startAlpha, endAlpha, currentStateTime / dyingTime );

				if ( currentStateTime > dyingTime )
				{
					CurrentState	= STATES.DEAD;
				}
				break;
		}

		boundingRect.FindBoundingRect( pos + collOfs, collSize, collSize );
	}

	public override void Draw( SpriteBatch batch )
	{
		switch (currentState)
		{
			// Dying clouds keep drawing so the fade stays visible.
			case STATES.DYING:
			case STATES.IDLE:
				base.Draw( batch );

			    if (currentAnim != null)
			    {
				    currentAnim.Draw( batch,
									  Pos,
									  angle,
									  origin,
									  Scale,
									  new Color( (float)color.R, (float)color.G, (float)color.B, alpha ) );
			    }
			    break;
		}
	}
}
