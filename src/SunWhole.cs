/*
 * Builds the background sun from three parts, which LoadContent creates and launches around the
 * centre of the target resolution. Update advances all three, and Draw paints disc, rays and then
 * body, so the body ends up on top. LoadContent must run before Update or Draw, since the parts
 * are created there.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class SunWhole : GameObj
{
    private SunBody sunBody;
    private SunRays sunRays;
    private SunDisc sunDisc;

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        // Body and disc sit 35 units above the screen centre; the rays stay at the centre, shifted
        // 1 pixel left.
        float sunOffsetHeight = 35;

        base.LoadContent(content, newGame);

        sunBody = new SunBody();
        sunBody.LoadContent(content, newGame);
        sunBody.Launch(new Vector2(PorkGame.targetGraphicsWidth / 2,PorkGame.targetGraphicsHeight/2 -sunOffsetHeight));

        sunRays = new SunRays();
        sunRays.LoadContent(content, newGame);
        sunRays.Launch(new Vector2(PorkGame.targetGraphicsWidth / 2-1, PorkGame.targetGraphicsHeight / 2 ));

        sunDisc = new SunDisc();
        sunDisc.LoadContent(content, newGame);
        sunDisc.Launch(new Vector2(PorkGame.targetGraphicsWidth / 2, PorkGame.targetGraphicsHeight / 2 -sunOffsetHeight));
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        sunBody.Update(frameTime);
        sunRays.Update(frameTime);
        sunDisc.Update(frameTime);
    }

    public override void Draw(SpriteBatch batch)
    {
        base.Draw(batch);

        sunDisc.Draw(batch);
        sunRays.Draw(batch);
        sunBody.Draw(batch);
    }
}
