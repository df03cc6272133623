/*
 * Runs the script host in-process with redirected console streams and checks its printed lines and
 * exit codes. Scene, Physics2D and Camera are also tested directly, and each test resets the
 * static state it relies on.
 */
using System.Reflection;
using Engine;
using Xunit;

// One class: the engine's state is static and xunit runs classes in parallel.
public class HostTests
{
    private static readonly string Bounce = Path.Combine(AppContext.BaseDirectory, "Bounce.dll");

    /// <summary>
    /// Turns the profiler off so an earlier toggle adds no PROFILE lines, swaps the console
    /// streams, and then returns the entry point's exit code with everything it printed.
    /// </summary>
    private static (int Code, string Output) Run(string input, params string[] args)
    {
        Profiler.Enabled = false;
        var output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        var code = (int)Assembly.Load("NoEditorEngine.ScriptHost").EntryPoint!.Invoke(null, new object[] { args })!;
        return (code, output.ToString());
    }

    /// <summary>
    /// Counts its Start calls and spawns Child from Start, so it can show when entities spawned
    /// during startup begin.
    /// </summary>
    private class Probe : Entity
    {
        public int Starts;
        public Entity? Child;

        public override void Start()
        {
            Starts++;
            if (Child != null) Scene.Spawn(Child);
        }
    }

    [Fact]
    public void FrameWithMouseDownDrawsFallingBallAndShutdownEnds()
    {
        var (code, output) = Run("START\nFRAME|0.5||1,2|0\nSHUTDOWN\nSTART\n", Bounce, "Game", "Bounce", "Main", "0.25", "0", "-8");

        Assert.Equal(0, code);
        // The second START after SHUTDOWN adds nothing to the output.
        Assert.Equal("READY\nLOG|Bounce starts scene Main\nSTARTED\nDRAW|Ball|1|0.5|1|1|orange\nEND_FRAME\n", output);
    }

    [Fact]
    public void HoldingQTogglesProfilerOnce()
    {
        // Q is code 81; held over both frames, it counts as pressed only once, so the profiler
        // turns on once and both frames print.
        var (_, output) = Run("START\nFRAME|0.5|81||\nFRAME|0.5|81||\n", Bounce, "Game");

        Assert.Matches("^READY\nLOG.*\nSTARTED\nLOG\\|Profiler: on\nPROFILE\\|2.0\\|.*\nEND_FRAME\nPROFILE.*\nEND_FRAME\n$", output);
    }

    [Theory]
    [InlineData("Usage", "Bounce.dll")]
    [InlineData("'Ball' was not found", "Bounce.dll", "Ball")]
    [InlineData("'Vector2' must inherit", "Engine.dll", "Vector2")]
    public void BadArgumentsPrintErrorAndReturnOne(string error, params string[] args)
    {
        // Resolves the assembly file next to the test binaries; the other arguments pass through
        // unchanged.
        args[0] = Path.Combine(AppContext.BaseDirectory, args[0]);
        var (code, output) = Run("", args);

        Assert.Equal(1, code);
        Assert.Matches("^ERROR\\|.*" + error, output);
    }

    [Fact]
    public void PhysicsRunsWholeFixedStepsAndCarriesRemainder()
    {
        Scene.Reset();
        Physics2D.FixedDeltaTime = 0.25f;
        var entity = new Entity { Velocity = new Vector2(4, 0) };
        Scene.Spawn(entity);

        // 0.625 holds two 0.25 steps, moving 4 × 0.5 = 2 and leaving 0.125; the next 0.125
        // completes a third step.
        Physics2D.AccumulateAndStep(0.625f);
        Assert.Equal(2, entity.Position.X);
        Physics2D.AccumulateAndStep(0.125f);
        Assert.Equal(3, entity.Position.X);
    }

    [Fact]
    public void SceneStartsEachEntityOnceAndDestroysAtEndOfFrame()
    {
        Scene.Reset();
        var child = new Probe();
        var parent = new Probe { Child = child };
        Scene.Spawn(parent);

        // The first call starts only parent; child, spawned during it, waits for the second.
        Scene.StartPending();
        Assert.Equal((1, 0), (parent.Starts, child.Starts));
        Scene.StartPending();
        Assert.Equal((1, 1), (parent.Starts, child.Starts));

        Scene.Destroy(parent);
        Assert.Equal(2, Scene.Entities.Count);
        Scene.DestroyQueuedEntities();
        Assert.Equal(new Entity[] { child }, Scene.Entities);
    }

    [Fact]
    public void CameraClosesSmoothedShareOfDistanceOrSnaps()
    {
        var camera = new Camera { Target = new Entity { Position = new Vector2(8, 0) }, Smoothing = 2 };

        // Smoothing 2 × 0.25 closes half the 8-unit gap; smoothing 0 then snaps.
        camera.Update(0.25f);
        Assert.Equal(new Vector2(4, 0), camera.Position);
        camera.Target.Position = Vector2.Zero;
        camera.Smoothing = 0;
        camera.Update(0.25f);
        Assert.Equal(Vector2.Zero, camera.Position);
    }
}
