/*
 * Maps each operation of the DM proxy SOAP service onto one typed method. Each method hands its
 * single request object to SoapHttpClientProtocol.Invoke under the operation's name. Invoke
 * serializes the object as the bare body of a document/literal message, sends it to Url and
 * returns the deserialized output values; the method casts the first of these to the operation's
 * response type. The request and response classes come from DMRequestProxyLib. No state is kept
 * beyond what the base protocol class holds, such as Url and credentials.
 */
namespace DMProxyClient
{
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using DMRequestProxyLib;

    /// <summary>
    /// SOAP client proxy of the DM proxy web service: each call is one document/literal operation
    /// at Url, and all of them share one XML namespace.
    /// </summary>
    [WebServiceBinding(Name = "DMProxyWebServiceSoap", Namespace = DMProxyWebService.ServiceNamespace)]
    [SoapDocumentService(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
    public class DMProxyWebService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The XML namespace of the messages, and the prefix of each SOAP action.
        /// </summary>
        public const string ServiceNamespace = "urn:DMRequestProxyLib";

        /// <summary>
        /// Invoke finds the method's SOAP description by the name string it is given, so that
        /// string must stay equal to the C# method name; renaming one without the other breaks the
        /// call.
        /// </summary>
        [SoapDocumentMethod]
        public RecoveryResp RecoverySubmitReqOP(RecoverySubmitReq RecoverySubmitReq)
        {
            // Invoke returns the output values as an array, and with the bare parameter style the
            // single response element is element 0. A fault sent back by the service surfaces as a
            // SoapException instead of a result.
            return (RecoveryResp)this.Invoke("RecoverySubmitReqOP", new object[] { RecoverySubmitReq })[0];
        }

        [SoapDocumentMethod]
        public RecoveryResp RecoveryCheckReqOP(RecoveryCheckReq RecoveryCheckReq)
        {
            return (RecoveryResp)this.Invoke("RecoveryCheckReqOP", new object[] { RecoveryCheckReq })[0];
        }

        [SoapDocumentMethod]
        public RecoveryResp RecoveryCancelReqOP(RecoveryCancelReq RecoveryCancelReq)
        {
            return (RecoveryResp)this.Invoke("RecoveryCancelReqOP", new object[] { RecoveryCancelReq })[0];
        }

        [SoapDocumentMethod]
        public IsSelDelEnabledResp IsSelDelEnabledOP(IsSelDelEnabledReq IsSelDelEnabledReq)
        {
            return (IsSelDelEnabledResp)this.Invoke("IsSelDelEnabledOP", new object[] { IsSelDelEnabledReq })[0];
        }

        [SoapDocumentMethod]
        public GetClientInfoRAWResp GetClientInfoRAWOP(GetClientInfoRAWReq GetClientInfoRAWReq)
        {
            return (GetClientInfoRAWResp)this.Invoke("GetClientInfoRAWOP", new object[] { GetClientInfoRAWReq })[0];
        }

        [SoapDocumentMethod]
        public ConnectResponseFromEvMgrS ConnectRequestToEvMgrSOP(ConnectRequestToEvMgrS ConnectRequestToEvMgrS)
        {
            return (ConnectResponseFromEvMgrS)this.Invoke("ConnectRequestToEvMgrSOP", new object[] { ConnectRequestToEvMgrS })[0];
        }

        [SoapDocumentMethod]
        public SendResponseFromEvMgrS SendRequestToEvMgrSOP(SendRequestToEvMgrS SendRequestToEvMgrS)
        {
            return (SendResponseFromEvMgrS)this.Invoke("SendRequestToEvMgrSOP", new object[] { SendRequestToEvMgrS })[0];
        }

        [SoapDocumentMethod]
        public RecvResponseFromEvMgrS RecvRequestToEvMgrSOP(RecvRequestToEvMgrS RecvRequestToEvMgrS)
        {
            return (RecvResponseFromEvMgrS)this.Invoke("RecvRequestToEvMgrSOP", new object[] { RecvRequestToEvMgrS })[0];
        }

        [SoapDocumentMethod]
        public void DisconnectRequestToEvMgrSOP(DisconnectRequestToEvMgrS DisconnectRequestToEvMgrS)
        {
            // This operation has no response body, so the returned array is ignored.
            this.Invoke("DisconnectRequestToEvMgrSOP", new object[] { DisconnectRequestToEvMgrS });
        }

        [SoapDocumentMethod]
        public FetchMsgUrlResp FetchMsgUrlOP(FetchMsgUrlReq FetchMsgUrlReq)
        {
            return (FetchMsgUrlResp)this.Invoke("FetchMsgUrlOP", new object[] { FetchMsgUrlReq })[0];
        }

        [SoapDocumentMethod]
        public FetchJavaGuiWebUrlResp FetchJavaGuiWebUrlOP(FetchJavaGuiWebUrlReq FetchJavaGuiWebUrlReq)
        {
            // WebUrl is returned still Base64-encoded, as the response class describes it;
            // decoding is left to the caller.
            return (FetchJavaGuiWebUrlResp)this.Invoke("FetchJavaGuiWebUrlOP", new object[] { FetchJavaGuiWebUrlReq })[0];
        }

        [SoapDocumentMethod]
        public FetchSearchPageUrlResp FetchSearchPageUrlOP(FetchSearchPageUrlReq FetchSearchPageUrlReq)
        {
            return (FetchSearchPageUrlResp)this.Invoke("FetchSearchPageUrlOP", new object[] { FetchSearchPageUrlReq })[0];
        }

        [SoapDocumentMethod]
        public FetchDBMineToolPathResp FetchDBMineToolPathOP(FetchDBMineToolPathReq FetchDBMineToolPathReq)
        {
            return (FetchDBMineToolPathResp)this.Invoke("FetchDBMineToolPathOP", new object[] { FetchDBMineToolPathReq })[0];
        }

        [SoapDocumentMethod]
        public SetAddinSessionInfoResp SetAddinSessionInfoOP(SetAddinSessionInfoReq SetAddinSessionInfoReq)
        {
            // UserMailBox must already be Base64 of ASCII text when it gets here; this method
            // passes it through unchanged.
            return (SetAddinSessionInfoResp)this.Invoke("SetAddinSessionInfoOP", new object[] { SetAddinSessionInfoReq })[0];
        }
    }
}
