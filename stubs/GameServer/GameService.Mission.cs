// Missions: the tasks a character runs, kept in the server (the enter reply's nine running-quest
// slots). Ids are the literals cnMissionManager, cnMissionJournal and GameFrame.4 use.
namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_PC_TASK_START = 0x1300000B, CL2FE_REQ_PC_TASK_END = 0x1300000C, CL2FE_REQ_PC_TASK_STOP = 0x13000012;
        const uint FE2CL_REP_PC_TASK_START_SUCC = 0x3100001C, FE2CL_REP_PC_TASK_START_FAIL = 0x3100001D;
        const uint FE2CL_REP_PC_TASK_END_SUCC = 0x3100001E, FE2CL_REP_PC_TASK_END_FAIL = 0x3100001F;
        const uint FE2CL_REP_PC_TASK_STOP_SUCC = 0x3100002D, FE2CL_REP_PC_TASK_STOP_FAIL = 0x3100002E;
        /// <summary>sPCLoadData2CL.aRunningQuest holds nine.</summary>
        public const int RunningTasks = 9;

        void TaskStart(Session s, sP_CL2FE_REQ_PC_TASK_START req)
        {
            var tasks = s.Selected.Tasks;
            if (req.iTaskNum <= 0 || tasks.Contains(req.iTaskNum) || tasks.Count >= RunningTasks)
            {
                Send(s, FE2CL_REP_PC_TASK_START_FAIL, new sP_FE2CL_REP_PC_TASK_START_FAIL { iTaskNum = req.iTaskNum });
                return;
            }
            tasks.Add(req.iTaskNum);
            Send(s, FE2CL_REP_PC_TASK_START_SUCC, new sP_FE2CL_REP_PC_TASK_START_SUCC { iTaskNum = req.iTaskNum });
        }

        void TaskEnd(Session s, sP_CL2FE_REQ_PC_TASK_END req)
        {
            if (!s.Selected.Tasks.Remove(req.iTaskNum))
            {
                Send(s, FE2CL_REP_PC_TASK_END_FAIL, new sP_FE2CL_REP_PC_TASK_END_FAIL { iTaskNum = req.iTaskNum });
                return;
            }
            Send(s, FE2CL_REP_PC_TASK_END_SUCC, new sP_FE2CL_REP_PC_TASK_END_SUCC { iTaskNum = req.iTaskNum });
        }

        void TaskStop(Session s, sP_CL2FE_REQ_PC_TASK_STOP req)
        {
            if (!s.Selected.Tasks.Remove(req.iTaskNum))
            {
                Send(s, FE2CL_REP_PC_TASK_STOP_FAIL, new sP_FE2CL_REP_PC_TASK_STOP_FAIL { iErrorCode = 1 });
                return;
            }
            Send(s, FE2CL_REP_PC_TASK_STOP_SUCC, new sP_FE2CL_REP_PC_TASK_STOP_SUCC { iTaskNum = req.iTaskNum });
        }
    }
}
