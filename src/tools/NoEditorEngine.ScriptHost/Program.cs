/*
 * Runs a compiled game assembly as a child process driven line by line over standard input and
 * output. Main sets up Project and Physics2D from the command-line arguments, builds the main
 * entity through CreateMainEntity, spawns it and prints READY. It then reads commands until input
 * closes: START runs pending starts, FRAME lines go to RunFrame, and SHUTDOWN exits with code 0.
 * RunFrame loads the frame's delta and input snapshot into Time and Input, then runs update,
 * physics, late update, camera and render in a fixed order while Profiler times each phase. Any
 * exception ends the process with an ERROR| line and exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Engine;

internal static class Program
{
    private static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // Culture-sensitive formatting and parsing follow invariant rules rather than the host
        // machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;

        if (args.Length < 2)
        {
            Console.WriteLine("ERROR|Usage: NoEditorEngine.ScriptHost <assemblyPath> <mainClass> [projectRoot] [startScene]");
            return 1;
        }

        try
        {
            string assemblyPath = Path.GetFullPath(args[0]);
            string mainClass = args[1];
            // Without a third argument the working directory is the root, and the name is its last
            // segment, so "/games/Pong" gives "Pong".
            Project.RootPath = args.Length >= 3 ? Path.GetFullPath(args[2]) : Directory.GetCurrentDirectory();
            Project.StartScene = args.Length >= 4 ? args[3] : "";
            Project.Name = new DirectoryInfo(Project.RootPath).Name;
            // Every argument is scanned, so the flag may appear anywhere, though at index 2 or 3
            // it is also read as the root or the start scene.
            Project.PreviewMode = args.Any(arg => string.Equals(arg, "--preview", StringComparison.OrdinalIgnoreCase));
            // An unparsable value leaves FixedDeltaTime unchanged.
            if (args.Length >= 5 && float.TryParse(args[4], NumberStyles.Float, CultureInfo.InvariantCulture, out float physicsDelta))
                Physics2D.FixedDeltaTime = physicsDelta;
            // Gravity changes only when both components parse.
            if (args.Length >= 7 && float.TryParse(args[5], NumberStyles.Float, CultureInfo.InvariantCulture, out float gx) && float.TryParse(args[6], NumberStyles.Float, CultureInfo.InvariantCulture, out float gy))
            {
                Physics2D.SetGravity(new Vector2(gx, gy));
            }

            Scene.Reset();
            Entity root = CreateMainEntity(assemblyPath, mainClass);
            Scene.Spawn(root);
            // READY tells the controlling process that setup succeeded, and the flush sends it at
            // once.
            Console.WriteLine("READY");
            Console.Out.Flush();

            while (true)
            {
                string? line = Console.ReadLine();
                // A null line means input has closed, so the loop ends and Main returns 0.
                if (line == null) break;
                if (line == "SHUTDOWN") return 0;
                if (line == "START")
                {
                    Scene.StartPending();
                    Console.WriteLine("STARTED");
                    Console.Out.Flush();
                    continue;
                }
                // Any other line is ignored.
                if (!line.StartsWith("FRAME|", StringComparison.Ordinal)) continue;

                RunFrame(line);
                // IMPORTANT: flush only after END_FRAME so stdout cannot become interleaved per-draw line.
                Console.WriteLine("END_FRAME");
                Console.Out.Flush();
            }
            return 0;
        }
        catch (Exception ex)
        {
            Console.WriteLine("ERROR|" + ex.GetType().Name + ": " + ex.Message);
            Console.Out.Flush();
            return 1;
        }
    }

    internal static Entity CreateMainEntity(string assemblyPath, string mainClass)
    {
        var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(assemblyPath);
        // The full name is tried first, case-sensitively and without throwing. If that fails, the
        // first type with a matching simple name wins, so "Game" finds "MyGame.Game".
        Type? type = assembly.GetType(mainClass, false, false) ?? assembly.GetTypes().FirstOrDefault(t => t.Name == mainClass);
        if (type == null) throw new InvalidOperationException($"Main class '{mainClass}' was not found in {assemblyPath}.");
        if (!typeof(Entity).IsAssignableFrom(type)) throw new InvalidOperationException($"Main class '{mainClass}' must inherit from Engine.Entity.");
        // This needs a public parameterless constructor. Otherwise Activator throws, and Main
        // reports the exception.
        Entity? entity = Activator.CreateInstance(type) as Entity;
        if (entity == null) throw new InvalidOperationException($"Main class '{mainClass}' could not be created.");
        return entity;
    }

    internal static void RunFrame(string line)
    {
        // Format: FRAME|deltaSeconds|pressedKeyCodesCsv|mouseX,mouseY|mouseButtonCodesCsv
        string[] parts = line.Split('|', 5);
        // The split limit of 5 keeps any further pipes inside the button field.
        if (parts.Length < 2) return;
        // A malformed delta throws here, and the exception ends the process through Main's
        // handler.
        float delta = float.Parse(parts[1], CultureInfo.InvariantCulture);
        Time.SetDeltaTime(delta);

        if (parts.Length >= 3 && parts[2].Length > 0)
        {
            // An empty or missing key field clears the pressed keys for this frame.
            Input.SetPressedKeys(parts[2].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(value => int.Parse(value, CultureInfo.InvariantCulture)));
        }
        else
        {
            Input.SetPressedKeys(Array.Empty<int>());
        }

        // Mouse state is also sent as a per-frame snapshot.
        Vector2 mousePosition = Vector2.Zero;
        IEnumerable<int> mouseButtons = Array.Empty<int>();
        if (parts.Length >= 4 && parts[3].Length > 0)
        {
            // The position stays at zero unless both coordinates parse, so "12.5,40" gives (12.5,
            // 40).
            string[] coordinates = parts[3].Split(',', 2);
            if (coordinates.Length == 2 &&
                float.TryParse(coordinates[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float mouseX) &&
                float.TryParse(coordinates[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float mouseY))
            {
                mousePosition = new Vector2(mouseX, mouseY);
            }
        }
        if (parts.Length == 5 && parts[4].Length > 0)
        {
            // Select is lazy, so button codes are parsed only when SetMouseState enumerates them.
            mouseButtons = parts[4].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(value => int.Parse(value, CultureInfo.InvariantCulture));
        }
        Input.SetMouseState(mousePosition, mouseButtons);

        // Q toggles the profiler on each frame where Input reports it as pressed.
        if (Input.IsKeyPressed(KeyCode.Q))
        {
            Profiler.Enabled = !Profiler.Enabled;
            Log.Info("Profiler: " + (Profiler.Enabled ? "on" : "off"));
        }

        long sectionStart = Profiler.StartSection();
        Scene.StartPending();
        Scene.UpdateEntities(delta);
        Profiler.SetUpdateMs(Profiler.EndSectionMs(sectionStart));

        sectionStart = Profiler.StartSection();
        Physics2D.AccumulateAndStep(delta);
        Profiler.SetPhysicsMs(Profiler.EndSectionMs(sectionStart));

        sectionStart = Profiler.StartSection();
        Scene.LateUpdateEntities(delta);
        Camera.Main.Update(delta);
        // Late update and camera time is added to the update time recorded earlier.
        Profiler.SetUpdateMs(Profiler.UpdateMs + Profiler.EndSectionMs(sectionStart));

        sectionStart = Profiler.StartSection();
        Scene.RenderEntities();
        // Queued entities are destroyed only after this frame's render.
        Scene.DestroyQueuedEntities();
        Profiler.SetRenderMs(Profiler.EndSectionMs(sectionStart));
        Profiler.EndFrame(delta);
    }
}
