using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so all tests run one after another in one collection.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

// Base of every test: a fresh persistent data folder (env PERSISTENT_DATA_PATH), an empty engine, a fixed seed.
[Collection("engine")]
public abstract class TestBase : IDisposable
{
    protected readonly string DataDir;

    protected TestBase()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataDir);
        EngineHost.Reset();
        UnityEngine.Random.InitState(1);
    }

    // Starts SCENE as the program does; drive it with session.Run("click 3 4") etc.
    protected Session Start(string scene = "TestGeneratorScene") => new Session(scene);

    public virtual void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }
}
