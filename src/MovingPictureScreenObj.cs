/*
 * Paged full-screen picture viewer with two states. TurnOn starts at page 0 and becomes ACTIVE;
 * the step methods move selectionIndex and call PlayAnim for the new page, and the non-wrapping
 * ones switch the screen off past either end. Update advances both timers every frame but calls
 * the overridable ActiveUpdate only while ACTIVE, and Draw shades the screen and prints the header
 * only while ACTIVE.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class MovingPictureScreenObj : MenuObj {
    protected enum STATES {
        INACTIVE,
        ACTIVE,
    }

    protected STATES currentState;
    protected STATES CurrentState {
        get { return currentState; }
        // Any assignment, even of the same state, restarts currentStateTime.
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
    protected Texture2D hudTopTexture;

    public MovingPictureScreenObj(PorkGame newGame) {
        game = newGame;
    }

    public virtual void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics) {
        spriteFont = newFont;

        hudBackTexture = content.Load<Texture2D>("menus/menu_bigframe");
        hudTopTexture = content.Load<Texture2D>("menus/menu_bigframe_top");
    }

    public virtual void TurnOn() {
        currentImageTime = 0;

        // -1 marks that no page came before; PlayAnim runs before the state turns ACTIVE.
        oldIndex = -1;
        selectionIndex = 0;
        PlayAnim(selectionIndex, playSpeed);

        CurrentState = STATES.ACTIVE;
    }

    public virtual void NextFrame() {
        currentImageTime = 0;

        oldIndex = selectionIndex;
		selectionIndex++;
		// Past the last page the screen turns off and the index is left one past the end: with
		// selectionMax 1, index 0 steps to 1 and the screen goes INACTIVE.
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
		selectionIndex--;
		// From page 0 the index is left at -1 and the screen turns off.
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
            // With selectionMax 3, index 2 steps to 3 and wraps to 0.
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
            // From page 0 the index wraps to selectionMax - 1.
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
        // Both timers run even while INACTIVE; only ActiveUpdate depends on the state.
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

                // A quarter of the viewport in from its origin: on a 1280 by 720 viewport at 0,0
                // this is 320,180, and the header is drawn one pixel further, at 321,181.
                curPos = new Vector2(
                    graphics.Viewport.X + graphics.Viewport.Width * 0.25f
               , graphics.Viewport.Y + graphics.Viewport.Height * 0.25f);

                ShadowDrawString(batch, spriteFont, headerStr, curPos + Vector2.One, Vector2.One, Color.White);

                curPos += new Vector2(-50, 50);

                break;
        }
    }

}
