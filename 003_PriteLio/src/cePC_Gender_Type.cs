/// <summary>
/// sPCStyle.iGender: 1 male, 2 female.
/// </summary>
public enum cePC_Gender_Type
{
	PC_MALE = 1,
	PC_FEMALE = 2,
}
