using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// A sprite animation, which holds all its shared data in a returned object.
/// Re-use that object to save memory instead of creating duplicates
/// </summary>
public class SpriteAnim
{
	public static float defaultTimePerFrame = 0.1f;

    public const int defaultFramesPerSecond = 10;

    // A reference to our shared sprite animation data
    private SpriteAnimShared sharedData;

	/// <summary>
	/// The shared sprite animation data
	/// </summary>
	public SpriteAnimShared SharedData
	{
		get { return sharedData; }
	}

	/// <summary>
	/// The current frame to display
	/// </summary>
	private int currentFrameValue = 0;
	private int oldFrameValue = 0;

	/// <summary>
	/// Accumulator in seconds that stores fractions of time
	/// </summary>
	private float timeAccumulator = 0f;

	/// <summary>
	/// Are we playing this animation right now?
	/// </summary>
	private bool playing = false;
	public bool Playing
	{
		get { return playing; }
		set { playing = value; }
	}

	/// <summary>
	/// Time in seconds that the animation plays per animation frame
	/// </summary>
	private float timePerFrame = defaultTimePerFrame;

	/// <summary>
	/// Kept alongside playSpeed so Update can advance time by the magnitude while the sign alone
	/// picks the direction.
	/// </summary>
	private float playSpeedAbs = 1.0f;
	private float playSpeed = 1.0f;
	public float PlaySpeed
	{
		// Setting the speed keeps the current frame and accumulated time, unlike PlayAnim, which
		// restarts from an end frame.
		set 
		{ 
			playSpeed = value;
			playSpeedAbs = Math.Abs(playSpeed);
		}
		get { return playSpeed; }
	}

    /// <summary>
    /// Start playing the animation from the beginning
    /// </summary>
    /// <param name="newPlaySpeed"></param>
	public void PlayAnim(float newPlaySpeed)
	{
		playing = true;
		playSpeed = newPlaySpeed;
		playSpeedAbs = Math.Abs(playSpeed);
		// A speed of exactly zero counts as reverse here and starts on the last frame, but Update
		// then never moves off it.
		if (playSpeed > 0.0f)
		{
			currentFrameValue = 0;
		}
		else
		{
			currentFrameValue = sharedData.NumFrames - 1;
		}
		// Matching old and current frames means JustPastFrame reports nothing until the first
		// frame change after a restart.
		oldFrameValue = currentFrameValue;
		timeAccumulator = 0.0f;
	}
   
    /// <summary>
    /// Returns true if we just passed the frame `checkFrame`
    /// </summary>
    /// <param name="checkFrame"></param>
    /// <returns></returns>
	public bool JustPastFrame(int checkFrame)
	{
		// A stopped speed never reports a crossing, even if CurrentFrame was set by hand.
		if (playSpeed == 0)
		{
			return false;
		}
		if (playSpeed > 0.0f)
		{
			// Forward crossing: true on the update that moved from below checkFrame to at or above
			// it, e.g. old 2, current 3, check 3.
			if (currentFrameValue >= checkFrame && oldFrameValue < checkFrame)
			{
				return true;
			}
		}
		else
		{
			// Reverse crossing: true on the update that moved from above checkFrame to at or below
			// it, e.g. old 4, current 3, check 3.
			if (currentFrameValue <= checkFrame && oldFrameValue > checkFrame)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
    /// Was this animation a one-shot and has completed its single pass through?
    /// </summary>
	public bool AnimDone()
	{
		// A looping animation only reports done after Playing is set to false from outside,
		// because wrapping never clears playing.
		return !playing;
	}

    /// <summary>
    /// Is this sprite anim set up to loop, or was it a one-shot that completed;
    /// </summary>
	public bool Looping()
	{
		return sharedData.Looping;
	}

	/// <summary>
    /// Set up a randomly offset frame - use for particle effects
    /// </summary>
	public void RandomizeFrame(Random rand)
	{
		// Random.Next(n) returns 0 to n - 1, so the frame is always in range for a non-empty
		// animation.
		this.currentFrameValue = rand.Next(this.sharedData.NumFrames);
	}

    /// <summary>
    /// The the current frame to display
    /// </summary>
    public int CurrentFrame
    {
        get { return currentFrameValue; }
        set
        {
            // Only the upper bound is checked; negative values are stored unchanged.
            if (value > sharedData.NumFrames - 1)
            {
                string error = string.Format("{0} is an invalid value for CurrentFrame.  Valid values are from 0 to numFrames - 1 ({1})", value, sharedData.NumFrames - 1);
                throw new ArgumentOutOfRangeException("value", error);
            }
            this.currentFrameValue = value;
        }
    }

    /// <summary>
    /// Reference to the shared animation to display - should be in the spriteSheet.spriteAnimsArray
    /// </summary>
	public int AnimIndex
	{
		get { return sharedData.AnimIndex; }
		set { sharedData.AnimIndex = value; }
	}

    public int NumFrames
    {
        get { return sharedData.NumFrames; }
    }
    
   
	public SpriteAnim(SpriteAnimShared newSharedData, int newAnimIndex, bool newLooping, SpriteSheet spriteSheet, int frameWidth, int frameHeight, int padding, int rowEnd, int columnEnd, Point startFrame, int frames, float newTimePerFrame)
	{
        // With no shared data passed in, a new one is built from the layout arguments; pass an
        // existing object to reuse it across instances.
        if (newSharedData == null)
        {
            newSharedData = new SpriteAnimShared(newAnimIndex, newLooping, spriteSheet, frameWidth, frameHeight, padding, rowEnd, columnEnd, startFrame, frames, newTimePerFrame);
        }
		// Assign data to our own shared anim object reference
		this.sharedData = newSharedData;

		if (this.sharedData == null)
		{
			throw new ArgumentNullException("sharedData");
		}

		// Per-instance frame time, so instances sharing one SpriteAnimShared may still play at
		// different rates.
		timePerFrame = newTimePerFrame;
	}

	/// <summary>
	/// Goes to the next frame. If the last frame has been played, then
	/// it loops back around to the first frame, else it stays on the last frame
	/// </summary>
	public void IncrementAnimationFrame()
	{
		currentFrameValue++;

		// On a non-looping animation playing stops here, which is what AnimDone reports.
		if (currentFrameValue >= sharedData.NumFrames)
		{
			if (sharedData.Looping == true)
			{
				currentFrameValue = 0;
			}
			else
			{
				currentFrameValue = sharedData.NumFrames - 1;

				playing = false;    // just let it remain at the last frame in a non-looping animation
			}
		}
	}

	/// <summary>
	/// Goes to the previous frame. If the first frame has been played, then
	/// it goes back to the last frame, else it stays on the first frame
	/// </summary>
    public void DecrementAnimationFrame()
    {
        currentFrameValue--;

        // Reverse counterpart of IncrementAnimationFrame: loops to the last frame or stops on
        // frame 0.
        if (currentFrameValue < 0)
        {
            if (sharedData.Looping == true)
            {
                currentFrameValue = sharedData.NumFrames - 1;
            }
            else
            {
                currentFrameValue = 0;

                playing = false;    // just let it remain at the first frame in a non-looping animation
            }
        }
    }

    public void Update(FrameTime frameTime)
    {
        Update(frameTime.GetStep());
    }

	/// <summary>
	/// See how much time has passed, and if it's time to go to the next frame,
	/// then set the current frame to the next frame
	/// </summary>
	/// <param name="timeStep">Time in seconds passed since last update</param>
	public void Update(float timeStep)
	{
		// Immediately fail out if we are not even playing!
		if (playing == true)
		{
			// Recorded before advancing so JustPastFrame can compare against this update's
			// starting frame.
			oldFrameValue = currentFrameValue;
			// accumulate time
			timeAccumulator += playSpeedAbs * timeStep;

			// Spill over into a new frame?
			if (timeAccumulator > timePerFrame)
			{
				// switch to the next (or previous) frame
				if (playSpeed > 0)
				{
					IncrementAnimationFrame();
				}
				else if (playSpeed < 0)
				{
					DecrementAnimationFrame();
				}

				// remove one frames worth of time
				timeAccumulator -= timePerFrame;
			}
		}// end "if playing" check
	}

	/// <summary>
	/// Unit-circle point at angle totalSeconds * speed radians; not called within this class.
	/// </summary>
	private static Vector2 MoveInCircle(FrameTime frameTime, float speed)
	{
		double rad = frameTime.totalSeconds * speed;
		float newX = (float)Math.Cos(rad);
		float newY = (float)Math.Sin(rad);
		return new Vector2(newX, newY);
	}

	/// <summary>
	/// A simple draw helper method that automatically uses the current state of this animation object -
	/// i.e. handles being played, paused, resets rollover to the first frame, etc...
	/// </summary>
	/// <param name="batch"></param>
	/// <param name="pos"></param>
	/// <param name="rotation"></param>
	/// <param name="origin"></param>
	/// <param name="scale"></param>
	/// <param name="color"></param>
	/// <param name="blendMode"></param>
	/// <param name="facingDirX"></param>
	public void Draw(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, BlendState blendMode, SpriteEffects facingDirX)
	{
        sharedData.Draw(batch, CurrentFrame, pos, rotation, origin, scale, color, blendMode, facingDirX);
	}

	public void DrawAdditive(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color)
	{
		sharedData.Draw(batch, CurrentFrame, pos, rotation, origin, scale, color, BlendState.Additive, SpriteEffects.None);
	}

	public void DrawAdditive(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, SpriteEffects facingDirX)
	{
		sharedData.Draw(batch, CurrentFrame, pos, rotation, origin, scale, color, BlendState.Additive, facingDirX);
	}

	public void Draw(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, SpriteEffects facingDirX)
	{
		sharedData.Draw(batch, CurrentFrame, pos, rotation, origin, scale, color, facingDirX);
	}

	public void Draw(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color)
	{
		sharedData.Draw(batch, CurrentFrame, pos, rotation, origin, scale, color, SpriteEffects.None);
	}

    /// <summary>
    /// Draws the current frame into a destination rectangle
    /// </summary>
    /// <param name="batch"></param>
    /// <param name="destRect"></param>
    /// <param name="rotation"></param>
    /// <param name="origin"></param>
    /// <param name="color"></param>
    public void Draw(SpriteBatch batch, Rectangle destRect, float rotation, Vector2 origin, Color color)
    {
        sharedData.Draw(batch, CurrentFrame, destRect, rotation, origin, color, BlendState.AlphaBlend, SpriteEffects.None);
    }
   
    /// <summary>
    /// Use DrawOfs when you want the player to draw some amount ahead or behind the current anim frame
    /// </summary>
    /// <param name="batch"></param>
    /// <param name="pos"></param>
    /// <param name="rotation"></param>
    /// <param name="origin"></param>
    /// <param name="scale"></param>
    /// <param name="color"></param>
    /// <param name="animOfs"></param>
    public void DrawOfs(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, int animOfs)
    {
        // Wraps both ways, e.g. frame 6 + 3 of 8 draws frame 1 and frame 1 - 3 draws frame 6.
        int drawFrame = ((CurrentFrame + animOfs) % NumFrames + NumFrames) % NumFrames;
        sharedData.Draw(batch, drawFrame, pos, rotation, origin, scale, color, SpriteEffects.None);
    }

    public void DrawNoBeginEnd(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color)
    {
        sharedData.DrawNoBeginEnd(batch, CurrentFrame, pos, rotation, origin, scale, color, BlendState.AlphaBlend, SpriteEffects.None);
    }

    public void DrawNoBeginEnd(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color,
        SpriteEffects effects)
    {
        sharedData.DrawNoBeginEnd(batch, CurrentFrame, pos, rotation, origin, scale, color, BlendState.AlphaBlend, effects);
    }
   
    public void DrawNoBeginEndAdditive(SpriteBatch batch, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, SpriteEffects effects)
    {
        sharedData.DrawNoBeginEnd(batch, CurrentFrame, pos, rotation, origin, scale, color, BlendState.Additive, effects);
    }

}
