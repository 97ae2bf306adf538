/*
 * Returns a copy of a color with only its alpha replaced, keeping red, green and blue.
 */
using UnityEngine;

public static class ColorExtensions  {

	public static Color SetAlpha(this Color color,float alpha){
		return new Color(color.r,color.g,color.b,alpha);
	}
}
