/*
 * Holds the render state of one track point: its object, visibility, colour and collection flag.
 */
using UnityEngine;

public class TrackPointRender
{
    public GameObject Object;
    public float Visibility = 0f;
    public bool Collected;
    public float BlendTimer;
    public Color Color;
    public MeshRenderer Renderer;
    public bool IsVisible;
    public TrackPoint Point;
}
