/// <summary>
/// An action checked against the status table's condition map (two columns per action: self,
/// other). GameCondition takes it as a number; no caller names an action yet.
/// </summary>
public enum eCheckCondition
{
}
