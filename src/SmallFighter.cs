/*
 * Pooled small enemy fighter that flies in along a line, curves under a constant acceleration,
 * spins, and fires a few aimed shots before it leaves. PreLoad builds a pool of 20, or marks it
 * Deleted on later calls, and preloads explosion and chunk effects. LoadContent loads the sheet
 * once, sets up the idle and shoot anims, preloads the shot and muzzle flash, and gives each
 * instance its own gun. Launch takes the first free slot. Update moves the fighter, fires at the
 * nearest ship when allowed, and deletes it after its lifetime or once it leaves the screen.
 * Damage that drops health to zero reports the kill and enters DEAD, which spawns debris,
 * explosions and sounds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


class SmallFighter : Enemy
{
	const int	animFramesPerSecond	= 5;

	enum ANIMS
	{
		IDLE,
		SHOOT,
		MAX
	};

	enum STATES
	{
		DEAD,
		IDLE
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
					break;

				case STATES.DEAD:
					// Rand.Next(6) + 2 gives 2 to 7 chunks per group; the two groups differ only
					// in the last flag.
					SmallChunks.LaunchGroup( game.Rand.Next( 6 ) + 2,
											 game.LevelControllerAccess,
											 pos,
											 angle,
											 Vector2.Zero,
											 Vector2.One,
											 false );

					SmallChunks.LaunchGroup( game.Rand.Next( 6 ) + 2,
											 game.LevelControllerAccess,
											 pos,
											 angle,
											 Vector2.Zero,
											 Vector2.One,
											 true );

					// Two explosions at the fighter's position, each with its velocity plus a
					// random offset of size 60 or 80.
					SmallExplosion.Launch( game.LevelControllerAccess,
										   pos,
										   angle,
										   vel + MathHelp.RandVector2( game.Rand, 60 ) );

					SmallExplosion.Launch( game.LevelControllerAccess,
										   pos,
										   angle,
										   vel + MathHelp.RandVector2( game.Rand, 80 ) );
					PlaySound( "explode_small" );
					PlaySound( "cat_die" );
					// Deleted immediately, so DEAD has no lingering phase.
					Deleted = true;
					break;
			}
		}
	}

	float			currentStateTime	= 0.0f;

	Vector2			acc					= Vector2.Zero;

	static SpriteSheet		spriteSheet			= null;

	static SpriteAnimShared[] spriteAnimShared	= null;

	static float			playSpeed			= 1f;
	static float			animTimePerFrame	= 0.2f;

	/// <summary>
	/// Set on the first frame the fighter is on screen. Leaving the screen deletes it only after
	/// this is set, which lets it spawn off screen.
	/// </summary>
	bool				enteredScreen		= false;

	/// <summary>
	/// Keeps the shot sound to once per launch, even when several shots fire.
	/// </summary>
	bool				didShotSound		= false;

	int					shotsFired			= 0;
	int					shotsFiredMax		= 2;

	// statics
	static int			shotsFiredMaxSmallFighter	= 3;

	static int			enemyMax			= 20;

	public static SmallFighter[] enemyList			= null;

	/// <summary>
	/// Seconds in IDLE after which the fighter is deleted regardless of position.
	/// </summary>
	static float		lifetime			= 6.0f;

	/// <summary>
	/// Speed cap in units per second; the launch speed equals it.
	/// </summary>
	static float		maxSpeed			= 250.0f;
	static float		maxAcc				= 200.0f;

	static float		spinSpeed			= 1.0f;

	public static float	startGunRefireTime	= 0.3f;
	public static float	useGunRefireTime	= startGunRefireTime;

	/// <summary>
	/// Shots are only fired at ships farther away than this distance.
	/// </summary>
	static float		minShootDist		= 150f;

	/// <summary>
	/// The collision box is 10 by 10, centered on pos.
	/// </summary>
	static int			collSize			= 10;

	Gun					gun;

	static Vector2		collOfs;


	public SmallFighter() : base()
	{
		anims						= new SpriteAnim[(int)ANIMS.MAX];
		spriteAnimShared			= new SpriteAnimShared[(int)ANIMS.MAX];

		health							= healthMax;

		pointsAwarded				= 140;

		cellWidth					= 59;
		cellHeight					= cellWidth;

		origin						= new Vector2( cellWidth / 2, cellWidth / 2 );

		collOfs						= Vector2.Zero;

	}


	public static void UpdateCheatGun( FrameTime frameTime )
	{
	}

	static public void PreLoad( ContentManager content, PorkGame newGame )
	{
		if(enemyList == null)
		{
			enemyList = new SmallFighter[enemyMax];

			for ( int enemyIndex = 0; enemyIndex < enemyList.Length; enemyIndex++ )
			{
				enemyList[enemyIndex] = new SmallFighter();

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

		SmallChunks.PreLoad( content, newGame );
	}

	private void InitAnim( int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames )
	{
		anims[newAnimIndex] = new SpriteAnim( spriteAnimShared[newAnimIndex],
											  newAnimIndex,
											  newLooping,
											  spriteSheet,
											  cellWidth,
											  cellWidth,
											  1,
											  rowEnd,
											  columnEnd,
											  startFrame,
											  frames,
											  animTimePerFrame );
	}

	public override void LoadContent( ContentManager content, PorkGame newGame )
	{
		base.LoadContent( content, newGame );

		if (spriteSheet == null)
		{
			spriteSheet	= new SpriteSheet( content.Load<Texture2D>( "enemies\\smallFighter" ) );

		}
	
		InitAnim( (int)ANIMS.IDLE,
				  true,
				  1,
				  4,
				  new Point( 0, 0),
				  1 );

		InitAnim( (int)ANIMS.SHOOT,
				  false,
				  1,
				  4,
				  new Point( 1, 0),
				  1 );

		EnemyShotSmall.PreLoad( content, newGame, this );
		
		SmallFlash.PreLoad( content, newGame );

		// Each instance has its own gun, so refire timers are kept per fighter.
		gun	= new Gun( useGunRefireTime, new Vector2( 0, 0 ), 0, 0 );
	}

	public override bool IsDead()
	{
		return currentState == STATES.DEAD;
	}

	public override void TakeDamage(DamageInfo damage)
	{
		// Damage to a dead fighter is ignored, so it cannot be reported destroyed twice.
		if ( IsDead() == false )
		{
			base.TakeDamage( damage );

			health -= damage.DamageAmount;

			if ( ( health <= 0 )  &&
				 ( currentState != STATES.DEAD ) )
			{

				// Reported before the state change, while pos and vel still hold the fighter's
				// final values.
				game.LevelControllerAccess.EnemyShipDestroyed( damage, pos, vel, pointsAwarded, awardPointsDuringBoss );

				CurrentState	= STATES.DEAD;
			}
		}
	}

	public static void Launch( LevelController levelController,
							   Vector2 startPos,
							   Vector2 startDir,
							   Vector2 accDir,
							   int		newShotsFiredMax,
							   float	newRefireRate )
	{
		// Only the first dead or deleted slot is tried; a refusal by NewEnemy or a full pool
		// launches nothing.
		for( int enemyIndex = 0; enemyIndex < enemyList.Length; enemyIndex++ )
		{
			if ( ( enemyList[enemyIndex].IsDead() == true ) ||
				 ( enemyList[enemyIndex].Deleted == true ) )
			{
				if ( levelController.NewEnemy( enemyList[enemyIndex] ) )
				{
					enemyList[enemyIndex].LaunchInternal( startPos, startDir, accDir, newShotsFiredMax, newRefireRate );
				}
				break;
			}
		}
	}

	private void LaunchInternal( Vector2 startPos, Vector2 startDir, Vector2 accDir, int newShotsFiredMax, float newRefireRate )
	{
		enteredScreen			= false;

		Deleted					= false;

		// startDir is a value copy, so normalizing it leaves the caller's vector unchanged.
		startDir.Normalize();

		// The fighter starts one cell width (59 units) behind the spawn point along its flight
		// direction.
		Pos						= startPos - startDir * cellWidth;

		angle					= 0;

		vel						= maxSpeed * startDir;

		// accDir is not normalized, so its length scales the acceleration.
		acc						= maxAcc * accDir;

		health					= healthMax;

		didShotSound			= false;

		shotsFired				= 0;
		
		shotsFiredMax			= shotsFiredMaxSmallFighter;

		gun.RefireTime			= startGunRefireTime;
		
		boundingRect.FindBoundingRect( pos + collOfs, collSize, collSize );

		CurrentState			= STATES.IDLE;
	}

	public override void Update( FrameTime frameTime )
	{
		base.Update( frameTime );

		currentStateTime += frameTime.GetStep();

		switch (currentState)
		{
			case STATES.IDLE:
				vel += acc * frameTime.GetStep();
				
				// Caps the speed while keeping the direction. Example: vel (250, 0) plus acc (0,
				// 200) over 0.1 seconds gives (250, 20), length about 250.8, which is rescaled to
				// about (249.2, 19.9).
				if ( vel.Length() > maxSpeed )
				{
					vel.Normalize();
					vel = maxSpeed * vel;
				}

				angle += spinSpeed * frameTime.GetStep();

				pos		+= vel  * frameTime.GetStep();

				gun.Update( frameTime.GetStep(), true );

				// No shots during the first 1.5 seconds of IDLE.
				if ( ( currentStateTime > 1.5
					   &&
					   gun.CanFire
					   &&
					   shotsFired < shotsFiredMax ) )
				{
					// CanFire is cleared even when no shot follows, so a fighter that is off
					// screen or too close still uses up the refire interval.
					gun.CanFire = false;

					if (OutsideScreenTest( pos ) == false)
					{

						Vector2				shootLoc			= pos;

						// Get new data for aim.
						Vector2				shootDir			= Vector2.Zero;

						Baby				closestObj			= null;

						game.LevelControllerAccess.GetClosestShip( ref closestObj, shootLoc );

						if ( closestObj != null )
						{
							// ShootSpotVec fills shootDir toward the ship and returns the distance
							// to it.
							float				dist				= Shot.ShootSpotVec( closestObj.Pos, shootLoc, ref shootDir );

							if ( dist > minShootDist )
							{
								PlayAnim( (int)ANIMS.SHOOT, playSpeed );

								EnemyShotSmall.Fire( game.LevelControllerAccess, shootLoc, angle, shootDir );
								if ( didShotSound == false )
								{
									didShotSound = true;
									PlaySound( "small_enemy_shoot" );
								}
								SmallFlash.Launch( game.LevelControllerAccess,
												   collOfs,
												   angle,
												   shootDir,
												   Vector2.One,
												   this );
								shotsFired++;
							}
						}
					}
				}

				// The shoot anim does not loop; once it ends, the idle anim resumes.
				if (currentAnim.AnimIndex == (int)ANIMS.SHOOT)
				{
					// shoot anim done ?
					if (AnimDone())
					{
						PlayAnim( (int)ANIMS.IDLE, playSpeed );
					}
				}

				// enteredScreen is updated only after this test, so the first frame on screen
				// never deletes the fighter.
				if (( currentStateTime > lifetime )
					||
					( enteredScreen && 
					  OutsideScreenTest( pos ) ) )
				{
					Deleted	= true;
				}
				else if ( (OutsideScreenTest( pos ) == false) &&
						  ( enteredScreen == false) )
				{
					enteredScreen = true;
				}

				break;
		}

		// Refreshed every frame after movement, so collisions use the current position.
		boundingRect.FindBoundingRect( pos + collOfs, collSize, collSize );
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
