// The guide changer: the character's guide (mentor), kept in the server and sent in the enter reply.
namespace GameServer
{
    public partial class GameService
    {
        /// <summary>
        /// A change to one of the four guides the changer offers (1..4) other than the current one is made and
        /// counted; any other is refused with the malfunction reply, which closes the changer.
        /// </summary>
        void ChangeMentor(Session s, sP_CL2FE_REQ_PC_CHANGE_MENTOR req)
        {
            Character c = s.Selected;
            if (req.iMentor < 1 || req.iMentor > 4 || req.iMentor == c.Mentor)
            {
                SendBare(s, (uint)PACKET_TYPE.SC_MENTOR_SERVER_MALFUNCTION);
                return;
            }
            c.Mentor = req.iMentor;
            c.MentorCount++;
            Send(s, (uint)PACKET_TYPE.SC_PC_CHANGE_MENTOR_SUCC, new sP_FE2CL_REP_PC_CHANGE_MENTOR_SUCC { iMentorCnt = c.MentorCount, iFusionMatter = c.FusionMatter, iMentor = c.Mentor });
        }
    }
}
