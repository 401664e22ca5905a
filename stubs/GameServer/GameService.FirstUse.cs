// First-use hints: the flags the client sets as each hint fires, kept per character and sent in the enter reply.
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameService
    {
        /// <summary>Each character's two flag words: hints 1..64 as bits 0..63 of the first, 65..128 of the second.</summary>
        readonly Dictionary<Character, long[]> firstUseFlags = new Dictionary<Character, long[]>();

        long[] FirstUseFlags(Character c)
        {
            long[] flags;
            if (!firstUseFlags.TryGetValue(c, out flags)) firstUseFlags[c] = flags = new long[2];
            return flags;
        }

        /// <summary>The hint's bit, as cnFirstUseSysManager.CheckCondition sets it; codes outside 1..128 set none.</summary>
        void FirstUseFlagSet(Session s, sP_CL2FE_REQ_PC_FIRST_USE_FLAG_SET req)
        {
            if (req.iFlagCode < 1 || req.iFlagCode > 128) return;
            FirstUseFlags(s.Selected)[(req.iFlagCode - 1) / 64] |= 1L << ((req.iFlagCode - 1) % 64);
        }
    }
}
