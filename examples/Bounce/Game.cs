/*
 * Spawns an orange gravity ball at the mouse on every frame that button 0 is held.
 */
using Engine;

public class Game : Entity
{
    public override void Start()
    {
        Log.Info(Project.Name + " starts scene " + Project.StartScene);
    }

    public override void Update(float deltaTime)
    {
        if (Input.IsMouseButtonDown(0))
        {
            Scene.Spawn(new Entity { Name = "Ball", Position = Input.MousePosition, Color = "orange", UseGravity = true });
        }
        foreach (Entity entity in Scene.Entities)
        {
            // Destroy only queues the ball, so this loop over the live list is not changed while
            // it runs.
            if (entity.Name == "Ball" && entity.Position.Y < -50) Scene.Destroy(entity);
        }
    }
}
