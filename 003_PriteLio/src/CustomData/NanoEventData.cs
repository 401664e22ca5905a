/*
 * Bundles a nano element and its string table entry with three dictionaries keyed by int that map
 * to strings, named for skill VO, base sound and effect data.
 */
using System.Collections.Generic;

namespace CustomData
{
    public class NanoEventData
    {
        public NanoElement m_pNanoData { get; set; }

        public StringTableElement m_pNanoStringData { get; set; }

        public Dictionary<int, string> NanoSkillVOStr { get; set; }

        public Dictionary<int, string> NanoSkillBaseSoundData { get; set; }

        public Dictionary<int, string> NanoSkillEffectData { get; set; }
    }
}
