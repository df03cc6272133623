/*
 * Static entity registry. Spawn adds an entity to the live list and to a pending list awaiting
 * Start, while Destroy only queues its removal until DestroyQueuedEntities runs.
 */
namespace Engine;

public static class Scene
{
    private static readonly List<Entity> entities = new(), pending = new(), queued = new();
    public static IReadOnlyList<Entity> Entities => entities;

    public static void Reset()
    {
        entities.Clear();
        pending.Clear();
        queued.Clear();
    }

    public static void Spawn(Entity entity)
    {
        entities.Add(entity);
        pending.Add(entity);
    }

    /// <summary>
    /// The entity stays in Entities and keeps updating until the queue is flushed.
    /// </summary>
    public static void Destroy(Entity entity) => queued.Add(entity);

    public static void StartPending()
    {
        // Copying and then clearing means entities spawned during Start wait for the next call
        // instead of starting in this one.
        Entity[] starting = pending.ToArray();
        pending.Clear();
        foreach (Entity entity in starting) entity.Start();
    }

    // Snapshots let game code spawn or destroy while the scene iterates.
    public static void UpdateEntities(float delta)
    {
        foreach (Entity entity in entities.ToArray()) entity.Update(delta);
    }

    public static void LateUpdateEntities(float delta)
    {
        foreach (Entity entity in entities.ToArray()) entity.LateUpdate(delta);
    }

    public static void RenderEntities()
    {
        foreach (Entity entity in entities.ToArray()) entity.Render();
    }

    public static void DestroyQueuedEntities()
    {
        // Removes every queued entity from the live list; an entity queued twice is simply removed
        // once.
        entities.RemoveAll(queued.Contains);
        queued.Clear();
    }
}
