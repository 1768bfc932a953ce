/*
 * Gives every test a fresh start: a per-test storage folder and environment variables, a reset
 * engine, and restored static fields. The game assembly's static fields are captured once, then
 * written back in each constructor before Program.Configure runs. Dispose resets the engine again
 * and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a new launch of the game: a fresh engine, an empty storage folder, and the game's static fields as a launch finds them.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Captured when GameTest's static fields are first initialised. Only writable, non-const
    /// statics of value, string or delegate type are recorded; statics of any other reference type
    /// are not restored between tests.
    /// </summary>
    static readonly List<(FieldInfo field, object value)> launchStatics = typeof(LoadingScreen).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsInitOnly && !f.IsLiteral && (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
        .Select(f => (f, f.GetValue(null))).ToList();

    /// <summary>
    /// A new GUID per test instance, so each test gets its own folder under the temp path.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "gummy-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // Both variables are set before the engine reset and Program.Configure, so they are
        // already in place when those run.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("GAME_LOG", "0");
        EngineHost.Reset();
        foreach (var (field, value) in launchStatics)
            field.SetValue(null, value);
        Program.Configure();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        // Deletes the folder recursively, and only if it exists, because a test may never have
        // written to it.
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
