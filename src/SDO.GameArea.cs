using System;
using System.Collections.Generic;

namespace SDO
{
    public class GASExitGameReq
    {
        public long nRoleID;
    }

    public class GASExitGameResp
    {
        public int nErrorCode;
    }
}
