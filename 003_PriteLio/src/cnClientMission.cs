/// <summary>The mission table, where the mission name strings are.</summary>
public enum cnClientMission
{
	eString_firstName = (int)TableContainer.TableObject.MissionTable,
}
