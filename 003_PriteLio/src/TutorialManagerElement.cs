/// <summary>The tutorial run request; the hub drops it (see ManagerType.Tutorial).</summary>
public class TutorialManagerElement
{
	public enum ElementType
	{
		RunTutorial = 3,
	}
}
