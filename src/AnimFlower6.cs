/*
 * Keeps a fixed pool of ten decorative flower sprites that scroll with the front layer. PreLoad
 * builds and loads the pool on its first call; on later calls it only marks every instance Deleted
 * so the pool can be reused. Launch hands the first free instance to the level controller and
 * starts it through the shared flower base. The sprite sheet is static, so it is loaded once for
 * all instances.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

class AnimFlower6 : AnimFlowerBase
{
	private static SpriteSheet	spriteSheet			= null;

    const int                   animFramesPerSecond = 4;
	static int					enemyMax 			= 10;
	
	public static AnimFlower6[]	enemyList			= null;

	public AnimFlower6() : base()
	{
		anims							= new SpriteAnim[3];
		// AnimObj.spriteAnimShared is a static field, so this assignment replaces the array shared
		// by every AnimObj each time a flower is constructed.
		AnimObj.spriteAnimShared		= new SpriteAnimShared[3];

		pointsAwarded					= 1;

		cellWidth						= 127;
		cellHeight						= 79;

		// Integer halves give an origin of (63, 39) for the 127 by 79 cell.
		origin							= new Vector2( cellWidth / 2, cellHeight / 2 );

		partsOffset    					= new Vector2[3];

		partsOffset[(int)PARTS.BOTTOM]	= new Vector2(0, 0);
		partsOffset[(int)PARTS.TOP]		= new Vector2(-5, -10);
		// The third part has no PARTS name and is indexed directly; the base Draw walks every
		// entry of partsOffset, so each part needs an offset here.
		partsOffset[2]					= new Vector2(30, 0);

		offsetPos						= new Vector2( 0.0f, -20.0f );

		headBobSideHeight				= 2;
		headBobMiddleHeight				= 3;
		headBobMiddleWidth				= 3;
	}

	public static void PreLoad( ContentManager content, PorkGame newGame )
	{
		if(enemyList == null)
		{
			enemyList = new AnimFlower6[enemyMax];

			for ( int enemyIndex = 0; enemyIndex < enemyList.Length; enemyIndex++ )
			{
				enemyList[enemyIndex] = new AnimFlower6();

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
	}

	public override void LoadContent( ContentManager content, PorkGame newGame )
	{
		base.LoadContent( content, newGame );

		if (spriteSheet == null)
		{
			spriteSheet	= new SpriteSheet( content.Load<Texture2D>( "textures\\flower_hearts" ) );
		}

		// The idle anim loops over three frames, starting at the sheet's top-left cell.
		InitAnim(	(int)ANIMS.IDLE,
					true,
					3,
					1,
					new Point( 0, 0),
					3,
					spriteSheet );
	}

	public static void Launch( LevelController levelController, Vector2 startPos, Vector2 startDir )
	{
		// Only the first dead or deleted slot is tried. If the level controller refuses it, the
		// loop still stops and nothing launches; with no free slot the call does nothing.
		for( int enemyIndex = 0; enemyIndex < enemyList.Length; enemyIndex++ )
		{
			if ( ( enemyList[enemyIndex].IsDead() == true ) ||
				 ( enemyList[enemyIndex].Deleted == true ) )
			{
				if ( levelController.NewFrontAnimObj( enemyList[enemyIndex] ) )
				{
					enemyList[enemyIndex].LaunchInternal( startPos, startDir );
				}
				break;
			}
		}
	}
}
