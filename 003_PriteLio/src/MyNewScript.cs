/// <summary>
/// CnBehaviour that logs a warning naming its Transform when enabled, started and disabled, and
/// does nothing per frame.
/// </summary>
public class MyNewScript : CnBehaviour
{
    public override void OnEnable()
    {
        Logger.LogWarning("MyNewScript OnEnable called!" + Transform.name);
    }

    public override void Start()
    {
        Logger.LogWarning("MyNewScript Start called!" + Transform.name);
    }

    public override void Update()
    {
    }

    public override void OnDisable()
    {
        Logger.LogWarning("MyNewScript OnDisable called!" + Transform.name);
    }
}
