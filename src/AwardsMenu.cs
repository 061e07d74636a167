/*
 * Shows the player's awards in two ways: a browsable menu screen and a short popup during play.
 * The static awardsReceived and awardsReceivedPending arrays, indexed by AWARD_TYPES, are shared
 * state. Gameplay code sets pending flags, CheckForAwards turns each pending award into a received
 * one and switches the popup ACTIVE, and DrawNewAwardsDuringGameplay animates the popup until its
 * display time runs out. In the menu, ActiveUpdate steps the selection left or right with
 * wrap-around, and Draw cross-fades between the old and new award image. SaveGame and LoadGame
 * write and read the received flags in the same order.
 */
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;

	//this class will be used both as a display in the award menu and for displaying when the user earns a new award in game
public class AwardsMenu : PictureScreenObj
{
	///////////////////////////////
	#region ENUMS

	public enum AWARD_TYPES
	{
		/// <summary>
		/// Each value indexes awardInfo, the sprite frames set up in LoadContent and both flag
		/// arrays, so the order here must match awardInfo's entries.
		/// </summary>
		TOP_MULTIPLIER = 0,
		NO_SHIPS_LOST,
		THIRTY_SHIPS,
		SIXTY_SHIPS,
		MILLION_POINTS,
		TEN_MILL_POINTS,
		THIRTY_MILL_POINTS,
		MILL_POINTS_ENEMY,
		CHILLED_COMPLETE,
		NORMAL_COMPLETE,
		HARD_COMPLETE,
		SCORE_HORE_COMPLETE,
		CONSERVATIVE_KILLER,
		ROBIN_EGG,
		TRICK_KILLER,
		OPEN_SCORE_TREK,
		UNLOCK_OVOID,
		/// <summary>
		/// MAX is the count, 17, used to size every per-award array.
		/// </summary>
		MAX
	};

	protected enum DISPLAY_STATES
	{
		INACTIVE = 0,
		ACTIVE
	};
	protected DISPLAY_STATES displayState = DISPLAY_STATES.INACTIVE;

	protected DISPLAY_STATES DisplayState
	{
		set
		{
			// Setting any state, even the current one, restarts the timer used by CheckForAwards
			// and the popup animation. Entering ACTIVE plays the chime each time.
			displayStateTime = 0.0f;

			displayState = value;
			switch (displayState)
			{
				case DISPLAY_STATES.ACTIVE:
					PlaySound("award_chime");
					break;
			}
		}
		get
		{
			return displayState;
		}
	}
	protected float displayStateTime = 0.0f;

	#endregion

	#region MEMBERS
	protected static SpriteSheet spriteSheet = null;
	protected static SpriteAnimShared[] spriteAnimShared = null;
	private string ratingStr = "Rating: ";
	/// <summary>
	/// Alpha for awards not yet earned, used with offColor in the menu.
	/// </summary>
	private static float offAlpha = 0.25f;
	
	/// <summary>
	/// Seconds between scans for pending awards in CheckForAwards.
	/// </summary>
	private static float newAwardTime = 1.0f;
	private int newAwardIndex = -1;
	

	/// <summary>
	/// Popup timing in seconds: it grows in over the first 1.5, holds until 3.0, shrinks out from
	/// 3.0 to 3.5, then closes.
	/// </summary>
	private static float displayNewAwardTimeIntro = 1.5f;
	private static float displayNewAwardTime = 3.5f;
	private static float displayNewAwardTimeOutro = 3.0f;
	private static Vector2 drawScale = new Vector2(2.0f, 2.0f);
	protected float animTimePerFrame = 1.0f;
	private Color offColor = Color.DarkGoldenrod;
	private float checkAwardTime = 0.0f;
	private string headerStr = "Awards";
	private string headerCompleteStr = "Awards Complete!";
	private string awardReceivedString = "New Award";
	/// <summary>
	/// One entry per AWARD_TYPES value, in the same order: title, star rating text and description.
	/// </summary>
	private static AwardInfo[] awardInfo = 
	{
		new AwardInfo("Max Multiplier", "*", "Kill an enemy with the best ship spread"),
		new AwardInfo("Precious Ships", "***", "Beat a non-Trek level without losing a ship"),
		new AwardInfo("Ship Hoarder", "***", "Get thirty ships in single player"),
		new AwardInfo("Peer Pressure", "***", "Get sixty ships with two players"),
		new AwardInfo("Score Fiend", "**", "Get 1,000,000 points in any game mode"),
		new AwardInfo("Score Monger", "***", "Get 10,000,000 points in any game mode"),
		new AwardInfo("ScoreHore", "****", "Get 30,000,000 points in any game mode"),
		new AwardInfo("Million Bucks", "****", "Get over a million points from a single enemy"),
		new AwardInfo("Take It Easy", "**", "Complete Chilled Campaign"),
		new AwardInfo("Out of Retirement", "***", "Complete Normal Campaign"),
		new AwardInfo("Love the Pain", "****", "Complete Serious Campaign"),
		new AwardInfo("Round and Round", "*****!", "Complete loop 5 in Score Trek"),
		new AwardInfo("Conservative Killer", "**", "Form the max Plasma Auger with only two ships"),
		new AwardInfo("Robin's Egg", "*****!", "Beat a non-Trek campaign losing no ships"),
		new AwardInfo("Trick Killer", "***", "50 kills in a single level using the shield"),
		new AwardInfo("Score Trek Unlocked", "***", "Finish level 4 to unlock Score Trek mode"),
		new AwardInfo("Ovoid Unlocked", "***", "Eat 2 pies on a single playthrough")
	};

	public static bool[] awardsReceived = null;
	public static bool[] awardsReceivedPending = null;

	#endregion

	///////////////////////////////
	#region PUBLIC

	public AwardsMenu(PorkGame newGame) : base(newGame)
	{
		cellWidth = 99;
		// Square cells, so origin is (49, 49) by integer division.
		cellHeight = cellWidth;

		origin = new Vector2(cellWidth / 2, cellHeight / 2);
		anims = new SpriteAnim[(int)AWARD_TYPES.MAX];
		spriteAnimShared = new SpriteAnimShared[(int)AWARD_TYPES.MAX];
		fadeTime = 0.5f;
		
		// The arrays are static, so building another AwardsMenu replaces them and loses any flags
		// set before.
		awardsReceived = new bool[(int)AWARD_TYPES.MAX];
		awardsReceivedPending = new bool[(int)AWARD_TYPES.MAX];
		for (int I = 0; I < awardsReceived.Length; I++)
		{
			awardsReceived[I] = false;
			awardsReceivedPending[I]  = false;
		}
	}

	protected void InitAnim(SpriteSheet ssheet, int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, 
							int cWidth, int cHeight, Point startFrame, int frames)
	{
		// Pairs each animation with the spriteAnimShared slot of the same index, with frame timing
		// from animTimePerFrame.
		anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, ssheet, 
													cWidth, cHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
	}

	public override void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics)
	{
		base.LoadContent(newFont, content, graphics);
		pos = new Vector2(0.5f * game.GetEmitterScreenRight(), 0.5f * game.GetEmitterScreenBottom());
		if (spriteSheet == null)
		{
			spriteSheet = new SpriteSheet(content.Load<Texture2D>(@"menus\awards"));
		}

		int I = 0;
		for (; I < 10; I++)
		{
			InitAnim(spriteSheet, I, true, 10, 2, cellWidth, cellHeight, new Point(0, I), 1);
		}
		for (; I < (int)AWARD_TYPES.MAX; I++)
		{
			InitAnim(spriteSheet, I, true, 10, 2, cellWidth, cellHeight, new Point(1, I), 1);
		}
		// The selection range covers all 17 awards.
		selectionMax = (int)AWARD_TYPES.MAX;

		// Draw shows nothing until the state becomes ACTIVE.
		CurrentState = STATES.INACTIVE;
	}

	//This is a functional update when it's called; the base update is there to do special effects like fading in
	public override void ActiveUpdate(FrameTime frameTime, GamePadState[] oldPads, GamePadState[] pads)
	{
		bool RightPressed = false;
		bool LeftPressed = false;
		bool BackPressed = false;
		
		for (int PlayerIndex = 0; PlayerIndex < pads.Length; PlayerIndex++)
		{
			// Enter or A on the keyboard advances like Right, for any player index.
			if (GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Enter), game.lastKeyboardState.IsKeyDown(Keys.Enter)) ||
				GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.A), game.lastKeyboardState.IsKeyDown(Keys.A)))
			{
				RightPressed = true;
			}
			if (GameObj.ButtonPressed(pads[PlayerIndex].Buttons.Back, oldPads[PlayerIndex].Buttons.Back) ||
				GameObj.ButtonPressed(pads[PlayerIndex].Buttons.B, oldPads[PlayerIndex].Buttons.B) ||
				GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Escape), game.lastKeyboardState.IsKeyDown(Keys.Escape)) ||
				GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.B), game.lastKeyboardState.IsKeyDown(Keys.B)))
			{
				BackPressed = true;
			}
			
			// The stick counts on the frame it crosses minStickMagMenu, and again while held once
			// currentStateTime passes selectTime. Arrow keys count only for the pad index matching
			// FrontMenu.keyboardPlayerIndex. Within one pad, Right takes precedence over Left.
			if (GameObj.ButtonPressed(pads[PlayerIndex].DPad.Right, oldPads[PlayerIndex].DPad.Right) ||
				GameObj.ButtonPressed(pads[PlayerIndex].Buttons.RightShoulder, oldPads[PlayerIndex].Buttons.RightShoulder)
				|| ((pads[PlayerIndex].ThumbSticks.Left.X > MenuObj.minStickMagMenu) 
					&& ((currentStateTime > MenuObj.selectTime) 
						|| (oldPads[PlayerIndex].ThumbSticks.Left.X <= MenuObj.minStickMagMenu))) || 
				((FrontMenu.keyboardPlayerIndex == PlayerIndex) 
				 && (GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Right), game.lastKeyboardState.IsKeyDown(Keys.Right)))))
			{
				RightPressed = true;
			}
			else if (GameObj.ButtonPressed(pads[PlayerIndex].Buttons.LeftShoulder, oldPads[PlayerIndex].Buttons.LeftShoulder) ||
				GameObj.ButtonPressed(pads[PlayerIndex].DPad.Left, oldPads[PlayerIndex].DPad.Left)
				|| ((pads[PlayerIndex].ThumbSticks.Left.X < -MenuObj.minStickMagMenu)
					&& ((currentStateTime > MenuObj.selectTime)
						|| (oldPads[PlayerIndex].ThumbSticks.Left.X > -MenuObj.minStickMagMenu))) ||
				((FrontMenu.keyboardPlayerIndex == PlayerIndex)
				 && (GameObj.KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Left), game.lastKeyboardState.IsKeyDown(Keys.Left)))))
			{
				LeftPressed = true;  
			}
		}

		// Back wins over Left, and Left over Right, across all pads.
		if (BackPressed)
		{
			CurrentState = STATES.INACTIVE;
		}
		else if (LeftPressed)
		{
			BackFrameWrap();
			// Resetting the timer makes a held stick wait selectTime before repeating.
			currentStateTime = 0;
		}
		else if (RightPressed)
		{
			NextFrameWrap();
			currentStateTime = 0;
		}
	}

	public override void Draw(SpriteBatch batch)
	{
		base.Draw(batch);

		if (currentState != STATES.ACTIVE)
		{
			return;
		}
		Vector2 corner = new Vector2(0.5f * game.GetEmitterScreenRight(), 0.5f * game.GetEmitterScreenBottom()) -
						 new Vector2(0.5f * hudBackTexture.Width, 0.5f * hudBackTexture.Height);
		// The background is centred on the screen and snapped to whole pixels by truncation.
		corner = new Vector2((int)corner.X, (int)corner.Y);

		batch.Draw(hudBackTexture, corner, Color.White);

		pos = new Vector2(0.5f * game.GetEmitterScreenRight(), 0.5f * game.GetEmitterScreenBottom());
		pos = new Vector2((int)pos.X, (int)pos.Y);
		scale = drawScale;
		angle = 0.0f;

		// After fadeTime the selected award draws steadily. Before it, the previous award fades
		// out while the new one fades in: with fadeTime 0.5 and currentImageTime 0.2, the old
		// image gets 0.6 of its alpha and the new one 0.4.
		if (currentImageTime > fadeTime)
		{
			// Earned awards draw white and opaque; others use offColor at offAlpha.
			float Alpha = awardsReceived[selectionIndex] ? 1.0f : offAlpha;
			Color AwardColor = awardsReceived[selectionIndex] ? Color.White : offColor;
			PlayAnim(selectionIndex, playSpeed);
			currentAnim.Draw(batch, Pos, angle, origin, Scale, new Color(
						AwardColor.R / 255f, AwardColor.G / 255f, AwardColor.B / 255f, Alpha));
		}
		else
		{
			if (oldIndex != -1)
			{
				float Alpha = awardsReceived[oldIndex] ? 1.0f : offAlpha;
				Color AwardColor = awardsReceived[oldIndex] ? Color.White : offColor;
				PlayAnim(oldIndex, playSpeed);
				currentAnim.Draw(batch, Pos, angle, origin, Scale, new Color(
							AwardColor.R / 255f, AwardColor.G / 255f, AwardColor.B / 255f,
							Alpha * (fadeTime - currentImageTime) / fadeTime));
			}
			
			if (selectionIndex != -1)
			{
				float Alpha = awardsReceived[selectionIndex] ? 1.0f : offAlpha;
				Color AwardColor = awardsReceived[selectionIndex] ? Color.White : offColor;
				PlayAnim(selectionIndex, playSpeed);
				currentAnim.Draw(batch, Pos, angle, origin, Scale, new Color(
							AwardColor.R / 255f, AwardColor.G / 255f, AwardColor.B / 255f, 
							Alpha * (currentImageTime / fadeTime)));
			}
		}

		string Text = headerStr;
		float TextScale = 0.7f;
		Vector2 ScaleVec = new Vector2(TextScale, TextScale);
		SpriteFont AwardFont = game.spriteFont;
		GraphicsDevice device = game.GraphicsDevice;
		Vector2 TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.15f,
										  device.Viewport.Y + device.Viewport.Height * 0.15f);
		int TotalAwards = (int)AWARD_TYPES.MAX;
		int ReceivedAwards = 0;
		for (int I = 0; I < awardsReceived.Length; I++)
		{
			if (awardsReceived[I])
			{
				ReceivedAwards++;
			}
		}
		// The header shows a count such as "Awards (5/17)" until all 17 are earned.
		if (ReceivedAwards == TotalAwards)
		{
			Text = headerCompleteStr;
			MenuObj.ShadowDrawString(batch, AwardFont, Text, TextDrawPos + Vector2.One, ScaleVec, Color.White);
		}
		else
		{
			Text = Text + " (" + ReceivedAwards + "/" + TotalAwards + ")";
			MenuObj.ShadowDrawString(batch, AwardFont, Text, TextDrawPos + Vector2.One, ScaleVec, Color.White);
		}

		TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.75f,
										  device.Viewport.Y + device.Viewport.Height * 0.15f);
		// Shown one-based, so selectionIndex 0 reads "1/17".
		int FrameIndex = selectionIndex + 1;
		Text = FrameIndex.ToString() + "/" + TotalAwards.ToString();
		MenuObj.ShadowDrawString(batch, AwardFont, Text, TextDrawPos + Vector2.One, ScaleVec, Color.Goldenrod);

		TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f,
										  device.Viewport.Y + device.Viewport.Height * 0.26f);
		Text = awardInfo[selectionIndex].title;
		Vector2 scaleBitmap = new Vector2(0.4f, 0.4f);
		// Subtracting half the scaled text size centres the title on TextDrawPos.
		MenuObj.ShadowDrawString(batch, game.spriteFontBitmap, Text,
			TextDrawPos - 0.5f * scaleBitmap * game.spriteFontBitmap.MeasureString(Text), scaleBitmap, awardsReceived[selectionIndex] ? Color.White : offColor);

		TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.4f,
										  device.Viewport.Y + device.Viewport.Height * 0.7f);
		Text = ratingStr + awardInfo[selectionIndex].rating;
		Vector2 ratingScale = new Vector2(0.25f, 0.25f);
		MenuObj.ShadowDrawString(batch, game.spriteFontBitmap, Text, TextDrawPos, ratingScale, Color.Goldenrod);

		TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f,
										  device.Viewport.Y + device.Viewport.Height * 0.7f);
		// The description sits 40 pixels below the rating row and is centred on that point by the
		// same half-size offset.
		TextDrawPos.Y += 40.0f;
		Text = awardInfo[selectionIndex].description;
		MenuObj.ShadowDrawString(batch, AwardFont, Text,
			TextDrawPos - 0.5f * ScaleVec.X * AwardFont.MeasureString(Text), ScaleVec, Color.Goldenrod);

		TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.45f,
										  device.Viewport.Y + device.Viewport.Height * 0.81f);

		TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.75f,
										  device.Viewport.Y + device.Viewport.Height * 0.5f);
		// Half-transparent arrows sit at 25% and 75% of the width, beside the award image.
		MenuObj.ShadowDrawString(batch, game.spriteFont, ">", TextDrawPos, new Vector2(0.6f, 0.45f), new Color(1.0f, 1.0f, 1.0f, 0.5f));
		TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.25f,
										  device.Viewport.Y + device.Viewport.Height * 0.5f);
		MenuObj.ShadowDrawString(batch, game.spriteFont, "<", TextDrawPos, new Vector2(0.6f, 0.45f), new Color(1.0f, 1.0f, 1.0f, 0.5f));
	}

	public void SaveGame(FileStream fs)
	{
		// Writes a label line, the count, then one line per flag in the bool's text form ("True"
		// or "False").
		SaveLoad.AddTextLine(fs, "awards received length");
		SaveLoad.AddTextLine(fs, awardsReceived.Length.ToString());
		for (int I = 0; I < awardsReceived.Length; I++)
		{
			SaveLoad.AddTextLine(fs, awardsReceived[I].ToString());
		}
	}

	public void LoadGame(BinaryReader sr)
	{
		bool hitEnd = false;
		// Reads back in SaveGame's order: the label is skipped, then the count and one flag per
		// entry. The stored count must not exceed the array size, since each entry indexes
		// awardsReceived directly; a smaller count leaves later flags unchanged.
		SaveLoad.ReadString(sr, ref hitEnd);
		int Length = SaveLoad.ReadIntInternational(sr);
		for (int I = 0; I < Length; I++)
		{
			awardsReceived[I] = SaveLoad.ReadBoolInternational(sr);
		}
	}

		//this process happens regardless of the frame time, because it needs to be checked a certain amount of time
		//from the last time it's been checked, and we can't count on the frame time staying consistent enough to do that
	public void CheckForAwards(FrameTime frameTime)
	{
		// displayStateTime advances in every state, but checkAwardTime only while INACTIVE. A new
		// scan therefore comes at least newAwardTime seconds after the popup closes or after the
		// previous scan.
		displayStateTime += frameTime.GetStepNoMod();
		
		switch (displayState)
		{
			case DISPLAY_STATES.INACTIVE:
				checkAwardTime += frameTime.GetStepNoMod();
				if (checkAwardTime > newAwardTime)
				{
					checkAwardTime = 0.0f;
					// The scan does not stop at the first hit. Every pending award is marked
					// received, the chime plays for each, and newAwardIndex ends on the highest
					// index, which is the one shown. Pending flags stay set; the received check
					// keeps them from firing again.
					for (int I = 0; I < awardsReceived.Length; I++)
					{
						if (!awardsReceived[I] && awardsReceivedPending[I])
						{
							newAwardIndex = I;
							awardsReceived[I] = true;
							DisplayState = DISPLAY_STATES.ACTIVE;
						}
					}
				}
				break;
			case DISPLAY_STATES.ACTIVE:
				// The popup closes once displayNewAwardTime (3.5 s) has passed since it opened.
				if (displayStateTime > displayNewAwardTime)
				{
					DisplayState = DISPLAY_STATES.INACTIVE;
				}
				break;
		}
	}

		//shows a rolling award display during gameplay
	public void DrawNewAwardsDuringGameplay(SpriteBatch batch)
	{
		if (displayState == DISPLAY_STATES.ACTIVE)
		{
			string Text = headerStr;
			Vector2 TextScale = new Vector2(0.4f, 0.4f);
			SpriteFont AwardFont = game.spriteFontBitmap;
			GraphicsDevice device = game.GraphicsDevice;

			// frameLerp scales position, size and text alpha. At 0.75 s it is 0.75/1.5 = 0.5,
			// between 1.5 and 3.0 s it is 1, and at 3.25 s it is (3.5 - 3.25)/(3.5 - 3.0) = 0.5.
			float frameLerp = 1.0f;
			if (displayStateTime < displayNewAwardTimeIntro)
			{
				frameLerp = displayStateTime / displayNewAwardTimeIntro;
			}
			else if (displayStateTime > displayNewAwardTimeOutro)
			{
				frameLerp = (displayNewAwardTime - displayStateTime) / (displayNewAwardTime - displayNewAwardTimeOutro);
			}

				//draw "new award" text
			Vector2 TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.5f,
												device.Viewport.Y + device.Viewport.Height * LevelController.HudYPerc() * frameLerp);
			TextDrawPos += new Vector2(0.0f, 30.0f * frameLerp);
			Vector2 awardTextScale = new Vector2(0.4f, 0.4f);
			Text = awardReceivedString;
			MenuObj.ShadowDrawString(batch, AwardFont, Text,
				TextDrawPos - 0.5f * awardTextScale.X * AwardFont.MeasureString(Text), awardTextScale, new Color(1.0f, 1.0f, 1.0f, frameLerp));
				
			PlayAnim(newAwardIndex, playSpeed);
			scale = new Vector2(frameLerp, frameLerp);
			TextDrawPos += new Vector2(0.0f, 60.0f * frameLerp);
			pos = TextDrawPos;
			// The image keeps full alpha and shrinks only through Scale, at 0.6 of frameLerp.
			currentAnim.Draw(batch, Pos, angle, origin, 0.6f * Scale, new Color(1.0f, 1.0f, 1.0f, 1.0f));

			TextDrawPos += new Vector2(0.0f, 60.0f * frameLerp);
			Text = awardInfo[newAwardIndex].title;
			MenuObj.ShadowDrawString(batch, AwardFont, Text,
				TextDrawPos - 0.5f * awardTextScale.X * AwardFont.MeasureString(Text), awardTextScale, new Color(1.0f, 1.0f, 1.0f, frameLerp));
		}
	}

		//draw the campaign award for the picked game in the pick menu
	public void DrawAwardOnPickMenu(SpriteBatch batch, int pickGameIndex, float lerp)
	{
		// pickGameIndex counts from the Chilled campaign, so 0, 1 and 2 give CHILLED_COMPLETE (8),
		// NORMAL_COMPLETE (9) and HARD_COMPLETE (10).
		int FrameIndex = pickGameIndex + (int)AWARD_TYPES.CHILLED_COMPLETE;
		string Text = headerStr;
		Vector2 TextScale = new Vector2(1.25f, 1.25f);
		Vector2 TextScaleBig = new Vector2(1.3f, 1.3f);
		SpriteFont AwardFont = game.spriteFont;
		GraphicsDevice device = game.GraphicsDevice;
		// lerp moves the image down from the top of the viewport; at lerp 1 it sits at 1.15 of the
		// viewport height.
		Vector2 TextDrawPos = new Vector2(device.Viewport.X + device.Viewport.Width * 0.72f,
										  device.Viewport.Y + device.Viewport.Height * 1.15f * lerp);
		// An earned award draws white, opaque and slightly larger (1.3 against 1.25); otherwise it
		// uses offColor at 0.6 alpha.
		float alpha = awardsReceived[FrameIndex] ? 1.0f : 0.6f;
		Color awardColor = awardsReceived[FrameIndex] ? Color.White : offColor;
		Vector2 awardScale = awardsReceived[FrameIndex] ? TextScaleBig : TextScale;
		PlayAnim(FrameIndex, playSpeed);
		currentAnim.Draw(batch, TextDrawPos, angle, origin, awardScale, new Color(
							awardColor.R / 255f, awardColor.G / 255f, awardColor.B / 255f,
							alpha));
	}

	#endregion
}
