namespace DMProxyClient
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed GUID keeps the COM identity of this interface stable, so reordering or changing
    /// members breaks existing COM callers.
    /// </summary>
    [Guid("9B0709F3-3961-4194-B2E2-2F3D4FE00DA9")]
    public interface IProxyClient
    {
        /// <value><c>true</c> if this instance is available; otherwise, <c>false</c>.</value>
        bool IsAvailable
        {
           // The members below return no result objects and report outcomes through int, string or
           // bool values plus these state properties.
           get;
        }

        /// <value><c>true</c> if this instance is time out; otherwise, <c>false</c>.</value>
        bool IsTimeOut
        {
            // This state is read by the caller after a call that takes a timeout argument, such as
            // IsSelDelEnabled or GetClientInfoRAW.
            get;
        }

        /// <value>The media MSG.</value>
        string MediaMsg
        {
            get;
        }

        /// <value>The off line MSG.</value>
        string OffLineMsg
        {
            get;
        }

        /// <value>The job ID.</value>
        int JobID
        {
            // This is an int even though CancelReqForJobID takes the job ID as a ulong, so callers
            // convert between the two widths.
            get;
        }

        /// <value>The failure reason.</value>
        string FailureReason
        {
            get;
        }

        /// <value>The session ID.</value>
        int SessionID
        {
            // SessionID is exposed only as a getter, so no member of this interface sets it
            // directly.
            get;
        }

        /// <summary>
        /// Submits the req and recv job ID.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="inExchangeServer">The in exchange server.</param>
        /// <param name="inSourcePath">The in source path.</param>
        /// <param name="inDestinationPath">The in destination path.</param>
        /// <param name="inOption">The in option.</param>
        /// <param name="inCommCellID">The in comm cell ID.</param>
        /// <param name="inAppType">Type of the in app.</param>
        /// <param name="inUserName">Name of the in user.</param>
        int SubmitReqAndRecvJobID(string inURL, string inExchangeServer, string inSourcePath, string inDestinationPath, int inOption, int inCommCellID, int inAppType, string inUserName);

        /// <summary>
        /// Completes the req.
        /// </summary>
        int CompleteReq();

        /// <summary>
        /// Cancels the req for job ID.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="inExchangeServer">The in exchange server.</param>
        /// <param name="inJobID">The in job ID.</param>
        int CancelReqForJobID(string inURL, string inExchangeServer, 
            ulong inJobID);

        /// <summary>
        /// Determines whether [is sel del enabled] [the specified URL].
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="inExchangeServer">The in exchange server.</param>
        /// <param name="inTimeOut">The in time out.</param>
        int IsSelDelEnabled(string inURL, string inExchangeServer, int inTimeOut);

        /// <summary>
        /// Gets the client information raw.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="inExchangeServer">The in exchange server.</param>
        /// <param name="outBlobByteArray">The out BLOB byte array.</param>
        /// <param name="inMsgSize">Size of the in MSG.</param>
        /// <param name="inTimeOut">The in time out.</param>
        int GetClientInfoRAW(string inURL, string inExchangeServer, 
            out byte[] outBlobByteArray, int inMsgSize, int inTimeOut);

        /// <summary>
        /// Connects the request to ev MGR s.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="inExchangeServer">The in exchange server.</param>
        int ConnectRequestToEvMgrS(string inURL, string inExchangeServer);

        /// <summary>
        /// Disconnects the request to ev MGR s.
        /// </summary>
        int DisconnectRequestToEvMgrS();

        /// <summary>
        /// Sends the request to ev MGR s.
        /// </summary>
        /// <param name="inBlobByteArray">The in BLOB byte array.</param>
        /// <param name="inBlobSize">Size of the in BLOB.</param>
        int SendRequestToEvMgrS(byte[] inBlobByteArray, int inBlobSize);

        /// <summary>
        /// Recvs the request to ev MGR s.
        /// </summary>
        /// <param name="outBlobByteArray">The out BLOB byte array.</param>
        /// <param name="inBlobSize">Size of the in BLOB.</param>
        int RecvRequestToEvMgrS(
           out byte[] outBlobByteArray, int inBlobSize);

        /// <summary>
        /// Fetches the message URL.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="ExchangeServer">The exchange server.</param>
        /// <param name="EvMgrCPort">The ev MGR c port.</param>
        /// <param name="IpFamilyPref">The ip family pref.</param>
        /// <param name="LnkOws">The LNK ows.</param>
        /// <param name="Instance">The instance.</param>
        string FetchMsgUrl(string inURL, string ExchangeServer, int EvMgrCPort, 
                          int IpFamilyPref, string LnkOws, string Instance);

        /// <summary>
        /// Fetches the java GUI web URL.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="ExchangeServer">The exchange server.</param>
        /// <param name="EvMgrCPort">The ev MGR c port.</param>
        /// <param name="IpFamilyPref">The ip family pref.</param>
        /// <param name="Instance">The instance.</param>
        /// <param name="Version">The version.</param>
        /// <param name="UserName">Name of the user.</param>
        string FetchJavaGuiWebUrl(string inURL, string ExchangeServer, int EvMgrCPort, 
                         int IpFamilyPref, string Instance, uint Version, string UserName);

        /// <summary>
        /// Fetches the search page URL.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="ExchangeServer">The exchange server.</param>
        /// <param name="EvMgrCPort">The ev MGR c port.</param>
        /// <param name="IpFamilyPref">The ip family pref.</param>
        /// <param name="Instance">The instance.</param>
        /// <param name="CommCellId">The comm cell id.</param>
        /// <param name="UserName">Name of the user.</param>
        /// <param name="UrlOption">The URL option.</param>
        /// <param name="Version">The version.</param>
        string FetchSearchPageUrl(string inURL, string ExchangeServer, int EvMgrCPort, 
                         int IpFamilyPref, string Instance, uint CommCellId, 
                         string UserName, uint UrlOption, uint Version);
       
        /// <summary>
        /// Fetches the DB mine tool path.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="ExchangeServer">The exchange server.</param>
        /// <param name="EvMgrCPort">The ev MGR c port.</param>
        /// <param name="IpFamilyPref">The ip family pref.</param>
        /// <param name="Instance">The instance.</param>
        /// <param name="AppId">The app id.</param>
        /// <param name="ClientHostName">Name of the client host.</param>
        string FetchDBMineToolPath(string inURL, string ExchangeServer, int EvMgrCPort, 
                       int IpFamilyPref, string Instance, uint AppId, string ClientHostName);

        /// <summary>
        /// Sets the addin session info.
        /// </summary>
        /// <param name="inURL">The URL.</param>
        /// <param name="ExchangeServer">The exchange server.</param>
        /// <param name="EvMgrCPort">The ev MGR c port.</param>
        /// <param name="IpFamilyPref">The ip family pref.</param>
        /// <param name="Instance">The instance.</param>
        /// <param name="AppType">Type of the app.</param>
        /// <param name="ProcessId">The process id.</param>
        /// <param name="Guid">The GUID.</param>
        /// <param name="UserMailBox">The user mail box.</param>
        bool SetAddinSessionInfo(string inURL, string ExchangeServer, int EvMgrCPort, int IpFamilyPref, 
                                string Instance, uint AppType, uint ProcessId, 
                                string Guid, string UserMailBox);

        /// <summary>
        /// Sets the credential.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="domain">The domain.</param>
        void SetCredential(string userName, string password, string domain);
    }
}
