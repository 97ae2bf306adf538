/*
 * CompareAndSet reports whether a value equals a stored one and stores it when it does not;
 * EqualsWithPrecision tests whether two values lie within a tolerance of each other, 0.01 by
 * default.
 */
using UnityEngine;

public static class FloatExtensions  {

	public static bool CompareAndSet(this float val,ref float  oldValue)
	{
		bool result = val == oldValue;
		if (!result)
			oldValue = val;
		return result;
	}

	public static bool EqualsWithPrecision(this float a,float b,float precision=0.01f){
		return Mathf.Abs (a - b) < precision;
	}
}
