/*
 * Base game object that holds position, velocity and draw data. Scene calls its virtual hooks,
 * Physics2D moves it, and Render prints a camera-relative DRAW line.
 */
namespace Engine;

public class Entity
{
    public string Name { get; set; }
    public Vector2 Position { get; set; }
    public Vector2 Velocity { get; set; }
    public Vector2 Size { get; set; } = new(1, 1);
    public string? Color { get; set; }
    public bool UseGravity { get; set; }

    public Entity()
    {
        // The default name is the runtime type name, for example Game.
        Name = GetType().Name;
    }

    public virtual void Start()
    {
    }

    public virtual void Update(float deltaTime)
    {
    }

    public virtual void LateUpdate(float deltaTime)
    {
    }

    public virtual void Render()
    {
        // An entity with no Color draws nothing.
        if (Color == null) return;
        Vector2 screen = Position - Camera.Main.Position;
        Console.WriteLine($"DRAW|{Name}|{screen.X}|{screen.Y}|{Size.X}|{Size.Y}|{Color}");
    }
}
