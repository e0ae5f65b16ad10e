using System;

public class MotorLapInfo : IComparable<MotorLapInfo>
{
	public int motorId;
	public int index;
	public int alreadyRecordTimeLap;
	public int currentLap;
	public int currentPoint;
	public float distance;
	public float showdistance;

	// The leader first: more laps, then more points, then less distance left to the next point.
	public int CompareTo(MotorLapInfo other)
	{
		if(currentLap != other.currentLap)
		{
			return other.currentLap.CompareTo(currentLap);
		}
		if(currentPoint != other.currentPoint)
		{
			return other.currentPoint.CompareTo(currentPoint);
		}
		return distance.CompareTo(other.distance);
	}
}
