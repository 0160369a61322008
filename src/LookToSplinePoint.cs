/*
 * Turns the object toward the spline point at parameter t, converted from coordinates to scene
 * space, keeping world up.
 */
using MusicRacer;
using MusicRacer.LevelModules;
using UnityEngine;

public class LookToSplinePoint : MonoBehaviour
{
	public void LookToPoint(ISplineBuilder pointsCreator, CoordinatesAnchor.CoordsSystem coords, double t)
	{
		transform.LookAt (coords.CoordsPosToScene (pointsCreator.GetPoint(t)), Vector3.up);
	}
}
