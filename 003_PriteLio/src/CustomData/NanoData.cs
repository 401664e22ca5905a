
/*
 * Pairs one nano element with its string table entry as settable properties.
 */
namespace CustomData
{
    public class NanoData
    {
        public NanoElement m_pNanoData { get; set; }

        public StringTableElement m_pNanoStringData { get; set; }
    }
}
