// The attendance event of the setting file: one reward a day, the days claimed in order, kept per
// character. Ids are the literals AttendanceEventGui and GameFrame.ReceivePacket use.
using System;

namespace GameServer
{
    public partial class GameService
    {
        const uint CL2FE_REQ_ATTENDANCE_EVENT = 0x130000A6, FE2CL_REP_ATTENDANCE_EVENT = 0x31000132;
        const int AttendanceDays = 18;      // the reply's arrays

        /// <summary>Per day: 2 claimed, 1 claimable now (the next day, once a calendar day), 0 not yet.</summary>
        short AttendanceStatus(Character c, int day)
        {
            if (day < c.AttendanceClaimed) return 2;
            bool next = day == c.AttendanceClaimed && c.LastAttendance.Date != DateTime.Now.Date;
            return (short)(next && c.Level >= settings.Attendance.Days[day].ReqLevel ? 1 : 0);
        }

        void SendAttendance(Session s)
        {
            Character c = s.Selected;
            var days = settings.Attendance.Days;
            var reply = new sP_FE2CL_REP_ATTENDANCE_EVENT
            {
                iEventStatus = 1,
                iPlayerDayStreak = c.AttendanceStreak,
                aAttendanceDays = new sAttendanceDay[AttendanceDays],
                aPlayerDayRewardArr = new short[AttendanceDays],
                iEventTitle = settings.Attendance.Title,
                iEventDesc = settings.Attendance.Desc,
            };
            for (int i = 0; i < days.Count && i < AttendanceDays; i++)
            {
                ServerSettings.AttendanceDay d = days[i];
                reply.aAttendanceDays[i] = new sAttendanceDay
                {
                    iID = (short)(i + 1), iDay = d.Day, iRare = d.Rare, iDayRewardTaros = d.Taros, iReqLevel = d.ReqLevel,
                    iDayRewardItem = new sItemBase { iType = d.Type, iID = d.Id, iOpt = d.Opt },
                };
                reply.aPlayerDayRewardArr[i] = AttendanceStatus(c, i);
            }
            Send(s, FE2CL_REP_ATTENDANCE_EVENT, reply);
        }

        /// <summary>
        /// Claims a claimable day: its item goes into a free inventory slot (a full inventory keeps
        /// the day unclaimed), its taros onto the character; the event comes back either way.
        /// </summary>
        void AttendanceClaim(Session s, sP_CL2FE_REQ_ATTENDANCE_EVENT req)
        {
            Character c = s.Selected;
            int day = req.reqAttendanceDay, free = Array.FindIndex(c.Inven, it => it.iID == 0);
            if (day >= 0 && day < settings.Attendance.Days.Count && AttendanceStatus(c, day) == 1)
            {
                ServerSettings.AttendanceDay d = settings.Attendance.Days[day];
                if (d.Id == 0 || free >= 0)
                {
                    if (d.Id != 0) Give(s, free, new sItemBase { iType = d.Type, iID = d.Id, iOpt = d.Opt });
                    c.Taros += d.Taros;
                    c.AttendanceStreak = c.LastAttendance.Date == DateTime.Now.Date.AddDays(-1) ? c.AttendanceStreak + 1 : 1;
                    c.LastAttendance = DateTime.Now;
                    c.AttendanceClaimed++;
                }
            }
            SendAttendance(s);
        }
    }
}
