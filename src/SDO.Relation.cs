using System;
using System.Collections.Generic;

namespace SDO
{
    public enum MSGID_RELATIONSERVER
    {
        MSGID_RLS_BEKICKEDOUT_NOTI = 2001,
    }

    public class RLSBeKickedOutNoti
    {
        public string kickerName = string.Empty;
    }
}
