/*
 * Extension methods that convert fixed viewport points (the four corners and the four edge
 * midpoints) to world positions for any camera. Each one builds a viewport coordinate, where (0,0)
 * is bottom-left and (1,1) is top-right. It passes the camera's near clip plane distance as z, so
 * every result lies on the near plane.
 */
using UnityEngine;

public static class CameraExtension
{
    /// <summary>
    /// Read once, when the class is first initialised, so it keeps whatever Camera.main returned at
    /// that moment and does not follow later changes of the main camera.
    /// </summary>
    public static readonly Camera main = Camera.main;

    public static Vector3 ViewportTopLeftToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(0f, 1f, camera.nearClipPlane));
    }

    public static Vector3 ViewportTopRightToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(1f, 1f, camera.nearClipPlane));
    }

    public static Vector3 ViewportBottomRightToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(1f, 0f, camera.nearClipPlane));
    }

    public static Vector3 ViewportBottomLeftToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(0, 0, camera.nearClipPlane));
    }

    public static Vector3 ViewportMiddleTopToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(0.5f, 1f, camera.nearClipPlane));
    }

    public static Vector3 ViewportMiddleRightToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(1f, 0.5f, camera.nearClipPlane));
    }

    public static Vector3 ViewportMiddleBottomToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(0.5f, 0f, camera.nearClipPlane));
    }

    public static Vector3 ViewportMiddleLeftToWorldPoint(this Camera camera)
    {
        return camera.ViewportToWorldPoint(new Vector3(0, 0.5f, camera.nearClipPlane));
    }
}
