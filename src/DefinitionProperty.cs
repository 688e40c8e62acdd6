/// <summary>
/// An empty class with only a parameterless constructor and no data.
/// </summary>
public class DefinitionProperty
{
	public DefinitionProperty()
	{
	}
}
