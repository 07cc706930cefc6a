using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

// The game keeps its state in statics, and the env var GAME_SERVER_ORIGIN is process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test body in fresh copies of the game, the engine and the tests, as a new start of the app
/// would: statics (sm, gm, singletons, PlayerPrefs) begin empty. The body must capture nothing.
/// </summary>
public static class Fresh
{
    public static void Run(Action body)
    {
        if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) is Context) { body(); return; }
        var module = new Context().LoadFromAssemblyPath(typeof(Fresh).Assembly.Location).ManifestModule;
        var method = (MethodInfo)module.ResolveMethod(body.Method.MetadataToken);
        var target = body.Target == null ? null : RuntimeHelpers.GetUninitializedObject(module.ResolveType(body.Target.GetType().MetadataToken));
        try { method.Invoke(target, null); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }

    class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name is "Game" or "Engine" or "LitJson" or "Game.Tests" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
