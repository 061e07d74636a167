/*
 * Keeps a 2D camera's position, rotation and zoom, and raises a change flag whenever any of them
 * moves; only ResetChanged clears it. A separate focus point is clamped by SetFocusPos into a room
 * rectangle built from the static MoveMin, MoveMax, RoomBuffer and RoomStartPos. LockPos pulls a
 * world point back inside a screen-margin rectangle of the viewport. FreeFollow turns both clamps
 * off. Update only advances a screen shake: ShakeStart sets a velocity and a radius that shrinks
 * to zero over the shake time, and ShakeUpdate moves shakePos inside that radius, turns it back at
 * the edge and clears the shake when time runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

// The camera

    public class Camera2D
    {
        /// <summary>
        /// World offset of the view. LockPos subtracts it before zooming. MoveGeneral and ResetPos
        /// write it directly, so they skip the Position setter's equality check.
        /// </summary>
        private Vector2 positionValue;

        private bool isMovingUsingScreenAxis;
        private float rotationValue;
        private float zoomValue;

        static public Vector2 startOfs = new Vector2(100, 100);
        /// <summary>
        /// Screen margins in pixels for LockPos: the allowed rectangle runs from (100, 50) to
        /// (Width - 100, Height - 50) of the viewport.
        /// </summary>
        static float localBufferX = 100;
        static float localBufferY = 50;

        /// <summary>
        /// Every LockPos call overwrites these with the viewport margin rectangle. SetFocusPos
        /// declares locals of the same names, which hide these fields.
        /// </summary>
        static Vector2 localMoveMin = new Vector2(100, 100);
        static Vector2 localMoveMax = new Vector2(1000, 1000);

        /// <summary>
        /// Room limits for SetFocusPos. The buffer is divided by zoom, so a buffer of 100 at zoom 2
        /// trims 50 world units from each side.
        /// </summary>
        static Vector2 roomBuffer = Vector2.Zero;
        static Vector2 roomStartPos = Vector2.Zero;
        static Vector2 moveMin = new Vector2(0, 0);
        static Vector2 moveMax = new Vector2(1000, 1000);

        /// <summary>
        /// When true, LockPos also leaves its point untouched and returns false.
        /// </summary>
        static bool freeFollow = false;//if true dont bother clamping position

        /// <summary>
        /// Raised by the Position, Rotation and Zoom setters, MoveGeneral and ResetPos, and cleared
        /// only by ResetChanged.
        /// </summary>
        bool cameraChanged = false;

        enum STATES
        {
            STOPPED = 0,
            CHASE,
        }


        private STATES currentState;
        private STATES CurrentState
        {
            get { return currentState; }
            set
            {
                currentState = value;
            }
        }

        /// <summary>
        /// The setter raises the change flag only when the new value differs, so writing the same
        /// position every frame doesn't mark the camera changed.
        /// </summary>
        public Vector2 Position
        {
            get { return positionValue; }

            set
            {
                if (positionValue != value)
                {
                    cameraChanged = true;
                    positionValue = value;
                }
            }
        }

        //the positon the camera wants to be at, but might not be at if it is at the edge of the level
        public Vector2 FocusWorkingPos
        {
            get { return focusPos; }
        }

        public float Rotation
        {
            get { return rotationValue; }

            set
            {
                if (rotationValue != value)
                {
                    cameraChanged = true;
                    rotationValue = value;
                }
            }
        }

        /// <summary>
        /// SetFocusPos and LockPos divide by this value. ShakeStart skips its zoom scaling when it
        /// is zero.
        /// </summary>
        public float Zoom
        {
            get { return zoomValue; }

            set
            {
                if (zoomValue != value)
                {
                    cameraChanged = true;
                    zoomValue = value;
                }
            }
        }

        public bool IsChanged
        {
            get { return cameraChanged; }
        }

        public bool MoveUsingScreenAxis
        {
            get { return isMovingUsingScreenAxis; }
            set { isMovingUsingScreenAxis = value; }
        }

        static public Vector2 RoomBuffer
        {
            get { return roomBuffer; }
            set { roomBuffer = value; }
        }

        static public Vector2 RoomStartPos
        {
            get { return roomStartPos; }
            set { roomStartPos = value; }
        }

        static public Vector2 MoveMin
        {
            get { return moveMin; }
            set { moveMin = value; }
        }

        static public Vector2 MoveMax
        {
            get { return moveMax; }
            set { moveMax = value; }
        }

        static public bool FreeFollow
        {
            get { return freeFollow; }
            set { freeFollow = value; }
        }

        /// <summary>
        /// Offset and velocity inside the shake circle. They are kept apart from Position, and
        /// nothing in this class adds them to it.
        /// </summary>
        public Vector2 shakePos = Vector2.Zero;
        public Vector2 shakeVel = Vector2.Zero;
        float oldShakeDist = 0;

        static public float shakeSizeMult = 1;
        static public float shakeSpeedMult = 1;


        /// <summary>
        /// Shake state. shakeDist is the current radius, shakeDistChange is its change per step
        /// unit, and shakeTime is the time left.
        /// </summary>
        public float shakeSpeed = 0;
        public float shakeDist = 0;
        public float shakeDistChange = 0;
        public float shakeTime = 0;
        public bool isShaking = false;

        Vector2 focusPos = Vector2.Zero;

        public Camera2D()
        {
            // Zoom starts at 1, so the divisions in SetFocusPos and LockPos are well defined from
            // the start.
            zoomValue = 1.0f;
            rotationValue = 0.0f;
            positionValue = Vector2.Zero;

            focusPos = Vector2.Zero;
        }

        /// <summary>
        /// The flag stays set until this is called, however many updates pass in between.
        /// </summary>
        public void ResetChanged()
        {
            cameraChanged = false;
        }

        //Resets the camera to the start point
        public void ResetPos(Vector2 startPos)
        {
            // The focus is taken as given here, without the room clamp that SetFocusPos applies.
            focusPos = startPos;
            cameraChanged = true;
           
            // Written to the field directly, so the change flag is forced on the line above
            // instead of coming from the setter.
            positionValue = Vector2.Zero;
            ResetShaking();
        }



        /// <summary>
        /// Worked example: moveMin (0, 0), moveMax (1000, 1000), roomBuffer (100, 50), zoom 2 and
        /// roomStartPos (500, 0) give min (550, 25) and max (1450, 975). A request of (300, 1000)
        /// becomes (550, 975). Position and the change flag are untouched.
        /// </summary>
        public void SetFocusPos(Vector2 newFocusPos)
        {
            Vector2 localMoveMin = new Vector2(moveMin.X + (roomBuffer.X / zoomValue), moveMin.Y + (roomBuffer.Y / zoomValue)) + roomStartPos;
            Vector2 localMoveMax = new Vector2(moveMax.X - (roomBuffer.X / zoomValue), moveMax.Y - (roomBuffer.Y / zoomValue)) + roomStartPos;

            focusPos = newFocusPos;

            if (!freeFollow)
            {
                if (focusPos.X < localMoveMin.X)
                {
                    focusPos.X = localMoveMin.X;
                }

                if (focusPos.Y < localMoveMin.Y)
                {
                    focusPos.Y = localMoveMin.Y;
                }

                // The max checks run after the min checks, so if the buffer makes min exceed max,
                // the max wins.
                if (focusPos.X > localMoveMax.X)
                {
                    focusPos.X = localMoveMax.X;
                }

                if (focusPos.Y > localMoveMax.Y)
                {
                    focusPos.Y = localMoveMax.Y;
                }
            }
        }

        /// <summary>
        /// Subtracts dist from the position, so a move of (10, 0) shifts the X offset by -10. A
        /// zero vector leaves the change flag alone.
        /// </summary>
        public void MoveGeneral(Vector2 dist)
        {
            if (dist.X != 0 || dist.Y != 0)
            {
                cameraChanged = true;

                if (isMovingUsingScreenAxis)
                {
                    positionValue.X -= dist.X;
                    positionValue.Y -= dist.Y;
                }
                else
                {
                    positionValue.X -= dist.X;
                    positionValue.Y -= dist.Y;
                }
            }
        }

        /// <summary>
        /// Converts fixPos to screen space with (p - position) * zoom, clamps it into the margin
        /// rectangle, then converts it back. Example: viewport 1280x720, position zero, zoom 1: the
        /// point (1250, 30) becomes (1180, 50) and the method returns true.
        /// </summary>
        public bool LockPos(ref Vector2 fixPos, GraphicsDevice graphics)
        {
            localMoveMin = new Vector2(localBufferX, localBufferY);
            localMoveMax = new Vector2(graphics.Viewport.Width - localBufferX, graphics.Viewport.Height - localBufferY);

            bool locked = false;

            if (!freeFollow)
            {
                fixPos -= positionValue;
                fixPos *= zoomValue;

                if (fixPos.X < localMoveMin.X)
                {
                    fixPos.X = localMoveMin.X;
                    locked = true;
                }

                if (fixPos.Y < localMoveMin.Y)
                {
                    fixPos.Y = localMoveMin.Y;
                    locked = true;
                }

                if (fixPos.X > localMoveMax.X)
                {
                    fixPos.X = localMoveMax.X;
                    locked = true;
                }

                if (fixPos.Y > localMoveMax.Y)
                {
                    fixPos.Y = localMoveMax.Y;
                    locked = true;
                }

                fixPos /= zoomValue;
                fixPos += positionValue;
            }

            return locked;
        }

        /// <summary>
        /// Only the shake is advanced. Position, rotation and zoom change only through their
        /// setters and the move and reset calls.
        /// </summary>
        public void Update(FrameTime frameTime)
        {
            ShakeUpdate(frameTime);
        }


   
        public void ShakeStartSimple(System.Random rand, float newSpeed, float newDist, float newShakeTime)
        {
            // Each component falls in [-1, 1). A zero result skips the shake entirely, because
            // Normalize would have no direction to give.
            Vector2 newDir = 2 * (new Vector2((float)rand.NextDouble(), (float)rand.NextDouble())) - Vector2.One;

            if (newDir != Vector2.Zero)
            {
                newDir.Normalize();
                ShakeStart(newDir, newSpeed, newDist, newShakeTime);
            }
        }

        public void ShakeStart(Vector2 newDir, float newSpeed, float newDist, float newShakeTime)
        {
            // The radius is scaled by zoom, so the same shake covers the same world distance at
            // any zoom.
            if (zoomValue != 0)
            {
                newDist *= zoomValue;
            }

            // Because shakeDist shrinks while a shake runs, a smaller new shake can take over once
            // the old radius has decayed below it.
            if (newDist > shakeDist && newShakeTime > 0)//only change shake if the incoming is greater (doesnt keep overwriting) (as well as not a divide by zero)
            {
                shakeTime = newShakeTime;
                shakeDist = newDist;
                // Makes the radius reach zero exactly at the end. Example: dist 20 and time 0.5
                // give -40 per step unit.
                shakeDistChange = -newDist / newShakeTime;
                shakeSpeed = newSpeed;
                shakeVel = newSpeed * newDir;

                isShaking = true;

                oldShakeDist = 0;
            }
        }



        private void ResetShaking()
        {
            shakeDist = 0;
            shakePos = Vector2.Zero;
            isShaking = false;
        }

        /// <summary>
        /// Uses the step from GetStepHeroMod for the timer, the movement and the radius alike, so
        /// all three scale together.
        /// </summary>
        private void ShakeUpdate(FrameTime frameTime)
        {
            if (isShaking)
            {
                float modStep = frameTime.GetStepHeroMod();
                shakeTime -= modStep;

                if (shakeTime > 0)
                {
                    shakePos += modStep * shakeVel;
                    shakeDist += modStep * shakeDistChange;

                    float dist = shakePos.Length();
                    // Example: radius 10 with shakePos (12, 0) moves it to (10, 0) and sets the
                    // velocity to (-shakeSpeed, 0), heading back through the centre.
                    if (dist > shakeDist)
                    {
                        //put on edge of shake dist only
                        Vector2 dir = shakePos;
                        dir.Normalize();
                        shakePos = shakeDist * dir;

                        //and bounce off it (better than simple bounce)
                        shakeVel = -shakeSpeed * dir;
                    }

                    oldShakeDist = dist;
                }
                else
                {
                    // The shake ends when its time is spent, even if the offset is still away from
                    // the centre. The offset is zeroed at that point.
                    ResetShaking();
                }
            }
        }
    }
