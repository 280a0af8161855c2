/*
 * Wraps one shared SOAP service client so a caller can submit, poll and cancel recovery jobs,
 * query feature state, fetch URLs and paths, and pass raw byte blobs through a session. The
 * constructor sets credentials, a process-wide certificate policy and an optional client
 * certificate read from the registry. Most methods take a URL, store it in sURL and point the
 * shared client at it, so CompleteReq and the EvMgrS send, receive and disconnect calls reuse
 * whatever endpoint was set last. iSessionID is shared state: SubmitReqAndRecvJobID or
 * ConnectRequestToEvMgrS must run first to fill it for those later calls. Failures are mostly
 * reported through FailureReason and sentinel return values, though some calls let exceptions
 * reach the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Web.Services;
using System.Xml;
using DMRequestProxyLib;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using System.Text;
using System.Net;

namespace DMProxyClient
{
    /// <summary>
    /// Fixed GUID that identifies this class to COM; changing it changes the identity registered
    /// clients bind to.
    /// </summary>
    [GuidAttribute("C267F627-8AB9-4201-BA74-36F0FFF999EF")]
    public class ProxyClient: IProxyClient
    {
        /// <summary>
        /// Session key taken from the service; 0 means no session, and CompleteReq rejects any
        /// value at or below 0.
        /// </summary>
        private int iSessionID;
        private int iJobID;
        /// <summary>
        /// Last error text; submit and the successful EvMgrS calls reset it to empty, but other
        /// methods only write it on failure and leave an earlier message in place on success.
        /// </summary>
        private string sFailureReason;
        /// <summary>
        /// Endpoint of the most recent call that took a URL; kept equal to oProxyWebService.Url.
        /// </summary>
        private string sURL;
        /// <summary>
        /// Filled by IsSelDelEnabled; the time-out flag below is also set by GetClientInfoRAW.
        /// </summary>
        private bool m_iIsAvailable;
        private bool m_iIsTimeOut;
        /// <summary>
        /// Copied from the last submit response; the offline message is also refreshed by
        /// CompleteReq.
        /// </summary>
        private string m_mediaMsg;
        private string m_offLineMsg;
        /// <summary>
        /// Single service client shared by every call, so its Url, credentials and client
        /// certificates persist from one call to the next.
        /// </summary>
        DMProxyWebServiceEx oProxyWebService;

        public ProxyClient()
        {
            iSessionID = 0;
            iJobID     = 0;
            sURL       = "";
            oProxyWebService = new DMProxyWebServiceEx();
            RegistryKey rk = Registry.LocalMachine;
            RegistryKey rkSubKey = null;
            
            // Default credentials apply until SetCredential replaces them. The policy assigned
            // next goes on the static ServicePointManager, so it governs every HTTPS request in
            // the process, not only this client's.
            oProxyWebService.Credentials =
                System.Net.CredentialCache.DefaultCredentials;
            // Set Certificate policy
            System.Net.ServicePointManager.CertificatePolicy = new
                TrustAllCertificatePolicy();

            try
            {
                // The certificate file path is optional: a missing key, a missing value or an
                // empty string leaves the client without a certificate.
                rkSubKey = rk.OpenSubKey(@"Software\Microsoft\Office\Outlook\Addins\Galaxy.Ex2KMBDM.CVEAAddin");
                if (rkSubKey != null)
                {
                    // try to retrieve the value
                    Object oValue = rkSubKey.GetValue("ClientCertificate");
                    if (oValue != null)
                    {
                        // Convert object to string.
                        string CertFile = oValue.ToString();
                        if (CertFile.Length != 0)
                        {
                            // CreateFromCertFile throws if the file cannot be read or parsed;
                            // nothing catches it, so the exception leaves the constructor after
                            // finally closes the keys.
                            X509Certificate cert = X509Certificate.CreateFromCertFile(CertFile);
                            oProxyWebService.ClientCertificates.Add(cert);
                        }
                    }
                }
            }
            finally
            {
                if (rkSubKey != null)
                    rkSubKey.Close();
                // Runs on every path, including when OpenSubKey or certificate loading throws.
                rk.Close();
            }
        }

        public int JobID
        {
            get{return iJobID;}
            set{iJobID = value;}
        }

        public string FailureReason
        {
            get{return sFailureReason;}
            set{sFailureReason = value;}
        }

        public string URL
        {
            get{return sURL;}
            set{sURL = value;}
        }

        public int SessionID
        {
            get { return iSessionID; }
            set { iSessionID = value; }
        }


        public bool IsAvailable
        {
            get { return m_iIsAvailable; }
            set { m_iIsAvailable = value; }
        }

        public bool IsTimeOut
        {
            get { return m_iIsTimeOut; }
            set { m_iIsTimeOut = value; }
        }

        public string MediaMsg
        {
            get { return m_mediaMsg; }
            set { m_mediaMsg = value; }
        }

        public string OffLineMsg
        {
            get { return m_offLineMsg; }
            set { m_offLineMsg = value; }
        }


        /// <summary>
        /// Returns 0 only when no exception occurred and the response Status equals "Submitted";
        /// otherwise returns 1 with FailureReason set. On success SessionID, JobID, MediaMsg and
        /// OffLineMsg come from the response, and that SessionID is what CompleteReq later polls.
        /// </summary>
        public int SubmitReqAndRecvJobID(
            string inURL,
            string inExchangeServer,
            string inSourcePath,
            string inDestinationPath,
            int    inOption,
            int    inCommCellID,
            int    inAppType,
            string inUserName)
        {
            RecoverySubmitReq oRequest = new RecoverySubmitReq();
            UTF8Encoding encoding = new UTF8Encoding();

            RecoveryResp oResponse = new RecoveryResp();

            oResponse.Status = "NotSubmitted";

            oRequest.Option           = Convert.ToString(inOption);
            oRequest.AppType          = Convert.ToString(inAppType);
            oRequest.CommCellID       = Convert.ToString(inCommCellID);
            // Paths travel as Base64 of their UTF-8 bytes, so non-ASCII characters are carried as
            // plain ASCII text; for example "C:\a" becomes "QzpcYQ==".
            oRequest.SourcePath       = Convert.ToBase64String( encoding.GetBytes( inSourcePath ) );
            oRequest.DestinationPath  = Convert.ToBase64String( encoding.GetBytes( inDestinationPath ) );
            oRequest.UserName         = inUserName;
            oRequest.ExchangeServer   = inExchangeServer;
            sURL                  = inURL;
            oProxyWebService.Url  = sURL;
            // Cleared first so the outcome test below can tell an exception from this call apart
            // from an earlier call's message.
            FailureReason         = "";
            JobID                 = 0;

            try
            {
                oResponse      = oProxyWebService.RecoverySubmitReqOP( oRequest );
                // A non-numeric SessionID or JobID makes Convert.ToInt32 throw into the catch, so
                // the call reports failure even if Status was "Submitted"; iSessionID may already
                // hold the new value when only the JobID conversion fails. A null string converts
                // to 0.
                iSessionID     = Convert.ToInt32( oResponse.SessionID );
                JobID          = Convert.ToInt32( oResponse.JobID );
                MediaMsg       = oResponse.MediaMsg;
                OffLineMsg     = oResponse.OffLineMsg;
            }
            catch (XmlException xmlex)
            {
                // Malformed XML gets the "occurred" prefix and every other exception gets the
                // "thrown" prefix, which lets a reader tell the two cases apart.
                FailureReason = String.Format("Exception occurred: {0}", xmlex.Message);
            }
            catch (Exception ex)
            {
                FailureReason = String.Format("Exception thrown: {0}", ex.Message);
            }
            finally
            {
            }

            // Three outcomes: no error and "Submitted" gives 0; no error with any other status
            // gives 1 and puts that status in FailureReason; an exception already recorded gives 1
            // and keeps its message.
            if ((FailureReason == "") &&
                (oResponse.Status.CompareTo("Submitted") == 0))
            {
                FailureReason = "";
                return 0;
            }
            else if (FailureReason == "")
            {
                FailureReason  = String.Format("Submission failed. Error: {0}", oResponse.Status);
                return 1;
            }

            // Reached only when an exception was caught above.
            return 1;
        }

        /// <summary>
        /// Polls the job by session ID and returns Status parsed as an integer, or -1 when no
        /// session exists or the call or parsing fails. It uses the Url left by the last call that
        /// took one, normally SubmitReqAndRecvJobID.
        /// </summary>
        public int CompleteReq()
        {
            int iReturnValue = -1;
            try
            {
                RecoveryCheckReq oRequest = new RecoveryCheckReq();
                if (this.iSessionID <= 0)
                {
                    FailureReason = String.Format("Invalid iSessionID: {0}", this.iSessionID);
                    return iReturnValue;
                }
                oRequest.SessionID        = Convert.ToString( iSessionID );
                RecoveryResp oResponse    = oProxyWebService.RecoveryCheckReqOP( oRequest );
                m_offLineMsg = oResponse.OffLineMsg;
                // A non-numeric Status throws into the catch and leaves the -1 default, but
                // m_offLineMsg has already been updated by then.
                iReturnValue              = Convert.ToInt32( oResponse.Status );
            }
            catch (Exception ex)
            {
                FailureReason = String.Format("Exception occurred: {0}", ex.Message);
            }

            return iReturnValue;
        }

        /// <summary>
        /// Cancels by job ID regardless of the stored session and returns Status parsed as an
        /// integer. There is no try block, so service errors and a non-numeric Status reach the
        /// caller, and FailureReason is not touched.
        /// </summary>
        public int CancelReqForJobID(
            string inURL,
            string inExchangeServer,
            UInt64 inJobID)
        {
            RecoveryCancelReq oRequest = new RecoveryCancelReq();
            sURL                  = inURL;
            oProxyWebService.Url  = sURL;

            oRequest.JobID            = Convert.ToString(inJobID);
            oRequest.ExchangeServer   = inExchangeServer;

            RecoveryResp oResponse    = oProxyWebService.RecoveryCancelReqOP(oRequest);

            return Convert.ToInt32(oResponse.Status);
        }

        /// <summary>
        /// The return value is 0 whenever the method returns, so callers must read IsAvailable and
        /// IsTimeOut for the result. Only XmlException is caught; other failures propagate.
        /// </summary>
        public int IsSelDelEnabled(
            string inURL,
            string inExchangeServer,
            int inTimeOut)
        {
            IsSelDelEnabledReq oRequest   = new IsSelDelEnabledReq();
            IsSelDelEnabledResp oResponse = new IsSelDelEnabledResp();

            oRequest.TimeOut              = Convert.ToString( inTimeOut );
            oRequest.ExchangeServer       = inExchangeServer;
            sURL                          = inURL;
            oProxyWebService.Url          = sURL;
            try
            {
                oResponse = oProxyWebService.IsSelDelEnabledOP( oRequest );
                // Convert.ToBoolean accepts only true or false, ignoring case, and maps null to
                // false; any other text throws FormatException, which escapes here.
                m_iIsAvailable = Convert.ToBoolean( oResponse.IsAvailable );
                m_iIsTimeOut = Convert.ToBoolean( oResponse.IsTimeOut );
            }
            catch (XmlException xmlex)
            {
                // On this path both flags keep their values from the previous call.
                FailureReason = String.Format("Exception occurred: {0}", xmlex.Message);
            }
            finally
            {
            }

            return 0;
        }

        /// <summary>
        /// Returns the decoded blob length in bytes, which comes from the service and is not
        /// limited here by inMsgSize; an XmlException gives 0 and an empty array.
        /// </summary>
        public int GetClientInfoRAW(
            string inURL,
            string inExchangeServer,
            out byte[] outMsg,
            int inMsgSize,
            int inTimeOut)
        {
            GetClientInfoRAWReq oRequest   = new GetClientInfoRAWReq();
            GetClientInfoRAWResp oResponse = new GetClientInfoRAWResp();
                        
            oRequest.ExchangeServer           = inExchangeServer;
            oRequest.MsgSize                  = Convert.ToString( inMsgSize );
            oRequest.TimeOut                  = Convert.ToString( inTimeOut );
            sURL                  = inURL;
            oProxyWebService.Url  = sURL;
            
            try
            {
                oResponse = oProxyWebService.GetClientInfoRAWOP( oRequest );
                m_iIsTimeOut = Convert.ToBoolean( oResponse.IsTimeOut );
            }
            catch (XmlException xmlex)
            {
                FailureReason = String.Format("Exception occurred: {0}", xmlex.Message);
                outMsg = new byte[0];
                return 0;
            }
            finally
            {
            }

            // Decoding runs outside the try, so a malformed or null BlobBase64 throws to the
            // caller.
            outMsg = Convert.FromBase64String( oResponse.BlobBase64 );
            return outMsg.Length;
        }

        /// <summary>
        /// Opens a session to the server named by inExchangeServer and stores its ID for the send,
        /// receive and disconnect calls. Returns 0 on success, or -1 with iSessionID reset to 0
        /// when the service call fails.
        /// </summary>
        public int ConnectRequestToEvMgrS(
            string inURL,
            string inExchangeServer)
        {
            ConnectRequestToEvMgrS oRequest   = new ConnectRequestToEvMgrS();
            ConnectResponseFromEvMgrS oResponse = null;
            sURL                              = inURL;
            oProxyWebService.Url              = sURL;
            
            oRequest.EvMgrSServer             = inExchangeServer;
            
            try
            {
                oResponse = oProxyWebService.ConnectRequestToEvMgrSOP( oRequest );
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
                this.iSessionID = 0;
                return -1;
            }

            FailureReason = "";
            // Parsing runs outside the try, so a non-numeric SessionID throws to the caller with
            // FailureReason already cleared.
            iSessionID    = Convert.ToInt32( oResponse.SessionID );

            return 0;
        }

        /// <summary>
        /// Sends the first inBlobSize bytes as Base64 on the current session and returns the
        /// server's BytesWritten, or -1 when the call fails. For example a 10-byte array with size
        /// 4 sends 8 Base64 characters; a size that is negative or past the array end throws before
        /// the try.
        /// </summary>
        public int SendRequestToEvMgrS(
            Byte[] inBlobByteArray,
            int    inBlobSize)
        {
            SendRequestToEvMgrS oRequest      = new SendRequestToEvMgrS();
            SendResponseFromEvMgrS oResponse  = null;
            int ret                           = 0;

            oRequest.SessionID = Convert.ToString( iSessionID );
            oRequest.BlobBase64 = 
                Convert.ToBase64String( inBlobByteArray, 0, inBlobSize );
            
            try
            {
                oResponse = oProxyWebService.SendRequestToEvMgrSOP( oRequest );
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
                return -1;
            }
            FailureReason = "";
            // BytesWritten is parsed outside the try, so a non-numeric value throws to the caller.
            ret = Convert.ToInt32( oResponse.BytesWritten );
            return ret;
        }

        /// <summary>
        /// Sends inBlobSize as the requested size and returns the decoded length of what came back;
        /// failure also returns 0 with an empty array, so check FailureReason to tell it from an
        /// empty read.
        /// </summary>
        public int RecvRequestToEvMgrS(
            out Byte[] outBlobByteArray,
            int inBlobSize)
        {
            RecvRequestToEvMgrS oRequest  = new RecvRequestToEvMgrS();
            RecvResponseFromEvMgrS oResponse  = null;

            oRequest.SessionID  = Convert.ToString( iSessionID );
            oRequest.BlobSize   = Convert.ToString( inBlobSize );

            try
            {
                oResponse = oProxyWebService.RecvRequestToEvMgrSOP( oRequest );
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
                outBlobByteArray = new Byte[0];
                return 0;
            }
            FailureReason     = "";
            outBlobByteArray  = Convert.FromBase64String( oResponse.BlobBase64 );
            return outBlobByteArray.Length;
        }

        /// <summary>
        /// Returns 1 on success and 0 on failure, unlike the 0 and -1 convention of
        /// ConnectRequestToEvMgrS; iSessionID is not cleared on either path.
        /// </summary>
        public int DisconnectRequestToEvMgrS()
        {
            DisconnectRequestToEvMgrS oRequest   = new DisconnectRequestToEvMgrS();
            
            oRequest.SessionID = Convert.ToString( iSessionID );

            try
            {
                oProxyWebService.DisconnectRequestToEvMgrSOP( oRequest );
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
                return 0;
            }
            FailureReason = "";
            return 1;
        }
        
        /// <summary>
        /// Returns MsgUrl when Status is true, otherwise an empty string. An exception sets
        /// FailureReason, while a false Status leaves it untouched.
        /// </summary>
        public string FetchMsgUrl(
            string inURL,
            string ExchangeServer,
            int EvMgrCPort,
            int IpFamilyPref,
            string LnkOws,
            string Instance)
        {
           
            string strRet = "";

            FetchMsgUrlReq oRequest  = new FetchMsgUrlReq();
            oRequest.ExchangeServer  = ExchangeServer;
            oRequest.EvMgrPort       = Convert.ToString(EvMgrCPort);
            oRequest.IpFamilyPref    = Convert.ToString(IpFamilyPref);
            oRequest.LnkOws          = LnkOws;
            oRequest.Instance        = Instance;
            sURL                     = inURL;
            oProxyWebService.Url     = sURL;

            try
            {
                FetchMsgUrlResp oResponse = oProxyWebService.FetchMsgUrlOP(oRequest);
                if (oResponse.Status == true)
                    strRet = oResponse.MsgUrl;
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
            }

            return strRet;
           
        }
        /// <summary>
        /// Same flow as FetchMsgUrl, except the URL arrives as Base64 and is decoded inside the
        /// try, so a bad encoding also yields an empty string with FailureReason set.
        /// </summary>
        public string FetchJavaGuiWebUrl(
            string inURL,
            string ExchangeServer,
            int EvMgrCPort,
            int IpFamilyPref,
            string Instance,
            UInt32 Version,
            string UserName)
        {

            string strRet = "";

            FetchJavaGuiWebUrlReq oRequest  = new FetchJavaGuiWebUrlReq();
            oRequest.ExchangeServer    = ExchangeServer;
            oRequest.EvMgrPort         = EvMgrCPort;
            oRequest.IpFamilyPref      = IpFamilyPref;
            oRequest.Instance          = Instance;
            oRequest.Version           = Version;
            oRequest.UserName          = UserName;
            sURL                       = inURL;
            oProxyWebService.Url       = sURL;

            try
            {
                FetchJavaGuiWebUrlResp oResponse = oProxyWebService.FetchJavaGuiWebUrlOP(oRequest);
                if (oResponse.Status == true)
                {
                    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    // ASCIIEncoding turns any byte above 127 into '?', so only ASCII URLs come
                    // through unchanged.
                    strRet = asciiEncoding.GetString(Convert.FromBase64String(oResponse.WebUrl));
                }
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
            }

            return strRet;

        }
        /// <summary>
        /// Returns WebUrl exactly as sent, with no Base64 decoding, when Status is true; otherwise
        /// an empty string.
        /// </summary>
        public string FetchSearchPageUrl(
            string inURL,
            string ExchangeServer,
            int EvMgrCPort,
            int IpFamilyPref,
            string Instance,
            UInt32 CommCellId,
            string UserName,
            UInt32 UrlOption,
            UInt32 Version)
        {

            string strRet             = "";
            FetchSearchPageUrlReq oRequest  = new FetchSearchPageUrlReq();
            oRequest.ExchangeServer   = ExchangeServer;
            oRequest.EvMgrPort        = EvMgrCPort;
            oRequest.IpFamilyPref     = IpFamilyPref;
            oRequest.Instance         = Instance;
            oRequest.CommCellID       = CommCellId;
            oRequest.Version          = Version;
            oRequest.UserName         = UserName;
            oRequest.UrlOption        = UrlOption;
            sURL                      = inURL;
            oProxyWebService.Url      = sURL;

            try
            {
                FetchSearchPageUrlResp oResponse = oProxyWebService.FetchSearchPageUrlOP(oRequest);
                if (oResponse.Status == true)
                    strRet = oResponse.WebUrl;
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
            }

            return strRet;
 
        }
        /// <summary>
        /// Returns the service's Path when Status is true, otherwise an empty string with
        /// FailureReason set only on an exception.
        /// </summary>
        public string FetchDBMineToolPath(
            string inURL,
            string ExchangeServer,
            int EvMgrCPort,
            int IpFamilyPref,
            string Instance,
            UInt32 AppId,
            string ClientHostName)
        
        {
            string strRet             = "";
            FetchDBMineToolPathReq oRequest  = new FetchDBMineToolPathReq();
            oRequest.ExchangeServer   = ExchangeServer;
            oRequest.EvMgrPort        = EvMgrCPort;
            oRequest.IpFamilyPref     = IpFamilyPref;
            oRequest.Instance         = Instance;
            oRequest.AppId            = AppId;
            oRequest.ClientHostName   = ClientHostName;
            sURL                      = inURL;
            oProxyWebService.Url      = sURL;

            try
            {
                FetchDBMineToolPathResp oResponse = oProxyWebService.FetchDBMineToolPathOP(oRequest);
                if (oResponse.Status == true)
                    strRet = oResponse.Path;
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
            }

            return strRet;
        }
        /// <summary>
        /// Writes an Information entry to the Windows event log, creating the event source on first
        /// use. Every exception, such as lacking rights to create the source, is swallowed, so
        /// logging never interrupts the caller.
        /// </summary>
        private void LogEvent(string msg)
        {
            string sEvent   = "DMProxyclient";
            string sLog     = "DMProxyclient";

            try
            {
                if (!EventLog.SourceExists(sLog))
                    EventLog.CreateEventSource(sLog, sEvent);

                EventLog.WriteEntry(sLog, msg, EventLogEntryType.Information);
             }
             //catching just in case
              catch (Exception)
             {
              }
        }

        /// <summary>
        /// Sends the session details and returns the service's Status, or false with FailureReason
        /// set on any exception; each step is written to the event log.
        /// </summary>
        public bool SetAddinSessionInfo(
            string inURL,
            string ExchangeServer,
            int EvMgrCPort,
            int IpFamilyPref,
            string Instance,
            UInt32 AppType,
            UInt32 ProcessId,
            string Guid,
            string UserMailBox)
        {
            SetAddinSessionInfoResp response;
            
            SetAddinSessionInfoReq request = new SetAddinSessionInfoReq();
            request.ExchangeServer = ExchangeServer ;
            request.EvMgrPort = EvMgrCPort ;
            request.IpFamilyPref = IpFamilyPref ;
            request.Instance = Instance ;
            request.AppType = AppType;
            request.ProcessId = ProcessId ;
            request.Guid = Guid ;
            ASCIIEncoding asciiEncoding = new ASCIIEncoding();
            // The mailbox travels as Base64 of its ASCII bytes, so non-ASCII characters become '?'
            // before encoding; for example "ab" becomes "YWI=".
            request.UserMailBox = Convert.ToBase64String(asciiEncoding.GetBytes(UserMailBox));
    
            sURL = inURL;
            oProxyWebService.Url = sURL;
            try
            {
                // Logs the field values joined by colons, including the mailbox already in encoded
                // form.
                LogEvent(request.ExchangeServer + ":"
                              + request.EvMgrPort.ToString() + ":"
                              + request.IpFamilyPref.ToString() + ":"
                              + request.EvMgrPort.ToString() + ":"
                              + request.Instance + ":"
                              + request.AppType.ToString() + ":"
                              + request.ProcessId.ToString() + ":"
                              + request.Guid + ":"
                              + request.UserMailBox + ":");
                LogEvent("SetAddinSessionInfo start");
                response = oProxyWebService.SetAddinSessionInfoOP(request);
                LogEvent("SetAddinSessionInfo end");
                return response.Status;
            }
            catch (Exception ex)
            {
                FailureReason = ex.Message;
                LogEvent(FailureReason);
                return false;
            }
       }

        /*setCredentialinformation*/
        public void SetCredential(string userName, string password, string domain)
        {
            // Replaces the default credentials from the constructor for every later call on this
            // client.
            oProxyWebService.Credentials = new NetworkCredential(userName, password, domain);

        }

    }    
}
