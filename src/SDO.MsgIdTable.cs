using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// Ties each reply and notification type to its MSGID_* value. NetworkManager hands a message
    /// that comes back to the handlers registered for this id.
    /// </summary>
    public static class MsgIdTable
    {
        static readonly Dictionary<Type, ushort> s_Ids = new Dictionary<Type, ushort>
        {
            { typeof(RLSBeKickedOutNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_BEKICKEDOUT_NOTI },
        };

        public static bool TryGetId(Type type, out ushort id)
        {
            return s_Ids.TryGetValue(type, out id);
        }
    }
}
