/// <summary>
/// Marks a component that spawns targets.
/// </summary>
public interface spawnPoint
{
}
