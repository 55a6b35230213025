/// <summary>
/// Declares a loadable database contract and names seven database kinds, valued 0 to 6.
/// </summary>
public interface IDatabase{
	
	void LoadDatabase();
}

public enum DatabaseType
{
	TeamDatabase,
	StadiumDatabase,
	EffectDatabase,
	TutorialDatabase,
	CharacterActionDatabase,
	ItemDatabase,
	CustomizeCharacterDatabase
}
