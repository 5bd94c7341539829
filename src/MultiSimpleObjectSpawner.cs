/// <summary>
/// Multi-prefab spawner whose spawned objects are SimpleObjectSpawnable instances.
/// </summary>
public class MultiSimpleObjectSpawner : MultiObjectSpawner<SimpleObjectSpawnable> 
{
}
