/*
 * Holds the game's time scale and per-frame step. Update(GameTime) stores the frame's elapsed
 * seconds, adds them to totalSeconds and lets ReachRealTime ramp slow motion back toward realTime.
 * Callers then read GetStep, GetStepNoMod or GetStepHeroMod to scale movement. Pause, the slow-mo
 * starters and step mode all work by changing speedMod, the flags or elapsedSeconds, so these must
 * be set before the frame's steps are read.
 */
using Microsoft.Xna.Framework;

namespace Porkerpillar
{
    public class FrameTime
    {
        public float SpeedModEffective
        {
            get { return speedMod*debugSpeedMod; }
        }

        public bool Paused
        {
            get { return paused; }
        }

        public bool StepMode
        {
            get { return stepMode; }
        }

        /// <summary>
        /// if 0 speed is active
        /// </summary>
        public bool ZeroSpeedActive
        {
            get { return zeroSpeedActive; }
        }

        /// <summary>
        /// Saves speedMod before zeroing it so Unpause can restore the exact pre-pause value, even
        /// mid-ramp; while paused, ReachRealTime and the slow-mo starters do nothing.
        /// </summary>
        public void Pause()
        {
            if (!paused)
            {
                oldSpeedMod = speedMod;
                paused = true;
                speedMod = 0;
            }
        }
        public void Unpause()
        {
            if (paused)
            {
                speedMod = oldSpeedMod;
                paused = false;
            }
        }
        static private float slowMoReturnTime = 0.4f;

        static private float slowMoStart = 0.05f;
        static private float superSlowMoStart = 0.01f;
        static private float heroSpeedMod = 0.1f;

        /// <summary>
        /// Clearing stepsRemaining means frames freeze immediately until ProgressStepCount grants
        /// steps.
        /// </summary>
        public void EnterStepMode()
        {
            if (!stepMode)
            {
                stepsRemaining = 0;
                stepMode = true;
            }
        }
        public void ExitStepMode()
        {
            if (stepMode)
            {
                stepMode = false;
            }
        }
        /// <summary>
        /// sets the number of steps remaining
        /// </summary>
        /// <param name="newCount">amount of steps</param>
        public void ProgressStepCount(int newCount)
        {
            stepsRemaining = newCount;
        }

        public float GetStepNoMod()
        {
            return (elapsedSeconds*debugSpeedMod);
        }

        public float GetStep()
        {
            return (speedMod*debugSpeedMod)*elapsedSeconds;
        }

        /// <summary>
        /// In normal slow motion the hero recovers a tenth of the slowed portion: at speedMod 0.05
        /// the effective rate is 0.1*0.95+0.05 = 0.145. This branch scales by speedMod alone, not
        /// debugSpeedMod. Super slow motion, pause and debug slow motion fall back to the plain
        /// GetStep value.
        /// </summary>
        public float GetStepHeroMod()
        {
            if (!paused && slowMoActive && !slowMoDebugActive)
            {
                if (superSlowMoActive)
                {
                    return (speedMod*debugSpeedMod)*elapsedSeconds;
                }
                else
                {
                    //apply heroSpeed up multiplier only to amount that is slowed, so 1-speedMod
                    float effectiveSpeedMod = (heroSpeedMod*(1 - speedMod) + speedMod);
                    return effectiveSpeedMod*elapsedSeconds;
                }
                
            }
            return (speedMod*debugSpeedMod)*elapsedSeconds;
        }

        /// <summary>
        /// Raises speedMod by 0.4*realTime per second, so from 0.05 at 60fps it gains about 0.0067
        /// a frame and reaches 1.0 after about 2.4 seconds. Overshoot is clamped and both slow-mo
        /// flags are cleared.
        /// </summary>
        public void ReachRealTime()
        {
            if (!paused)
            {
                if (!slowMoDebugActive && slowMoActive)
                {
                    speedMod += elapsedSeconds * slowMoReturnTime * realTime;
                    if (speedMod > realTime)
                    {
                        speedMod = realTime;
                        slowMoActive = false;
                        superSlowMoActive = false;
                    }
                }                
            }
        }
        
        /// <summary>
        /// Uses superSlowMoStart directly, not scaled by realTime, and ramps back at the same rate:
        /// about 2.5 seconds from 0.01.
        /// </summary>
        public bool StartSuperSlowMo()
        {
            if (!paused && !slowMoDebugActive)
            {
                slowMoActive = true;
                superSlowMoActive = true;
                zeroSpeedActive = false;
                speedMod = superSlowMoStart;
                return true;
            } else return false;
        }

        public bool StartSlowMo()
        {
            if (!paused && !slowMoDebugActive)
            {
                slowMoActive = true;
                superSlowMoActive = false;
                zeroSpeedActive = false;
                speedMod = realTime * slowMoStart;
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Clears slowMoActive, so ReachRealTime never ramps out of zero speed and StopSlowMo
        /// leaves it in place; another starter or Reset must change speedMod.
        /// </summary>
        public bool StartZeroSpeed()
        {
            if (!paused && !slowMoDebugActive)
            {
                slowMoActive = false;
                zeroSpeedActive = true;
                superSlowMoActive = false;
                speedMod = 0;
                return true;
            }
            else return false;
        }


        /// <summary>
        /// Snaps straight to full speed instead of ramping, and only while slowMoActive is set.
        /// </summary>
        public void StopSlowMo()
        {
            if (slowMoActive)
            {
                slowMoActive = false;
                zeroSpeedActive = false;
                superSlowMoActive = false;
                speedMod = 1;
            }
        }

        public bool StartDebugSlowMo()
        {
            if (!paused)
            {
                slowMoDebugActive = true;
                debugSpeedMod = slowMoStart;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Leaves step mode, stepsRemaining and debugSpeedMod as they were.
        /// </summary>
        public void Reset()
        {
            paused = false;
            slowMoActive = false;
            zeroSpeedActive = false;
            superSlowMoActive = false;
            slowMoDebugActive = false;
            speedMod = 1;
        }

        public void Update(GameTime gameTime)
        {
           // Outside step mode time always advances; in step mode each Update uses one granted
           // step, so ProgressStepCount(3) lets exactly three frames through.
           if (!stepMode || stepsRemaining > 0) // any amount of steps
            {
                elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
                totalSeconds += elapsedSeconds;
                ReachRealTime();
                if (stepMode)
                {
                    stepsRemaining--;
                }
            }
            else
            {
                // With zero elapsed time, every GetStep variant returns 0 and totalSeconds stops,
                // freezing the frame.
                elapsedSeconds = 0f;
            }
        }



    
        private float oldSpeedMod = 1;
        public float speedMod = 1;

        public float debugSpeedMod = 1; //slow mo menu speed

        public float elapsedSeconds = 0; //how long between frames
        public float totalSeconds = 0;

        protected bool paused = false;
        protected int stepsRemaining = 0;
        protected bool stepMode = false;


        public bool slowMoActive = false;
        public bool superSlowMoActive = false;
        private bool zeroSpeedActive = false;

        public bool slowMoDebugActive = false;

        public float avgMs = 30f;

        public static float realTime = 1.0f; //time at 1.0f speed (no changes in speed)
        public static float fakeMs = 16f; //what ms this machine is thinking that it's running at
        // 60fps = 16.667 ms/frame
        // 59fps = 16.949 ms/frame
        // 58fps = 17.241 ms/frame
        // 57fps = 17.544 ms/frame
        // 30fps = 33.333 ms/frame
        // 29fps = 34.483 ms/frame
        // 28fps = 35.714 ms/frame
        // 27fps = 37.037 ms/frame
        // 26fps = 38.462 ms/frame
    }
}
