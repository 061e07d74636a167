using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Owns the whole body: it launches the tail, middle parts, legs and head, drives their update and
/// draw order, and keeps a verlet chain that positions the middle parts that have no legs.
/// </summary>
public class Caterpillar : GameObj
{
    // ----------------------------------------------------------------------
    // Public Static Members
    // ----------------------------------------------------------------------

    public static int groupCount = 5;                   // How many groups (segments) does this caterpillar have?  
    public static int partCountInGroup = 3;             // How many body parts are there per group?
    /// <summary>
    /// With 5 groups of 3 parts this becomes 14; CaterMiddle.partList is read from index 0 up to
    /// and including this value.
    /// </summary>
    public static int partIndexFarRight = 0;            // Calculated on load...  Index of CaterBodyDraw[] for far right end

    public static Vector2 bodyOffset = new Vector2(0, 80);
    public static Vector2 backLegOffset = new Vector2(5, -5);
    public static Vector2 frontLegOffset = new Vector2(-15, -5);
    public static Vector2 endOffset = new Vector2(0, -10);
    public static Vector2 headOffset = new Vector2(0, -5);
    public static Vector2 tailOffset = new Vector2(-40, 5);


    // Verlet num per group
    public static int verletSegmentNum = 2;
    /// <summary>
    /// Set in VerletInitPoints as the part spacing divided by verletSegmentNum, so two neighbouring
    /// parts are verletSegmentNum segments apart.
    /// </summary>
    public static float verletSegmentLength;    // Calculated on load...
    /// <summary>
    /// Sized so each of the 15 body parts gets verletSegmentNum points, minus the overhang past the
    /// last part: 2 * 5 * 3 - 2 + 1 = 29 points, the last one sitting exactly on the far right
    /// part.
    /// </summary>
    public static Vector2[] verletPoints = new Vector2[verletSegmentNum * groupCount * partCountInGroup - verletSegmentNum + 1];
    public static Vector2[] verletPointsOld = new Vector2[verletSegmentNum * groupCount * partCountInGroup - verletSegmentNum + 1];
    public static Vector2 verletGrav = new Vector2(0, 100);
    public static float verletDamping = 0.95f;


    // Current state
    enum STATES     { SLEEPING, IDLE, SAD };
    STATES currentState;
    /// <summary>
    /// Setting the state always resets currentStateTime and forwards the new state to the head,
    /// even when the value is unchanged; the public Set methods guard against repeats.
    /// </summary>
    STATES CurrentState
    {
        get { return currentState; }
        set 
        {
            currentState = value;
            currentStateTime = 0.0f;

            switch (currentState)
            {
                case STATES.SLEEPING:
                    CaterHead.partList[0].GoToSleep();
                    break;

                case STATES.SAD:
                    CaterHead.partList[0].SetSad();
                    break;

                case STATES.IDLE:
                    CaterHead.partList[0].SetIdle();
                    break;
            }
        }
    }


    // Cycle through these groups to set colors
    Vector3[] groupColors = new Vector3[]
    {
        new Vector3(239, 159, 248),
        new Vector3(119, 254, 206),
        new Vector3(255, 216, 80),

        new Vector3(254, 119, 172),
        new Vector3(124, 254, 126),
    };



    // ----------------------------------------------------------------------
    // Private Members
    // ----------------------------------------------------------------------

    float currentStateTime = 0.0f;
    Vector2 defaultPos;
    public float bodyDefaultPosY = 0;



    // ----------------------------------------------------------------------
    // Public Methods
    // ----------------------------------------------------------------------

    /// <summary>Basic constructor</summary>
    public Caterpillar()
    {
        // Calculate
        partIndexFarRight = (groupCount * partCountInGroup) - 1;
    }


    /// <summary>Initialize verlet points</summary>
    void VerletInitPoints()
    {
        // Calculate where the middle starts
        Vector2 verletAt = new Vector2((PorkGame.targetGraphicsWidth / 2), PorkGame.targetGraphicsHeight / 2);
        // Shifts the start left by half the body (15 / 2 = 7 in integer division, times the part
        // spacing) so the chain is roughly centred on screen.
        verletAt.X -= ((groupCount * partCountInGroup) / 2) * CaterPart.partWidthPlacement;

        // Calculate segment length for verlet
        verletSegmentLength = CaterPart.partWidthPlacement / verletSegmentNum;

        // Go through and set up all of the verlet points
        for (int n = 0; n < verletPoints.Length; n++)
        {
            // Current point
            verletPoints[n] = verletAt;

            // Old point
            verletPointsOld[n] = verletAt;
            
            // Move foward one segment
            verletAt.X += verletSegmentLength;
        }
    }

    /// <summary>Pull verlet points back to their segment lengths</summary>
    void VerletHandleConstraints()
    {
        int segmentsAheadMax = 3;
        int segmentsAheadCurrent = 1;
        int maxPoints = verletPoints.Length;

        // Runs three relaxation passes; pass q compares a point only with its immediate neighbour
        // because segmentsAheadCurrent never grows past 1.
        for (int q = 0; q < segmentsAheadMax; q++)
        {
            for (int n = 0; n < verletPoints.Length; n++)
            {
                // Total length
                float length = 0.0f;
                
                // The rest length accumulates by one segment per neighbour step, so a neighbour k
                // points ahead is held to k segment lengths.
                for (int neighboor = 1; neighboor < segmentsAheadCurrent + 1; neighboor++)
                {
                    // Find neighboor
                    int i = n + neighboor;
                    
                    // Make sure it's valid
                    if (i >= maxPoints)
                    {
                        // Make sure this is done
                        i = maxPoints;
                    }
                    else
                    {
                        // Calculate a difference
                        Vector2 diff = Vector2.One;
                        
                        // Increase the length
                        length += verletSegmentLength;
                        
                        // Find the difference between the points
                        diff = verletPoints[n] - verletPoints[i];

                        // Find the length between the points
                        float diffLen = diff.Length();          // Current length

                        // Make sure there was movement
                        if (diffLen > 0.0f)
                        {
                            // Find the length to remove, the amount this point has moved
                            float amountToRemove = (diffLen - length) / diffLen;

                            // Remove full amount from current (to be pulled)
                            verletPoints[n] -= diff * 0.5f * amountToRemove;

                            // Add full amount to other
                            verletPoints[i] += diff * 0.5f * amountToRemove;
                        }
                    }
                }
            }
        }        
    }

    /// <summary>Verlet physics functions</summary>
    void VerletUpdatePoints(float timestepSeconds)
    {
        // Constrain update to any assumed timestep
        Vector2 grav = verletGrav * timestepSeconds * timestepSeconds;
        
        // Do a central update
        int segmentAccumulation = 0;
        // Each verlet point whose index is a multiple of verletSegmentNum lines up with one middle
        // part; middleIndex walks those parts in step.
        int middleIndex = 0;

        // Go through all of the points
        for (int n = 0; n < verletPoints.Length; n++)
        {
            // Save current position
            Vector2 newPoint = verletPoints[n];
            
            // Calculate velocity
            Vector2 velocity = verletPoints[n] - verletPointsOld[n] + grav;

            // Add velocity to the current point
            verletPoints[n] += velocity * verletDamping;
            
            // Save current position
            verletPointsOld[n] = newPoint;
            
            // This point having legs?
            if (segmentAccumulation == 0)
            {
                // Point at some legs?
                if (CaterMiddle.partList[middleIndex].hasLegs)
                {
                    // Update point
                    verletPoints[n] = CaterMiddle.partList[middleIndex].Pos;
                    // Legged parts act as pinned anchors: the point is snapped to the part and its
                    // old position set equal, so it carries no velocity into the next step.
                    verletPointsOld[n] = verletPoints[n];
                }

                // Next part in middle list
                middleIndex++;
            }
            
            // Move down segment accumulation
            segmentAccumulation++;
            
            // If it's reached the max segments, reset it to 0
            if (segmentAccumulation >= verletSegmentNum)
            {
                segmentAccumulation = 0;
            }
        }

        // Ends update

        // Head update
        Vector2 newPoint2 = CaterMiddle.partList[0].Pos;
        // The first verletSegmentNum points are pinned onto the line between parts 0 and 1, so the
        // head end never sags; with 2 segments these sit at t = 0 and t = 0.5.
        for (int n = 0; n < verletSegmentNum; n++)
        {
            // Lerp point
            newPoint2 = Vector2.Lerp(CaterMiddle.partList[0].Pos, CaterMiddle.partList[1].Pos, (float)(n) / (float)(verletSegmentNum));

            // Save
            verletPoints[n] = newPoint2;
            verletPointsOld[n] = verletPoints[n];
        }

        // Tail update
        for (int n = 0; n < verletSegmentNum + 1; n++)
        {
            // Lerp point
            newPoint2 = Vector2.Lerp(CaterMiddle.partList[partIndexFarRight - 1].Pos, CaterMiddle.partList[partIndexFarRight].Pos, (float)(n) / (float)(verletSegmentNum));

            // Save
            verletPoints[((partIndexFarRight - 1) * verletSegmentNum) + n] = newPoint2;
            // The last verletSegmentNum + 1 points, starting at (14 - 1) * 2 = 26, are pinned
            // between parts 13 and 14; t runs 0, 0.5, 1, so point 28 lands on part 14.
            verletPointsOld[((partIndexFarRight - 1) * verletSegmentNum) + n] = verletPoints[((partIndexFarRight - 1) * verletSegmentNum) + n];
        }
    }

    /// <summary>Find the legged middle part index for a verlet point index</summary>
    public int GetCaterMiddleIndexFromVerlet(int verletIndex)
    {
        // Accumulate to segment num
        int segmentAccumulation = 0;
        int middleIndex = 0;
        int lastValidIndex = 0;

        // Go through all of the points
        for (int n = 0; n < verletPoints.Length; n++)
        {
            // This point having legs?
            if (segmentAccumulation == 0)
            {
                // Point at some legs?
                if (CaterMiddle.partList[middleIndex].hasLegs)
                {
                    lastValidIndex = middleIndex;

                    // The point is equal or greater than the verlet point
                    if (n >= verletIndex)
                    {
                        // Send back this point
                        return lastValidIndex;
                    }
                }

                // Next part in middle list
                middleIndex++;
            }

            // Move down segment accumulation
            segmentAccumulation++;

            // If it's reached the max segments, reset it to 0
            if (segmentAccumulation >= verletSegmentNum)
            {
                segmentAccumulation = 0;
            }
        }

        // Send back the last valid point
        return lastValidIndex;
    }



    /// <summary>Load content</summary>
    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        // The base load runs first because the part preloads below are passed the game field.
        base.LoadContent(content, newGame);

        // Load Parts Content
        CaterMiddle.PreLoad(content, game);
        CaterBackLeg.PreLoad(content, game);
        CaterFrontLeg.PreLoad(content, game);
        CaterHead.PreLoad(content, game);
        CaterTail.PreLoad(content, game);


        // Calculate where the middle starts
        Vector2 startPos = new Vector2(PorkGame.targetGraphicsWidth / 2 - 30 + bodyOffset.X, 
                                       PorkGame.targetGraphicsHeight / 2    + bodyOffset.Y);

        // The unshifted centre height is kept as the rest height for the two end parts in Update.
        bodyDefaultPosY = startPos.Y;

        // Move down groups and parts
        startPos.X -= ((groupCount * partCountInGroup) / 2) * CaterPart.partWidthPlacement;



        // Start the tail (big group of parts)
        CaterTail.Launch(LevelController.staticThis, startPos + tailOffset);

        // Start the group of 5 (parts)
        for (int currentGroup = 0; currentGroup < groupCount; currentGroup++)
        {
            // Start middle parts...
            for(int currentPart = 0; currentPart < partCountInGroup; currentPart++)
            {
                // Launch this part
                CaterMiddle tempPart = CaterMiddle.Launch(LevelController.staticThis, startPos, currentGroup + 1, (currentPart == 1));
            
                // Set group color for this part
                tempPart.backTint = groupColors[currentGroup];
                
                // Update the index (alow for us to find it again)
                tempPart.PartIndex = (currentGroup * partCountInGroup) + currentPart;
                    
                // Launch legs...
                if (currentPart == 1)
                {
                    // Launch this part
                    CaterBackLeg  tempBackLeg = CaterBackLeg.Launch(LevelController.staticThis, startPos + backLegOffset);
                    CaterFrontLeg tempFrontLeg = CaterFrontLeg.Launch(LevelController.staticThis, startPos + frontLegOffset);
                }
            
                // Move that far to the right
                startPos.X += CaterPart.partWidthPlacement;
            }
        }

        // End the head (big group of parts)
        CaterHead.Launch(LevelController.staticThis, startPos + headOffset);


        // ****************************************************************
        // Setup for game start!

        // Set to sleep
        CurrentState = STATES.SLEEPING;


        // Setup verlet physics
        VerletInitPoints();
    }


    /// <summary>Set a middle part's state from its button</summary>
    void ButtonDownMiddlePart(int partIndex, bool buttonDown)
    {
        if (buttonDown)
        {
            CaterMiddle.partList[partIndex].SetHighState();
        }
        else
        {
            // A released key returns the part to idle only while the level is not scrolling;
            // otherwise it drops to the middle state.
            if (LevelController.scrollSpeed == 0.0f)
            {
                CaterMiddle.partList[partIndex].SetIdleState();
            }
            else
            {
                CaterMiddle.partList[partIndex].SetMidState();
            }
        }
    }


    void HandleInput()
    {
        // Index of test segment
        bool isKeyDown = false;
        // Starts at 1, the legged centre of the first group, and steps by partCountInGroup so keys
        // 1 to 5 map to parts 1, 4, 7, 10 and 13.
        int currentSegment = 1;

        // Left to right...
        isKeyDown = (game.currentKeyboardState.IsKeyDown(Keys.D1) || game.currentKeyboardState.IsKeyDown(Keys.NumPad1));
        ButtonDownMiddlePart(currentSegment, isKeyDown);
        currentSegment += partCountInGroup;

        isKeyDown = (game.currentKeyboardState.IsKeyDown(Keys.D2) || game.currentKeyboardState.IsKeyDown(Keys.NumPad2));
        ButtonDownMiddlePart(currentSegment, isKeyDown);
        currentSegment += partCountInGroup;

        isKeyDown = (game.currentKeyboardState.IsKeyDown(Keys.D3) || game.currentKeyboardState.IsKeyDown(Keys.NumPad3));
        ButtonDownMiddlePart(currentSegment, isKeyDown);
        currentSegment += partCountInGroup;

        isKeyDown = (game.currentKeyboardState.IsKeyDown(Keys.D4) || game.currentKeyboardState.IsKeyDown(Keys.NumPad4));
        ButtonDownMiddlePart(currentSegment, isKeyDown);
        currentSegment += partCountInGroup;

        isKeyDown = (game.currentKeyboardState.IsKeyDown(Keys.D5) || game.currentKeyboardState.IsKeyDown(Keys.NumPad5));
        ButtonDownMiddlePart(currentSegment, isKeyDown);
        currentSegment += partCountInGroup;
    }


    /// <summary>Force to sleeping state</summary>
    public void GoToSleep()
    {
        if (currentState != STATES.SLEEPING)
        {
            CurrentState = STATES.SLEEPING;
        }
    }
    
    /// <summary>Force to sad state</summary>
    public void SetSad()
    {
        if (currentState != STATES.SAD)
        {
            CurrentState = STATES.SAD;
        }
    }

    /// <summary>Force to idle state</summary>
    public void SetIdle()
    {
        if (currentState != STATES.IDLE)
        {
            CurrentState = STATES.IDLE;
        }
    }

    /// <summary>Wake this caterpillar up</summary>
    public void WakeUp()
    {
        // Only a sleeping caterpillar wakes; the parts are woken tail first, then back legs, body,
        // front legs, head.
        if (currentState == STATES.SLEEPING)
        {
            CurrentState = STATES.IDLE;

            // Go through all parts and woke them up
            CaterTail.partList[0].WakeUp();
            int sCaterBack = 0;
            for(; sCaterBack < CaterBackLeg.partList.Length; sCaterBack++)
            {
                if (CaterBackLeg.partList[sCaterBack] != null && !CaterBackLeg.partList[sCaterBack].Deleted)
                {
                    CaterBackLeg.partList[sCaterBack].WakeUp();
                }
            }

            int sCaterBody = 0;
            for (; sCaterBody < CaterMiddle.partList.Length; sCaterBody++)
            {
                if (CaterMiddle.partList[sCaterBody] != null && !CaterMiddle.partList[sCaterBody].Deleted)
                {
                    CaterMiddle.partList[sCaterBody].WakeUp();
                }
            }

            int sCaterFront = 0;
            for (; sCaterFront < CaterFrontLeg.partList.Length; sCaterFront++)
            {
                if (CaterFrontLeg.partList[sCaterFront] != null && !CaterFrontLeg.partList[sCaterFront].Deleted)
                {
                    CaterFrontLeg.partList[sCaterFront].WakeUp();
                }
            }

            CaterHead.partList[0].WakeUp();
        }
    }


    /// <summary>Update</summary>
    public override void Update(FrameTime frameTime)
    {
        // Call base
        base.Update(frameTime);

        // Update tail
        CaterTail.partList[0].Update(frameTime);
        int sCaterBody = 0;
        for (; sCaterBody < CaterMiddle.partList.Length; sCaterBody++)
        {
            if (CaterMiddle.partList[sCaterBody] != null && !CaterMiddle.partList[sCaterBody].Deleted)
            {
                CaterMiddle.partList[sCaterBody].Update(frameTime);
            }
        }

        // Run ends manually
        float newHeightResult = bodyDefaultPosY;



        // Front Nub
        newHeightResult = MathHelper.Lerp(CaterMiddle.partList[1].Pos.Y, bodyDefaultPosY, 0.00f);
        CaterMiddle.partList[0].PosY = (int)newHeightResult + (int)endOffset.Y;
        CaterMiddle.partList[0].TargetPosChange = CaterMiddle.partList[1].TargetPosChange;


        int sCaterStart = 1;
        bool anyHasTarget = false;

        int n = 0;
        int sCaterEnd;
        float startHeight;
        float endHeight;
        // Four spans cover the legged parts 1, 4, 7, 10 and 13; the parts between each pair are
        // placed on a straight line between their heights, at 1/3 and 2/3.
        for (; n < 4; n++, sCaterStart += partCountInGroup)
        {
            sCaterEnd = sCaterStart + partCountInGroup;
            sCaterBody = sCaterStart;
            startHeight = CaterMiddle.partList[sCaterBody].PosY;
            endHeight = CaterMiddle.partList[sCaterEnd].PosY;
            anyHasTarget = CaterMiddle.partList[sCaterBody].TargetPosChange;
            
            if (CaterMiddle.partList[sCaterEnd].TargetPosChange)
            {
                // A span is flagged as moving when either of its legged ends is moving, and the
                // in-between parts copy that flag.
                anyHasTarget = true;
            }
            
            sCaterBody = 1;
            for(; sCaterBody < partCountInGroup; sCaterBody++)
            {
                // Get a slope based on number in group
                float slope = (float)(sCaterBody) / (float)(partCountInGroup);
                
                // Get lerping value
                newHeightResult = MathHelper.Lerp(startHeight, endHeight, slope);

                CaterMiddle.partList[sCaterStart + sCaterBody].PosY = (int)newHeightResult;
                CaterMiddle.partList[sCaterStart + sCaterBody].TargetPosChange = anyHasTarget;
            }
        }

        newHeightResult = bodyDefaultPosY;
        newHeightResult = MathHelper.Lerp(CaterMiddle.partList[partIndexFarRight - 1].Pos.Y, bodyDefaultPosY, 0.00f);
        CaterMiddle.partList[partIndexFarRight].PosY = (int)newHeightResult + (int)endOffset.Y;
        CaterMiddle.partList[partIndexFarRight].TargetPosChange = CaterMiddle.partList[partIndexFarRight - 1].TargetPosChange;

     
        
        int sCaterFront = 0;
        for (; sCaterFront < CaterBackLeg.partList.Length; sCaterFront++)
        {
            if (CaterBackLeg.partList[sCaterFront] != null && !CaterBackLeg.partList[sCaterFront].Deleted)
            {
                CaterBackLeg.partList[sCaterFront].Update(frameTime);
                // Front legs are updated with the back leg's index and null check, so both leg
                // arrays are assumed filled in matching slots.
                CaterFrontLeg.partList[sCaterFront].Update(frameTime);
            }
        }

        // Head first
        CaterHead.partList[0].Update(frameTime);
        
        // Input enabled states
        if (currentState == STATES.IDLE || currentState == STATES.SAD || currentState == STATES.SLEEPING)
        {
            // Input runs in all three states this class defines.
            HandleInput();
        }
        


        // PHYSICS UPDATE
        VerletUpdatePoints(frameTime.GetStep());
        // Points are integrated and pinned first, then constrained, then copied back to the
        // legless parts below.
        VerletHandleConstraints();

        // Accumulate to segment num
        int segmentAccumulation = 0;



        // Go through all of the points
        for (int n2 = 0; n2 < CaterMiddle.partList.Length; n2++)
        {
            // Make sure this part is not deleted and valid
            if (CaterMiddle.partList[n2] != null && !CaterMiddle.partList[n2].Deleted)
            {
                // Make sure this part does not have legs
                if (!CaterMiddle.partList[n2].hasLegs)
                {
                    // Assign position
                    CaterMiddle.partList[n2].Pos = verletPoints[segmentAccumulation];
                }
            }

            // Update segment accumulation
            segmentAccumulation += verletSegmentNum;
        }
    }

    



    /// <summary>Draw</summary>
    public override void Draw(SpriteBatch batch)
    {
        // Run super
        base.Draw(batch);


        // ****************************************************************
        // DRAW PART

        // Draw tail first
        CaterTail.partList[0].Draw(batch);

        // Draw the back half legs
        int sCaterBody = 0;
        for (; sCaterBody < CaterBackLeg.partList.Length; sCaterBody++)
        {
            if (CaterBackLeg.partList[sCaterBody] != null && !CaterBackLeg.partList[sCaterBody].Deleted)
            {
                CaterBackLeg.partList[sCaterBody].Draw(batch);
            }
        }


        // ****************************************************************
        // DRAW BODY
        for (sCaterBody = 0; sCaterBody < CaterMiddle.partList.Length; sCaterBody++)
        {
            if (CaterMiddle.partList[sCaterBody] != null && !CaterMiddle.partList[sCaterBody].Deleted)
            {
                CaterMiddle.partList[sCaterBody].Draw(batch);
            }
        }


        // ****************************************************************
        // Draw the front half legs
        int sCaterFront = 0;
        for (; sCaterFront < CaterFrontLeg.partList.Length; sCaterFront++)
        {
            if (CaterFrontLeg.partList[sCaterFront] != null && !CaterFrontLeg.partList[sCaterFront].Deleted)
            {
                CaterFrontLeg.partList[sCaterFront].Draw(batch);
            }
        }



        // Head second (we want the head in front of the body)
        CaterHead.partList[0].Draw(batch);

        // DEBUG: Draw points
        for (sCaterFront = 0; sCaterFront < verletPoints.Length; sCaterFront++)
        {
            // Each point joins the next, so the last point draws a dot but no line.
            if (sCaterFront < verletPoints.Length - 1) 
            {
                PorkGame.debugDraw.DrawScreenLine(verletPoints[sCaterFront], verletPoints[sCaterFront + 1], new Vector3(1, 1, 0));
            }

            PorkGame.debugDraw.DrawScreenPoint(verletPoints[sCaterFront], 3, new Vector3(1, 0, 0));
        }

    }


}
