// Stands in for the Mathfx interpolation helper script (Hermite ease in and out).
using UnityEngine;

public static class Mathfx {
	public static float Hermite(float start, float end, float value) => Mathf.Lerp(start, end, value * value * (3f - 2f * value));
}
