// A mail in a character's mailbox, as the server keeps it.
using System;

namespace GameServer
{
    public class Email
    {
        public long Index;
        public Character From;
        public string Subject, Content;
        public int Cash;
        public sItemBase[] Items = new sItemBase[4];
        public bool Read;
        public DateTime Sent;
    }
}
