using UnityEngine;

public static class Vector3Extensions  {

	public static Vector3 SetZ(this Vector3 vector, float z){
		return new Vector3(vector.x, vector.y, z);
	}

	public static Vector3 addX(this Vector3 vector, float dx){
		return new Vector3(vector.x + dx, vector.y, vector.z);
	}

	/* x and y of the other vector, own z */
	public static Vector3 TakeXYOnly(this Vector3 vector, Vector3 other){
		return new Vector3(other.x, other.y, vector.z);
	}
}
