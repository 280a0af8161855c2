namespace DMRequestProxyLib
{
    /// <summary>
    /// Request of RecoverySubmitReqOP; both paths are Base64 of their UTF-8 text.
    /// </summary>
    public class RecoverySubmitReq
    {
        public string Option;
        public string AppType;
        public string CommCellID;
        public string SourcePath;
        public string DestinationPath;
        public string UserName;
        public string ExchangeServer;
    }

    /// <summary>
    /// Request of RecoveryCheckReqOP.
    /// </summary>
    public class RecoveryCheckReq
    {
        public string SessionID;
    }

    /// <summary>
    /// Request of RecoveryCancelReqOP.
    /// </summary>
    public class RecoveryCancelReq
    {
        public string JobID;
        public string ExchangeServer;
    }

    /// <summary>
    /// Response of the submit, check and cancel operations.
    /// </summary>
    public class RecoveryResp
    {
        public string Status;
        public string SessionID;
        public string JobID;
        public string MediaMsg;
        public string OffLineMsg;
    }

    /// <summary>
    /// Request of IsSelDelEnabledOP.
    /// </summary>
    public class IsSelDelEnabledReq
    {
        public string TimeOut;
        public string ExchangeServer;
    }

    /// <summary>
    /// Response of IsSelDelEnabledOP; both values are "true" or "false".
    /// </summary>
    public class IsSelDelEnabledResp
    {
        public string IsAvailable;
        public string IsTimeOut;
    }

    /// <summary>
    /// Request of GetClientInfoRAWOP.
    /// </summary>
    public class GetClientInfoRAWReq
    {
        public string ExchangeServer;
        public string MsgSize;
        public string TimeOut;
    }

    /// <summary>
    /// Response of GetClientInfoRAWOP.
    /// </summary>
    public class GetClientInfoRAWResp
    {
        public string IsTimeOut;
        public string BlobBase64;
    }

    /// <summary>
    /// Request of ConnectRequestToEvMgrSOP.
    /// </summary>
    public class ConnectRequestToEvMgrS
    {
        public string EvMgrSServer;
    }

    /// <summary>
    /// Response of ConnectRequestToEvMgrSOP.
    /// </summary>
    public class ConnectResponseFromEvMgrS
    {
        public string SessionID;
    }

    /// <summary>
    /// Request of SendRequestToEvMgrSOP.
    /// </summary>
    public class SendRequestToEvMgrS
    {
        public string SessionID;
        public string BlobBase64;
    }

    /// <summary>
    /// Response of SendRequestToEvMgrSOP.
    /// </summary>
    public class SendResponseFromEvMgrS
    {
        public string BytesWritten;
    }

    /// <summary>
    /// Request of RecvRequestToEvMgrSOP.
    /// </summary>
    public class RecvRequestToEvMgrS
    {
        public string SessionID;
        public string BlobSize;
    }

    /// <summary>
    /// Response of RecvRequestToEvMgrSOP.
    /// </summary>
    public class RecvResponseFromEvMgrS
    {
        public string BlobBase64;
    }

    /// <summary>
    /// Request of DisconnectRequestToEvMgrSOP.
    /// </summary>
    public class DisconnectRequestToEvMgrS
    {
        public string SessionID;
    }

    /// <summary>
    /// Request of FetchMsgUrlOP.
    /// </summary>
    public class FetchMsgUrlReq
    {
        public string ExchangeServer;
        public string EvMgrPort;
        public string IpFamilyPref;
        public string LnkOws;
        public string Instance;
    }

    /// <summary>
    /// Response of FetchMsgUrlOP.
    /// </summary>
    public class FetchMsgUrlResp
    {
        public bool Status;
        public string MsgUrl;
    }

    /// <summary>
    /// Request of FetchJavaGuiWebUrlOP.
    /// </summary>
    public class FetchJavaGuiWebUrlReq
    {
        public string ExchangeServer;
        public int EvMgrPort;
        public int IpFamilyPref;
        public string Instance;
        public uint Version;
        public string UserName;
    }

    /// <summary>
    /// Response of FetchJavaGuiWebUrlOP; WebUrl is Base64 of its ASCII text.
    /// </summary>
    public class FetchJavaGuiWebUrlResp
    {
        public bool Status;
        public string WebUrl;
    }

    /// <summary>
    /// Request of FetchSearchPageUrlOP.
    /// </summary>
    public class FetchSearchPageUrlReq
    {
        public string ExchangeServer;
        public int EvMgrPort;
        public int IpFamilyPref;
        public string Instance;
        public uint CommCellID;
        public uint Version;
        public string UserName;
        public uint UrlOption;
    }

    /// <summary>
    /// Response of FetchSearchPageUrlOP.
    /// </summary>
    public class FetchSearchPageUrlResp
    {
        public bool Status;
        public string WebUrl;
    }

    /// <summary>
    /// Request of FetchDBMineToolPathOP.
    /// </summary>
    public class FetchDBMineToolPathReq
    {
        public string ExchangeServer;
        public int EvMgrPort;
        public int IpFamilyPref;
        public string Instance;
        public uint AppId;
        public string ClientHostName;
    }

    /// <summary>
    /// Response of FetchDBMineToolPathOP.
    /// </summary>
    public class FetchDBMineToolPathResp
    {
        public bool Status;
        public string Path;
    }

    /// <summary>
    /// Request of SetAddinSessionInfoOP; UserMailBox is Base64 of its ASCII text.
    /// </summary>
    public class SetAddinSessionInfoReq
    {
        public string ExchangeServer;
        public int EvMgrPort;
        public int IpFamilyPref;
        public string Instance;
        public uint AppType;
        public uint ProcessId;
        public string Guid;
        public string UserMailBox;
    }

    /// <summary>
    /// Response of SetAddinSessionInfoOP.
    /// </summary>
    public class SetAddinSessionInfoResp
    {
        public bool Status;
    }
}
