/*
 * Fixed-step integrator: frame time accumulates, and each whole FixedDeltaTime step adds gravity
 * to opted-in entities' velocity and then moves every scene entity by its velocity.
 */
namespace Engine;

public static class Physics2D
{
    private static float accumulator;
    public static float FixedDeltaTime { get; set; } = 1f / 60f;
    public static Vector2 Gravity { get; private set; } = new(0, -9.81f);

    public static void SetGravity(Vector2 gravity) => Gravity = gravity;

    public static void AccumulateAndStep(float delta)
    {
        accumulator += delta;
        // Any leftover smaller than one step carries over to the next call.
        while (accumulator >= FixedDeltaTime)
        {
            accumulator -= FixedDeltaTime;
            foreach (Entity entity in Scene.Entities)
            {
                if (entity.UseGravity) entity.Velocity += Gravity * FixedDeltaTime;
                entity.Position += entity.Velocity * FixedDeltaTime;
            }
        }
    }
}
