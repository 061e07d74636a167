/*
 * Keeps a fixed pool of ten background flower decorations that scroll with the level's back layer.
 * PreLoad builds and loads the pool once, and on later calls marks every member Deleted so it can
 * be reused. Launch then hands the first free member to the level controller and starts it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;

class AnimFlower4 : AnimFlowerBase
{
	#region MEMBERS

	private const int animFramesPerSecond = 4;

	private static SpriteSheet spriteSheet = null;
	private static int enemyMax = 10;
	public static AnimFlower4[] enemyList = null;

	#endregion

	#region INITIALIZATION

	public AnimFlower4() : base()
	{
		anims = new SpriteAnim[(int)ANIMS.MAX];
		AnimObj.spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

		pointsAwarded = 1;
		cellWidth = 59;
		cellHeight = 29;
		// Integer division gives the centre pixel: 59/2 = 29 and 29/2 = 14, so origin is (29, 14).
		origin = new Vector2(cellWidth / 2, cellHeight / 2);

		headBobSideHeight = 1.0f;
		headBobMiddleHeight = 2.0f;
		headBobMiddleWidth = 3.0f;

		partsOffset = new Vector2[2];
		partsOffset[0] = new Vector2(0.0f, 0.0f);
		partsOffset[1] = new Vector2(0.0f, 0.0f);
	}

	public static void PreLoad(ContentManager content, PorkGame newGame)
	{
		if (enemyList == null)
		{
			enemyList = new AnimFlower4[enemyMax];
			for (int I = 0; I < enemyList.Length; I++)
			{
				enemyList[I] = new AnimFlower4();
				enemyList[I].LoadContent(content, newGame);
			}
		}
		else
		{
			for (int I = 0; I < enemyList.Length; I++)
			{
				enemyList[I].Deleted = true;
			}
		}
	}

	public override void LoadContent(ContentManager content, PorkGame newGame)
	{
		base.LoadContent(content, newGame);

		if (spriteSheet == null)
		{
			// Loaded once and shared by every pool member.
			spriteSheet = new SpriteSheet(content.Load<Texture2D>(@"textures\flower_starbush"));
		}

		InitAnim((int)ANIMS.IDLE, true, 2, 1, new Point(0, 0), 2, spriteSheet);
	}

	public static void Launch(LevelController levelController, Vector2 startPos, Vector2 startDir)
	{
		// PreLoad must run first, since enemyList is null until then.
		for (int I = 0; I < enemyList.Length; I++)
		{
			if (enemyList[I].IsDead() || enemyList[I].Deleted)
			{
				if (levelController.NewBackAnimObj(enemyList[I]))
				{
					enemyList[I].LaunchInternal(startPos, startDir);
				}
				// Stops at the first free member even when the controller refuses it, so at most
				// one flower starts per call, and none if the pool is full.
				break;
			}
		}
	}

	public override void UpdateVel()
	{
		vel = new Vector2(-backLayerParallaxSpeed * LevelController.scrollSpeed, 0.0f);
	}

	#endregion
}
