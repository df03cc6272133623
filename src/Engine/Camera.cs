/*
 * Keeps a position that eases toward a target entity; Entity.Render subtracts Main's position to
 * get screen coordinates.
 */
namespace Engine;

public class Camera
{
    public static Camera Main { get; } = new();
    public Vector2 Position { get; set; }
    public Entity? Target { get; set; }
    public float Smoothing { get; set; }

    public void Update(float delta)
    {
        if (Target == null) return;
        // For example, Smoothing 2 with delta 0.25 closes half the gap, and zero snaps straight to
        // the target.
        float share = Smoothing == 0 ? 1 : Math.Min(Smoothing * delta, 1);
        Position += (Target.Position - Position) * share;
    }
}
