/*
 * Two-state screen that steps through numbered pictures. TurnOn resets to picture 0, calls
 * PlayAnim and becomes ACTIVE; NextFrame and BackFrame turn the screen off when they step past
 * either end, while the Wrap variants cycle around. Update adds the frame step to both timers and
 * passes input to ActiveUpdate only while ACTIVE, and Draw darkens the screen and writes the
 * header only while ACTIVE.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class PictureScreenObj : MenuObj {
    protected enum STATES {
        INACTIVE,
        ACTIVE,
    }

    protected STATES currentState;
    protected STATES CurrentState {
        get { return currentState; }
        // Setting the state restarts the state timer, so CurrentStateTime counts from the latest
        // assignment.
        set {
            currentStateTime = 0;
            currentState = value;
            switch (currentState) {
                case STATES.ACTIVE:
                    break;
            }
        }
    }

    string headerStr = "";

    protected float playSpeed = 1f;
    SpriteFont spriteFont;
    protected int oldIndex = 0;
    protected int selectionIndex = 0;
    protected int selectionMax = 1;
    protected float currentImageTime = 0;
    protected float fadeTime = 0.5f;

    protected Texture2D hudBackTexture;

    public PictureScreenObj(PorkGame newGame) {
        game = newGame;
    }

    /// <summary>
    /// Keeps the font used by Draw; no texture is loaded here.
    /// </summary>
    public virtual void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics) {
        spriteFont = newFont;
    }

    public virtual void TurnOn() {
        currentImageTime = 0;

        // No previous picture exists yet, shown by -1.
        oldIndex = -1;
        selectionIndex = 0;
        PlayAnim(selectionIndex, playSpeed);

        CurrentState = STATES.ACTIVE;
    }

    public virtual void NextFrame() {
        currentImageTime = 0;

        oldIndex = selectionIndex;
		selectionIndex++;
		// At the end the screen goes INACTIVE with selectionIndex equal to selectionMax.
		if (selectionIndex < selectionMax)
		{
			PlayAnim(selectionIndex, playSpeed);
		} else {
            CurrentState = STATES.INACTIVE;
		}
	}

    public virtual void BackFrame() {
        currentImageTime = 0;

        oldIndex = selectionIndex;
		// Stepping back from 0 leaves selectionIndex at -1 and turns the screen off.
		selectionIndex--;
		if (selectionIndex >=0)
		{
            PlayAnim(selectionIndex, playSpeed);
		} else {
            CurrentState = STATES.INACTIVE;
		}
	}

    public virtual void NextFrameWrap() {
        currentImageTime = 0;

        oldIndex = selectionIndex;
		selectionIndex++;
		if (selectionIndex < selectionMax)
		{
			PlayAnim(selectionIndex, playSpeed);
		} else {
            // Stepping past the last picture returns to 0; with selectionMax 1 the same picture is
            // played again.
            selectionIndex = 0;
            PlayAnim(selectionIndex, playSpeed);
		}
	}

    public virtual void BackFrameWrap() {
        currentImageTime = 0;

        oldIndex = selectionIndex;
		selectionIndex--;
		if (selectionIndex >=0)
		{
            PlayAnim(selectionIndex, playSpeed);
		} else {
            // From 0 the index wraps to the last picture.
            selectionIndex = selectionMax - 1;
            PlayAnim(selectionIndex, playSpeed);
		}
	}

    public void TurnOff() {
        CurrentState = STATES.INACTIVE;
    }

    public bool Active() {
        return currentState != STATES.INACTIVE;
    }

    public virtual void ActiveUpdate(FrameTime frameTime, GamePadState[] oldPads, GamePadState[] pads) {

    }


    public void Update(FrameTime frameTime, GamePadState[] oldPads, GamePadState[] pads) {
        base.Update(frameTime);
        // The timer for the current picture keeps growing while the screen is off and is zeroed on
        // each step.
        currentStateTime += frameTime.GetStepNoMod();
        currentImageTime += frameTime.GetStepNoMod();

        switch (currentState) {
            case STATES.INACTIVE:
                break;
            case STATES.ACTIVE:
                ActiveUpdate(frameTime, oldPads, pads);
                break;
        }
    }

    public override void Draw(SpriteBatch batch) {
        switch (currentState) {
            case STATES.ACTIVE:

                GraphicsDevice graphics = game.GraphicsDevice;

                DrawShadedOverlay(game.graphics, batch);

                Vector2 curPos = Vector2.Zero;

                // Header sits a quarter of the way across and down the viewport, offset one pixel
                // by Vector2.One.
                curPos = new Vector2(
                    graphics.Viewport.X + graphics.Viewport.Width * 0.25f
               , graphics.Viewport.Y + graphics.Viewport.Height * 0.25f);

                ShadowDrawString(batch, spriteFont, headerStr, curPos + Vector2.One, Vector2.One, Color.White);

                curPos += new Vector2(-50, 50);

                break;
        }
    }

}
