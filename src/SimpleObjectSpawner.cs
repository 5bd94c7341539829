/// <summary>
/// Single-prefab spawner specialized for SimpleObjectSpawnable prefabs.
/// </summary>
public class SimpleObjectSpawner : Spawner<SimpleObjectSpawnable> 
{
}
