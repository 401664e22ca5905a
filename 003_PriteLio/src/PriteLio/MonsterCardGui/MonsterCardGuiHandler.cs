/*
 * Companion handler that MonsterCardGui.SetupHandler attaches. Every method here is empty, so the
 * enable and disable calls from MonsterCardGui currently have no effect.
 */
namespace PriteLio.MonsterCardGui
{
    public class MonsterCardGuiHandler : CnBehaviour
    {
        public MonsterCardGui MonsterCardGui;

        public override void Start()
        {
        }

        public void OnHandlerStart()
        {
        }

        public void OnHandlerEnable()
        {
        }

        public void OnHandlerDisable()
        {
        }

        public void RenderHandler()
        {
        }

        public void ClearHandler()
        {
        }
    }
}
