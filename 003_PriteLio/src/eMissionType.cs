/// <summary>
/// MissionElement.m_iHMissionType: the journal allows one once mission, one monthly and four
/// weekly missions at a time.
/// </summary>
public enum eMissionType
{
	eMissionType_Once = 1,
	eMissionType_Monthly = 2,
	eMissionType_Weekly = 3,
}
