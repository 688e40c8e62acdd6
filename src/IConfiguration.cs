/// <summary>
/// Contract for building a Character from a Definition, optionally at a given level.
/// </summary>
public interface IConfiguration
{
    Character SetupConfig(Definition unitDef, Character paramChar);
    Character SetupConfig(Definition unitDef, Character paramChar, int level);
}
