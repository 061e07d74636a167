/*
 * Static helpers for 2D game math on XNA vectors: rounding, per-component Hermite blending, speed
 * decay, point-to-line distance, mirroring, random vectors, and angle conversion, turning and
 * comparison, with angles in radians from the positive X axis.
 */
using System;
using Microsoft.Xna.Framework;

public static class MathHelp
{
    public static Vector2 RoundVector2(Vector2 src)
    {
		// Casting to int truncates toward zero, so (-1.7, 2.9) becomes (-1, 2).
		return new Vector2( (int)src.X, (int)src.Y);
    }
	
	public static Vector2 Hermite(Vector2 source, Vector2 sourceTan, Vector2 blendTo,
		Vector2 blendToTan, float blendAmount)
	{
		Vector2 output;
		output.X = MathHelper.Hermite(source.X, sourceTan.X, blendTo.X,
			blendToTan.X, blendAmount);
		output.Y = MathHelper.Hermite(source.Y, sourceTan.Y, blendTo.Y,
			blendToTan.Y, blendAmount);
		return output;
	}
	
	public static Vector3 Hermite(Vector3 source, Vector3 sourceTan, Vector3 blendTo,
		Vector3 blendToTan, float blendAmount)
	{
		Vector3 output;
		output.X = MathHelper.Hermite(source.X, sourceTan.X, blendTo.X,
			blendToTan.X, blendAmount);
		output.Y = MathHelper.Hermite(source.Y, sourceTan.Y, blendTo.Y,
			blendToTan.Y, blendAmount);
		output.Z = MathHelper.Hermite(source.Z, sourceTan.Z, blendTo.Z,
			blendToTan.Z, blendAmount);
		return output;
	}
	
	
    /// <summary>
    /// Moves speed toward zero by decel per unit time and clamps at zero instead of crossing it;
    /// speed 5, eTime 0.1 and decel 20 give 3, while speed 1 would reach -1 and returns 0. A speed
    /// of exactly 0 takes the positive branch and stays 0.
    /// </summary>
    static public float Decel(float speed, float eTime, float decel)
    {
        float sign = 1;
        if (speed < 0)
        {
            sign = -1;
        }
        float change = -sign * eTime * decel;
        speed += change;
        if (sign > 0 && speed < 0)
        {
            speed = 0;
        }
        else if(sign < 0 && speed > 0)
        {
            speed = 0;
        }

        return speed;
    }

    static public float PointDistanceToLine(Vector2 line1, Vector2 line2, Vector2 point)
    {
	    if (line1 == line2)
		    return Vector2.Distance(point, line1);
		
        float lineLenSQ = Vector2.DistanceSquared(line1, line2);
        // u is the projection of point onto the line as a fraction of its length; it is not
        // clamped, so points past either end are measured to the extended line.
        float u = ((point.X - line1.X) * (line2.X - line1.X) + (point.Y - line1.Y) * (line2.Y - line1.Y)) / lineLenSQ;
        Vector2 intersection;
        intersection.X = line1.X + u * (line2.X - line1.X);
        intersection.Y = line1.Y + u * (line2.Y - line1.Y);
        return Vector2.Distance(intersection, point);
    }
	
    static public Vector2 GetPointOnLine(Vector2 startPos, Vector2 endPos, float t)
    {
        //point = start + t * (end - start)
        Vector2 lineLen = (endPos - startPos);
        return t * lineLen + startPos;
    }
	
	/// <summary>
	/// Subtracting the pivot, scaling and adding it back mirrors about the pivot; pivot (10,0), pos
	/// (12,5) and scale (-1,1) give (8,5).
	/// </summary>
	static public void Mirror(ref Vector2 sourcePos, Vector2 pivot, Vector2 mirrorScale)
	{
		sourcePos.X -= pivot.X;
		sourcePos.Y -= pivot.Y;
		sourcePos.X *= mirrorScale.X;
		sourcePos.Y *= mirrorScale.Y;
		sourcePos.X += pivot.X;
		sourcePos.Y += pivot.Y;
	}
	
	static public Vector2 RandVector2(Random rand, float range)
	{
		return new Vector2((float)rand.NextDouble() * range - range*0.5f, 
		    (float)rand.NextDouble() * range - range*0.5f);
	}
	
	static public Vector2 RandVector2Max(Random rand, float range)
	{
		Vector2 rVec = new Vector2((float)rand.NextDouble() * 1 - 0.5f, 
		    (float)rand.NextDouble() * 1 - 0.5f);
		
		// The zero check avoids normalizing a zero vector; in that case the zero vector is
		// returned rather than one of length range.
		if (rVec != Vector2.Zero)
		{
		    rVec.Normalize();
		    rVec *= range;
		}
		return rVec;
	}
	
	static public Vector2 RandVector2Norm(Random rand)
	{
		Vector2 rVec = new Vector2((float)rand.NextDouble() * 1 - 0.5f, 
		    (float)rand.NextDouble() * 1 - 0.5f);
		
		if (rVec != Vector2.Zero)
		{
		    rVec.Normalize();
		}
		else
		{
		    rVec = Vector2.UnitY;
		}
		return rVec;
	}
	
	static public Vector2 RotateVector(Vector2 vec, float ang)
	{
		// Converts to polar form, adds ang to the angle and rebuilds, so the length is kept.
		float vecAng = (float)Math.Atan2(vec.Y, vec.X);
		ang += vecAng;
		float vecLen = vec.Length();
		vec.X = vecLen * (float)Math.Cos(ang);
		vec.Y = vecLen* (float)Math.Sin(ang);
		return vec;
	}
	
	static public Vector2 AngToVector(float ang)
	{
		Vector2 ret;
		ret.X = (float)Math.Cos(ang);
		ret.Y = (float)Math.Sin(ang);
		return ret;
	}
	
	static public float VectorToAng(Vector2 dir)
	{
		double ang = Math.Atan2(dir.Y, dir.X);
		// Atan2 returns -pi..pi; negative angles get two pi added so the result lies in [0, 2pi).
		ang = ang < 0 ? (2 * Math.PI + ang) : ang;
		return (float)ang;
	}
	
	/// <summary>
	/// Turns jointAng toward newAng at a constant orientSpeed, not turning while within the dead
	/// range of the target. When one angle is below pi/2 and the other at or above 3pi/2, it turns
	/// across the 0/2pi seam instead of the long way; one wrap then keeps the result in 0..2pi.
	/// </summary>
	static public float OrientJointAngle(float jointAng, float newAng, float orientSpeed, float orientAngleDeadRange, float timeStep)
        {
            float ang = 0;
            if (newAng < (MathHelper.Pi / 2) && jointAng >= 1.5f * MathHelper.Pi)
            {
                ang = orientSpeed;
            }
            else if (jointAng < (MathHelper.Pi / 2) && newAng >= 1.5f * MathHelper.Pi)
            {
                ang = -orientSpeed;
            }
            else
            {
                if (jointAng < newAng - orientAngleDeadRange)
                {
                    ang = orientSpeed;
                }
                else if (jointAng > newAng + orientAngleDeadRange)
                {
                    ang = -orientSpeed;
                }
            }
            jointAng += ang * timeStep;
            if (jointAng < 0)
            {
                jointAng += MathHelper.TwoPi;
            }
            else if (jointAng > MathHelper.TwoPi)
            {
                jointAng -= MathHelper.TwoPi;
            }
			return jointAng;
        }
		
	static public float VectorAngDiff(Vector2 dir1, Vector2 dir2)
	{
		double ang1, ang2;
		ang1 = VectorToAng(dir1);
		ang1 = ang1 < Math.PI ? ang1 + (double)MathHelper.TwoPi : ang1;
		ang2 = VectorToAng(dir2);
		ang2 = ang2 < Math.PI ? ang2 + (double)MathHelper.TwoPi : ang2;
		
		double angDiff = Math.Abs(ang1 - ang2);
		// The lift only moves the seam to pi, so a difference past half a turn is taken the short way.
		if (angDiff > Math.PI) angDiff = MathHelper.TwoPi - angDiff;
		
		return (float)angDiff;
	}
	
	static public double ConvertAngle(double checkAng)
	{
	    double retAng = checkAng;
	    // The % operator keeps the sign of the dividend, so -pi/2 stays -pi/2 here and the next
	    // step turns it into 3pi/2.
	    retAng = retAng % (2 * Math.PI);
	    if (checkAng < 0)
	    {
	        retAng = 2 * Math.PI + retAng;
	    }
		return retAng;
	}
	
	static public Vector2 ReflectVector(Vector2 incident, Vector2 normal)
	{
		// The normal must be unit length for the result to keep the incident's length.
		return incident - 2 * normal * Vector2.Dot(incident, normal);
	}
}
