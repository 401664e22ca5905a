// E-mail between characters the server holds: pages of the mailbox, reading, sending with taros
// and up to four items, taking them out, deleting.
using System;
using System.Runtime.InteropServices;

namespace GameServer
{
    public partial class GameService
    {
        /// <summary>Panel_EmailList shows pages 1 to 4 of 5 mails.</summary>
        const int MailPage = 5, MailPages = 4;
        long nextEmailIndex = 1;

        Character FindByUid(long uid)
        {
            foreach (Account a in accounts.Values)
            {
                Character c = a.Find(uid);
                if (c != null) return c;
            }
            return null;
        }

        static sSYSTEMTIME SystemTime(DateTime t)
        {
            return new sSYSTEMTIME { wYear = t.Year, wMonth = t.Month, wDayOfWeek = (int)t.DayOfWeek, wDay = t.Day, wHour = t.Hour, wMinute = t.Minute, wSecond = t.Second };
        }

        void MailPageList(Session s, sP_CL2FE_REQ_PC_RECV_EMAIL_PAGE_LIST req)
        {
            if (req.iPageNum < 1 || req.iPageNum > MailPages)
            {
                Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL, new sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_FAIL { iErrorCode = 1, iPageNum = req.iPageNum });
                return;
            }
            var page = new sP_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC { iPageNum = req.iPageNum, aEmailInfo = new sEmailInfo[MailPage] };
            var mail = s.Selected.Mail;
            for (int i = 0, n = (req.iPageNum - 1) * MailPage; i < MailPage && n + i < mail.Count; i++)
            {
                Email e = mail[n + i];
                page.aEmailInfo[i] = new sEmailInfo
                {
                    iEmailIndex = e.Index,
                    iFromPCUID = e.From.Uid,
                    szFirstName = e.From.Style.szFirstName,
                    szLastName = e.From.Style.szLastName,
                    szSubject = e.Subject,
                    iReadFlag = e.Read ? 1 : 0,
                    SendTime = SystemTime(e.Sent),
                    iItemCandyFlag = e.Cash > 0 || Array.Exists(e.Items, it => it.iID != 0) ? 1 : 0,
                };
            }
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_PAGE_LIST_SUCC, page);
        }

        void MailRead(Session s, sP_CL2FE_REQ_PC_READ_EMAIL req)
        {
            Email e = s.Selected.Mail.Find(m => m.Index == req.iEmailIndex);
            if (e == null)
            {
                Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_READ_EMAIL_FAIL, new sP_FE2CL_REP_PC_READ_EMAIL_FAIL { iEmailIndex = req.iEmailIndex, iErrorCode = 1 });
                return;
            }
            e.Read = true;
            var items = new sItemBase[10];
            Array.Copy(e.Items, items, e.Items.Length);
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_READ_EMAIL_SUCC, new sP_FE2CL_REP_PC_READ_EMAIL_SUCC { aItem = items, iEmailIndex = e.Index, iCash = e.Cash, szContent = e.Content });
        }

        /// <summary>
        /// The taros and the attached items (each still in the inventory slot the request names;
        /// part of a stack for general items) leave the sender for the addressee's mailbox.
        /// </summary>
        void MailSend(Session s, sP_CL2FE_REQ_PC_SEND_EMAIL req)
        {
            Character c = s.Selected, to = FindByUid(req.iTo_PCUID);
            sEmailItemInfoFromCL[] attached = req.aItem ?? new sEmailItemInfoFromCL[4];
            bool itemsHeld = Array.TrueForAll(attached, a => a.ItemInven.iID == 0 ||
                a.iSlotNum >= 0 && a.iSlotNum < InvenSlots && c.Inven[a.iSlotNum].iID == a.ItemInven.iID && c.Inven[a.iSlotNum].iType == a.ItemInven.iType
                && (a.ItemInven.iType != GeneralItem || a.ItemInven.iOpt > 0 && a.ItemInven.iOpt <= c.Inven[a.iSlotNum].iOpt));
            // The client's codes (EmailMode): 1 too few taros, 2 no such player, 3 any other failure.
            int error = to == null || to == c ? 2 : req.iCash < 0 || req.iCash > c.Taros ? 1 : to.Mail.Count >= MailPage * MailPages || !itemsHeld ? 3 : 0;
            if (error != 0)
            {
                Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_SEND_EMAIL_FAIL, new sP_FE2CL_REP_PC_SEND_EMAIL_FAIL { iErrorCode = error });
                return;
            }
            var e = new Email { Index = nextEmailIndex++, From = c, Subject = req.szSubject, Content = req.szContent, Cash = req.iCash, Sent = DateTime.Now };
            for (int i = 0; i < attached.Length && i < e.Items.Length; i++)
            {
                sEmailItemInfoFromCL a = attached[i];
                if (a.ItemInven.iID == 0) continue;
                e.Items[i] = c.Inven[a.iSlotNum];
                if (a.ItemInven.iType == GeneralItem && a.ItemInven.iOpt < c.Inven[a.iSlotNum].iOpt)
                {
                    e.Items[i].iOpt = a.ItemInven.iOpt;
                    c.Inven[a.iSlotNum].iOpt -= a.ItemInven.iOpt;
                }
                else c.Inven[a.iSlotNum] = default(sItemBase);
            }
            c.Taros -= req.iCash;
            to.Mail.Insert(0, e);
            // The bag slots the mail changed, as the client keeps them: the success reply clears the slots of the items
            // it names but leaves general items' (EmailMode), whose stack left the give-item reply sets.
            foreach (sEmailItemInfoFromCL a in attached)
                if (a.ItemInven.iID != 0) Give(s, a.iSlotNum, c.Inven[a.iSlotNum]);
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_SEND_EMAIL_SUCC, new sP_FE2CL_REP_PC_SEND_EMAIL_SUCC { aItem = attached, iCandy = c.Taros });
        }

        void MailTakeTaros(Session s, sP_CL2FE_REQ_PC_RECV_EMAIL_CANDY req)
        {
            Character c = s.Selected;
            Email e = c.Mail.Find(m => m.Index == req.iEmailIndex);
            if (e == null || e.Cash == 0)
            {
                Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_CANDY_FAIL, new sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_FAIL { iErrorCode = 1 });
                return;
            }
            c.Taros += e.Cash;
            e.Cash = 0;
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC, new sP_FE2CL_REP_PC_RECV_EMAIL_CANDY_SUCC { iCandy = c.Taros });
        }

        /// <summary>An attachment goes into an inventory slot through the give-item reply, which puts it there.</summary>
        void Give(Session s, int slot, sItemBase item)
        {
            s.Selected.Inven[slot] = item;
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_GIVE_ITEM_SUCC, new sP_FE2CL_REP_PC_GIVE_ITEM_SUCC { eIL = 1, iSlotNum = slot, Item = item });
        }

        /// <summary>iEmailItemSlot counts from 1 (EmailMode).</summary>
        void MailTakeItem(Session s, sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM req)
        {
            Character c = s.Selected;
            Email e = c.Mail.Find(m => m.Index == req.iEmailIndex);
            int i = req.iEmailItemSlot - 1;
            if (e == null || i < 0 || i >= e.Items.Length || e.Items[i].iID == 0 || req.iSlotNum < 0 || req.iSlotNum >= InvenSlots || c.Inven[req.iSlotNum].iID != 0)
            {
                Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL, new sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_FAIL { iErrorCode = 1 });
                return;
            }
            Give(s, req.iSlotNum, e.Items[i]);
            e.Items[i] = default(sItemBase);
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC, new sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_SUCC { iEmailIndex = e.Index, iEmailItemSlot = req.iEmailItemSlot });
        }

        /// <summary>All attachments into free inventory slots, or none when they do not fit.</summary>
        void MailTakeAll(Session s, sP_CL2FE_REQ_PC_RECV_EMAIL_ITEM_ALL req)
        {
            Character c = s.Selected;
            Email e = c.Mail.Find(m => m.Index == req.iEmailIndex);
            int free = Array.FindAll(c.Inven, it => it.iID == 0).Length;
            if (e == null || Array.FindAll(e.Items, it => it.iID != 0).Length > free)
            {
                Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_FAIL, new sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_FAIL { iErrorCode = 1 });
                return;
            }
            for (int i = 0; i < e.Items.Length; i++)
            {
                if (e.Items[i].iID == 0) continue;
                Give(s, Array.FindIndex(c.Inven, it => it.iID == 0), e.Items[i]);
                e.Items[i] = default(sItemBase);
            }
            Send(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_SUCC, new sP_FE2CL_REP_PC_RECV_EMAIL_ITEM_ALL_SUCC());
        }

        /// <summary>EmailMode reads no body from the success reply.</summary>
        void MailDelete(Session s, sP_CL2FE_REQ_PC_DELETE_EMAIL req)
        {
            foreach (long index in req.iEmailIndexArray ?? new long[0])
                if (index != 0) s.Selected.Mail.RemoveAll(m => m.Index == index);
            SendBare(s, (uint)PACKETTYPE.P_FE2CL_REP_PC_DELETE_EMAIL_SUCC);
        }
    }
}
