using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world: no objects, a zero clock, no saved prefs or put-in assets.</summary>
public abstract class World
{
    protected World()
    {
        EngineLoop.Reset();
    }
}
