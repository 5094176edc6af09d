/*
 * Tests whether bounds lie at least partly inside a camera's view frustum.
 */
using UnityEngine;

public static class RendererExtensions 
{
	public static bool IsVisibleFrom(this Bounds bounds, Camera camera) 
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
		return GeometryUtility.TestPlanesAABB(planes, bounds);
	}
}
