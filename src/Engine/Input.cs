/*
 * Holds the input state the host pushes in each frame. Key presses are compared against the
 * previous frame, while mouse buttons count as down for as long as they are held.
 */
namespace Engine;

public static class Input
{
    private static HashSet<int> keys = new(), previousKeys = new(), mouseButtons = new();
    public static Vector2 MousePosition { get; private set; }

    public static void SetPressedKeys(IEnumerable<int> keyCodes)
    {
        // Each call moves the current set to previous, so a key held across two calls reads as
        // pressed only after the first.
        previousKeys = keys;
        keys = new HashSet<int>(keyCodes);
    }

    public static bool IsKeyPressed(KeyCode key) => keys.Contains((int)key) && !previousKeys.Contains((int)key);

    public static void SetMouseState(Vector2 position, IEnumerable<int> buttons)
    {
        MousePosition = position;
        mouseButtons = new HashSet<int>(buttons);
    }

    public static bool IsMouseButtonDown(int button) => mouseButtons.Contains(button);
}
