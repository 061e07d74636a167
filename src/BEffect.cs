/*
 * Draws one textured rectangle through a BasicEffect, and the rectangle can be rotated, mirrored
 * and moved by a camera offset. InitGraphics must run first: it loads the texture, builds the
 * effect and creates a six-vertex buffer. Draw then rebuilds the vertices from the position, size,
 * angle and camera values before every draw. The vertex array and vertex declaration are static
 * and shared by all instances, while each instance owns its effect and buffer. For that reason
 * SetVerts fills the shared array and copies it into this instance's buffer straight away.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


public class BEffect
{
    protected VertexBuffer vertexBuffer;
    public BasicEffect basicEffect;
    protected Texture2D texture;

    /// <summary>
    /// Before InitializeEffect has run, setting this only stores the texture; afterwards it is also
    /// pushed to the effect.
    /// </summary>
    public Texture2D Texture
    {
        get
        {
            return texture;
        }
        set
        {
            texture = value;
            if (basicEffect != null)
            {
                basicEffect.Texture = texture;
            }
        }
    }

    protected Blend blendMode = Blend.SourceAlpha;

    protected Vector2 pos = new Vector2(0, 0);
    protected float depth = 1.0f;

    protected Vector2 halfSize = new Vector2(10, 100);

    protected int xDir = 1;
    protected int yDir = 1;

    /// <summary>
    /// Mirroring factor used only for texture coordinates in SetVerts: 1 maps the texture as is and
    /// -1 flips it left to right. Other values push the coordinates past 0..1; for example 2 gives
    /// -0.5 to 1.5.
    /// </summary>
    public int Horiz
    {
        get
        {
            return xDir;
        }
        set
        {
            xDir = value;
        }
    }

    /// <summary>
    /// Same as Horiz for the vertical axis; -1 flips the texture top to bottom.
    /// </summary>
    public int Vertical
    {
        get
        {
            return yDir;
        }
        set
        {
            yDir = value;
        }
    }

    public static bool beginEffectOn = false;

    public float alpha = 1.0f;
    public Vector3 color = Vector3.One;
    public float angle = 0;

    protected static VertexPositionColorTexture[] quadVertices = null;

    public static VertexDeclaration basicEffectVertexDeclaration = null;

    public static EffectPass effectPass = null;

    /// <summary>
    /// LoadTexture skips loading while a texture is set, so the field is cleared first to force a
    /// new load. basicEffect is used without a check, so InitializeEffect must already have run.
    /// </summary>
    public void ReloadTexture(GraphicsDeviceManager graphics, ContentManager Content, string newFilePath)
    {
        texture = null;
        LoadTexture(graphics, Content, newFilePath);
        basicEffect.Texture = texture;
    }

    /// <summary>
    /// With a ContentManager the path is a content asset name. With null it is a file path, read
    /// through a stream that is closed once the texture is built.
    /// </summary>
    public void LoadTexture(GraphicsDeviceManager graphics, ContentManager contentMan, string newFilePath)
    {
        if (texture == null)
        {
            if (contentMan != null)
            {
                texture = contentMan.Load<Texture2D>(newFilePath);
            }
            else
            {
                texture = new Texture2D(graphics.GraphicsDevice,
                        256, 256, true, SurfaceFormat.Color);
                using (Stream fsstr = new FileStream(newFilePath, FileMode.Open))
                {
                    texture = Texture2D.FromStream(graphics.GraphicsDevice, fsstr);
                }
            }
        }
   }

    /// <summary>
    /// Each call creates a new BasicEffect. Draw overwrites Alpha and DiffuseColor from the public
    /// fields on every draw.
    /// </summary>
    public void InitializeEffect(GraphicsDeviceManager graphics, ContentManager Content, string newFilePath, Matrix worldMatrix, Matrix viewMatrix, Matrix projectionMatrix)
    {
        LoadTexture(graphics, Content, newFilePath);

        // Create a BasicEffect, which will be used to render the primitive.
        if (basicEffectVertexDeclaration == null)
        {
            basicEffectVertexDeclaration = new VertexDeclaration(VertexPositionColorTexture.VertexDeclaration.GetVertexElements());
        }

        basicEffect = new BasicEffect(graphics.GraphicsDevice);

        // Let BasicEffect know our texture.
        basicEffect.Alpha = alpha;
        basicEffect.DiffuseColor = new Vector3(1, 1, 1);
        basicEffect.Texture = texture;
        basicEffect.TextureEnabled = true;

        basicEffect.World = worldMatrix;
        basicEffect.View = viewMatrix;
        basicEffect.Projection = projectionMatrix;
    }


    /// <summary>
    /// Must run before SetVerts or Draw, which use quadVertices and vertexBuffer without null
    /// checks. The closing SetVerts call overwrites every placeholder vertex and fills the buffer
    /// once.
    /// </summary>
    public void InitGraphics(GraphicsDeviceManager graphics, ContentManager Content, string newFilePath, Matrix worldMatrix, Matrix viewMatrix, Matrix projectionMatrix)
    {
        InitializeEffect(graphics, Content, newFilePath, worldMatrix, viewMatrix, projectionMatrix);

        if (quadVertices == null)
        {
            quadVertices = new VertexPositionColorTexture[6];
            for (int i = 0; i < quadVertices.Length; i++)
            {
                quadVertices[i] = new VertexPositionColorTexture(Vector3.One, Color.White, Vector2.Zero);
            }
        }

        if (vertexBuffer == null)
        {
            vertexBuffer = new VertexBuffer(graphics.GraphicsDevice, typeof(VertexPositionColorTexture), quadVertices.Length, BufferUsage.None);
        }
        SetVerts(Vector2.Zero, 1.0f);
    }

    /// <summary>
    /// Rotates about the Z axis; with angle π/2 (cos 0, sin 1), the point (10, 0) becomes (0, 10).
    /// </summary>
    protected Vector3 Rotate(Vector3 vec, float cos, float sin)
    {
        Vector3 result = new Vector3();

        result.X = (cos * vec.X) - (sin * vec.Y);
        result.Y = (sin * vec.X) + (cos * vec.Y);
        result.Z = vec.Z;

        return result;
    }

    protected Vector3 Scale(Vector3 vec, Vector2 ofsPos, float scale)
    {
        Vector3 result = new Vector3();

        result.X = (scale * vec.X);
        result.Y = (scale * vec.Y);
        result.Z = vec.Z;

        return result;
    }

    /// <summary>
    /// Builds the quad around its centre and rotates it there, then moves it by pos plus the offset
    /// and finally zooms. Because zoom comes last, it also scales the distance from the origin.
    /// Example: halfSize (10, 100), angle 0, pos (0, 0), ofsPos (5, 0), depth 1 and zoom 2 put
    /// corner v1 at (-5, 100) before the zoom and at (-10, 200) after it.
    /// </summary>
    public virtual void SetVerts(Vector2 ofsPos, float zoom)
    {
        // A depth of 0.5 moves the quad by only half the offset passed in.
        ofsPos *= depth;

        Vector3 v1 = new Vector3(-halfSize.X, halfSize.Y, 0);
        Vector3 v2 = new Vector3(-halfSize.X, -halfSize.Y, 0);
        Vector3 v3 = new Vector3(halfSize.X, halfSize.Y, 0);
        Vector3 v4 = new Vector3(halfSize.X, -halfSize.Y, 0);

        float cos = (float)Math.Cos(angle);
        float sin = (float)Math.Sin(angle);

        v1 = Rotate(v1, cos, sin);
        v2 = Rotate(v2, cos, sin);
        v3 = Rotate(v3, cos, sin);
        v4 = Rotate(v4, cos, sin);

        v1.X = v1.X + pos.X + ofsPos.X;
        v1.Y = v1.Y + pos.Y + ofsPos.Y;

        v2.X = v2.X + pos.X + ofsPos.X;
        v2.Y = v2.Y + pos.Y + ofsPos.Y;

        v3.X = v3.X + pos.X + ofsPos.X;
        v3.Y = v3.Y + pos.Y + ofsPos.Y;

        v4.X = v4.X + pos.X + ofsPos.X;
        v4.Y = v4.Y + pos.Y + ofsPos.Y;

        v1 = Scale(v1, ofsPos, zoom);
        v2 = Scale(v2, ofsPos, zoom);
        v3 = Scale(v3, ofsPos, zoom);
        v4 = Scale(v4, ofsPos, zoom);

        // With xDir and yDir both 1, t1 to t4 are (0,0), (1,0), (0,1) and (1,1); an xDir of -1
        // swaps the left and right columns.
        Vector2 t1 = new Vector2(-.5f * xDir + .5f, -.5f * yDir + .5f);
        Vector2 t2 = new Vector2( .5f * xDir + .5f, -.5f * yDir + .5f);
        Vector2 t3 = new Vector2(-.5f * xDir + .5f,  .5f * yDir + .5f);
        Vector2 t4 = new Vector2( .5f * xDir + .5f,  .5f * yDir + .5f);

        // The two triangles v1-v2-v3 and v2-v4-v3 cover the rectangle; v1 is the -X,+Y corner and
        // v4 the +X,-Y corner.
        quadVertices[0].Position = v1;
        quadVertices[0].TextureCoordinate = t1;

        quadVertices[1].Position = v2;
        quadVertices[1].TextureCoordinate = t3;

        quadVertices[2].Position = v3;
        quadVertices[2].TextureCoordinate = t2;

        quadVertices[3].Position = v2;
        quadVertices[3].TextureCoordinate = t3;

        quadVertices[4].Position = v4;
        quadVertices[4].TextureCoordinate = t4;

        quadVertices[5].Position = v3;
        quadVertices[5].TextureCoordinate = t2;

        vertexBuffer.SetData<VertexPositionColorTexture>(quadVertices);
    }

    public void SetSizeToTextureSize()
    {
        // Needs a loaded texture; a 256 by 128 texture gives halfSize (128, 64).
        halfSize = new Vector2(.5f * texture.Width, .5f * texture.Height);
    }
    public Vector2 HalfSize
    {
        get
        {
            return halfSize;
        }
        set
        {
            halfSize = value;
        }
    }
    public Vector2 Pos
    {
        get
        {
            return pos;
        }
        set
        {
            pos = value;
        }
    }

    public float Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
        }
    }


    public static void ResetGraphics(GraphicsDeviceManager graphics, VertexBuffer buffer)
    {
        // With culling off, the quad still shows when its winding is reversed, for example by a
        // negative zoom.
        graphics.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
        graphics.GraphicsDevice.SetVertexBuffer(buffer);
    }

    public void Draw(GraphicsDeviceManager graphics, Vector2 camPos, float camZoom)
    {
        // The buffer is filled before it is bound, since a buffer set on the device takes no data.
        SetVerts(camPos, camZoom);
        ResetGraphics(graphics, vertexBuffer);

        graphics.GraphicsDevice.SetVertexBuffer(vertexBuffer);
        basicEffect.Alpha = alpha;
        basicEffect.DiffuseColor = color;

        foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
        {
            pass.Apply();

            // Two triangles from the list use all six vertices in the buffer.
            graphics.GraphicsDevice.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
        }
    }
}
