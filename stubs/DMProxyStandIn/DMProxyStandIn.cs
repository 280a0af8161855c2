// Stand-in for the DM proxy web service, which is not part of this project and commands other
// machines (recovery jobs, the event manager, the mail server). It serves the SOAP operations of
// DMProxyWebService on this machine over System.Net.HttpListener, keeps its state in memory and
// computes every answer from the request.
namespace DMProxyStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Reflection;
    using System.Security;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using System.Xml.Serialization;
    using DMProxyClient;
    using DMRequestProxyLib;

    /// <summary>
    /// Answers each SOAP operation named by the request's SOAPAction with the public method of that
    /// name; an exception thrown there goes back as a SOAP fault.
    /// </summary>
    public class DMProxyStandIn
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// A recovery job's session (JobID above 0) or an event manager session, with the bytes
        /// sent to it and not yet received.
        /// </summary>
        private class Session
        {
            public int JobID;
            public List<byte> Pending = new List<byte>();
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string authorization;
        private readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
        private readonly Dictionary<int, bool> jobCancelled = new Dictionary<int, bool>();
        private readonly Dictionary<string, string> addinMailBoxes = new Dictionary<string, string>();
        private int lastSessionID;
        private int lastJobID;

        /// <summary>
        /// Takes every request sent to the prefix.
        /// </summary>
        public DMProxyStandIn(string prefix)
        {
            listener.Prefixes.Add(prefix);
        }

        /// <summary>
        /// Answers 401 with a Basic challenge to every request that does not carry this user
        /// (DOMAIN\user when a domain is given) and password.
        /// </summary>
        public DMProxyStandIn(string prefix, string userName, string password) : this(prefix)
        {
            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            if (authorization != null && context.Request.Headers["Authorization"] != authorization)
            {
                response.StatusCode = 401;
                response.AddHeader("WWW-Authenticate", "Basic realm=\"DMProxy\"");
                response.Close();
                return;
            }

            string body;
            try
            {
                string action = context.Request.Headers["SOAPAction"].Trim('"');
                MethodInfo operation = GetType().GetMethod(action.Substring(action.LastIndexOf('/') + 1));
                XmlDocument envelope = new XmlDocument();
                envelope.Load(context.Request.InputStream);
                XmlNode message = envelope.GetElementsByTagName("Body", SoapNamespace)[0].SelectSingleNode("*");
                XmlSerializer reader = new XmlSerializer(operation.GetParameters()[0].ParameterType,
                    new XmlRootAttribute(message.LocalName) { Namespace = message.NamespaceURI });
                object answer = operation.Invoke(this, new object[] { reader.Deserialize(new XmlNodeReader(message)) });
                body = answer == null ? "" : Serialize(answer, operation.Name + "Result");
            }
            catch (Exception ex)
            {
                response.StatusCode = 500;
                body = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>"
                    + SecurityElement.Escape((ex.InnerException ?? ex).Message) + "</faultstring></soap:Fault>";
            }

            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\""
                + SoapNamespace + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
            response.ContentType = "text/xml; charset=utf-8";
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static string Serialize(object answer, string elementName)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(answer.GetType(), new XmlRootAttribute(elementName) { Namespace = DMProxyWebService.ServiceNamespace })
                    .Serialize(writer, answer);
            }
            return text.ToString();
        }

        private static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        private static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(text));
        }

        private static string TrueOrFalse(bool value)
        {
            return value ? "true" : "false";
        }

        private int NewSession(int jobID)
        {
            sessions[++lastSessionID] = new Session { JobID = jobID };
            return lastSessionID;
        }

        private Session FindSession(string sessionID)
        {
            Session session;
            if (!sessions.TryGetValue(int.Parse(sessionID), out session))
            {
                throw new ArgumentException("Unknown session: " + sessionID);
            }
            return session;
        }

        public RecoveryResp RecoverySubmitReqOP(RecoverySubmitReq request)
        {
            string source = Decode(request.SourcePath);
            string destination = Decode(request.DestinationPath);
            if (source.Length == 0)
            {
                return new RecoveryResp { Status = "Refused: the source path is empty" };
            }

            jobCancelled[++lastJobID] = false;
            return new RecoveryResp
            {
                Status = "Submitted",
                JobID = lastJobID.ToString(),
                SessionID = NewSession(lastJobID).ToString(),
                MediaMsg = "Recovering " + source + " to " + destination,
                OffLineMsg = ""
            };
        }

        public RecoveryResp RecoveryCheckReqOP(RecoveryCheckReq request)
        {
            int jobID = FindSession(request.SessionID).JobID;
            bool cancelled = jobID > 0 && jobCancelled[jobID];
            return new RecoveryResp
            {
                Status = cancelled ? "1" : "0",
                OffLineMsg = cancelled ? "Job " + jobID + " was cancelled" : ""
            };
        }

        public RecoveryResp RecoveryCancelReqOP(RecoveryCancelReq request)
        {
            int jobID = int.Parse(request.JobID);
            if (!jobCancelled.ContainsKey(jobID))
            {
                return new RecoveryResp { Status = "1" };
            }
            jobCancelled[jobID] = true;
            return new RecoveryResp { Status = "0" };
        }

        public IsSelDelEnabledResp IsSelDelEnabledOP(IsSelDelEnabledReq request)
        {
            return new IsSelDelEnabledResp
            {
                IsAvailable = TrueOrFalse(!string.IsNullOrEmpty(request.ExchangeServer)),
                IsTimeOut = TrueOrFalse(int.Parse(request.TimeOut) <= 0)
            };
        }

        public GetClientInfoRAWResp GetClientInfoRAWOP(GetClientInfoRAWReq request)
        {
            string info = "Client info of " + request.ExchangeServer;
            return new GetClientInfoRAWResp
            {
                BlobBase64 = Encode(info.Substring(0, Math.Max(0, Math.Min(info.Length, int.Parse(request.MsgSize))))),
                IsTimeOut = TrueOrFalse(int.Parse(request.TimeOut) <= 0)
            };
        }

        public ConnectResponseFromEvMgrS ConnectRequestToEvMgrSOP(ConnectRequestToEvMgrS request)
        {
            if (string.IsNullOrEmpty(request.EvMgrSServer))
            {
                throw new ArgumentException("No event manager server given");
            }
            return new ConnectResponseFromEvMgrS { SessionID = NewSession(0).ToString() };
        }

        public SendResponseFromEvMgrS SendRequestToEvMgrSOP(SendRequestToEvMgrS request)
        {
            byte[] bytes = Convert.FromBase64String(request.BlobBase64);
            FindSession(request.SessionID).Pending.AddRange(bytes);
            return new SendResponseFromEvMgrS { BytesWritten = bytes.Length.ToString() };
        }

        public RecvResponseFromEvMgrS RecvRequestToEvMgrSOP(RecvRequestToEvMgrS request)
        {
            List<byte> pending = FindSession(request.SessionID).Pending;
            int count = Math.Max(0, Math.Min(pending.Count, int.Parse(request.BlobSize)));
            byte[] bytes = pending.GetRange(0, count).ToArray();
            pending.RemoveRange(0, count);
            return new RecvResponseFromEvMgrS { BlobBase64 = Convert.ToBase64String(bytes) };
        }

        public void DisconnectRequestToEvMgrSOP(DisconnectRequestToEvMgrS request)
        {
            FindSession(request.SessionID);
            sessions.Remove(int.Parse(request.SessionID));
        }

        public FetchMsgUrlResp FetchMsgUrlOP(FetchMsgUrlReq request)
        {
            return new FetchMsgUrlResp
            {
                Status = !string.IsNullOrEmpty(request.ExchangeServer),
                MsgUrl = string.Format("http://{0}:{1}/{2}/msg?lnkows={3}&ipfamily={4}",
                    request.ExchangeServer, request.EvMgrPort, request.Instance, request.LnkOws, request.IpFamilyPref)
            };
        }

        public FetchJavaGuiWebUrlResp FetchJavaGuiWebUrlOP(FetchJavaGuiWebUrlReq request)
        {
            return new FetchJavaGuiWebUrlResp
            {
                Status = !string.IsNullOrEmpty(request.ExchangeServer),
                WebUrl = Encode(string.Format("http://{0}:{1}/{2}/javagui?version={3}&user={4}",
                    request.ExchangeServer, request.EvMgrPort, request.Instance, request.Version, request.UserName))
            };
        }

        public FetchSearchPageUrlResp FetchSearchPageUrlOP(FetchSearchPageUrlReq request)
        {
            return new FetchSearchPageUrlResp
            {
                Status = !string.IsNullOrEmpty(request.ExchangeServer),
                WebUrl = string.Format("http://{0}:{1}/{2}/search?commcell={3}&user={4}&option={5}&version={6}",
                    request.ExchangeServer, request.EvMgrPort, request.Instance, request.CommCellID,
                    request.UserName, request.UrlOption, request.Version)
            };
        }

        public FetchDBMineToolPathResp FetchDBMineToolPathOP(FetchDBMineToolPathReq request)
        {
            return new FetchDBMineToolPathResp
            {
                Status = !string.IsNullOrEmpty(request.ExchangeServer),
                Path = string.Format(@"\\{0}@{1}\{2}\DBMineTool\{3}\{4}",
                    request.ExchangeServer, request.EvMgrPort, request.Instance, request.AppId, request.ClientHostName)
            };
        }

        public SetAddinSessionInfoResp SetAddinSessionInfoOP(SetAddinSessionInfoReq request)
        {
            if (string.IsNullOrEmpty(request.ExchangeServer) || string.IsNullOrEmpty(request.Guid))
            {
                return new SetAddinSessionInfoResp { Status = false };
            }
            addinMailBoxes[request.Guid] = Encoding.ASCII.GetString(Convert.FromBase64String(request.UserMailBox));
            return new SetAddinSessionInfoResp { Status = true };
        }
    }
}
