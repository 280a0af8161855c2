/*
 * Checks rules of DMProxyWebServiceEx. Moving Url from a local address to a remote one is expected
 * to turn off default credentials set through the DMProxyWebService base type, but not in the two
 * other cases below. A non-URI Url is expected to throw, and TrustAllCertificatePolicy is expected
 * to accept only problem code 0.
 */
namespace DMProxyClient.Tests
{
    using System;
    using DMProxyClient;
    using Xunit;

    public class DMProxyWebServiceExTests
    {
        private const string LocalUrl = "http://localhost:8080/DMProxy";

        private static DMProxyWebServiceEx LocalServiceWithDefaultCredentials()
        {
            DMProxyWebServiceEx service = new DMProxyWebServiceEx();
            service.Url = LocalUrl;
            ((DMProxyWebService)service).UseDefaultCredentials = true;
            return service;
        }

        [Fact]
        public void UrlRuleDropsDefaultCredentialsOnlyWhenALocalAddressTurnsRemote()
        {
            DMProxyWebServiceEx service = LocalServiceWithDefaultCredentials();
            service.Url = "http://dmproxy.example.com:8080/DMProxy";
            Assert.False(service.UseDefaultCredentials);

            service = LocalServiceWithDefaultCredentials();
            // Setting UseDefaultCredentials through the derived type before the move is expected
            // to keep it on afterwards.
            service.UseDefaultCredentials = true;
            service.Url = "http://dmproxy.example.com:8080/DMProxy";
            Assert.True(service.UseDefaultCredentials);

            service = new DMProxyWebServiceEx();
            // With an earlier local Url that has no port, unlike LocalUrl, the same move is
            // expected to keep default credentials on.
            service.Url = "http://localhost/DMProxy";
            ((DMProxyWebService)service).UseDefaultCredentials = true;
            service.Url = "http://dmproxy.example.com:8080/DMProxy";
            Assert.True(service.UseDefaultCredentials);
        }

        [Fact]
        public void UrlRuleThrowsOnANonUriAddress()
        {
            DMProxyWebServiceEx service = LocalServiceWithDefaultCredentials();
            Assert.Throws<UriFormatException>(() => service.Url = "not an address");
        }

        [Fact]
        public void TrustAllCertificatePolicyAcceptsOnlyProblemZero()
        {
            TrustAllCertificatePolicy policy = new TrustAllCertificatePolicy();
            Assert.True(policy.CheckValidationResult(null, null, null, 0));
            Assert.False(policy.CheckValidationResult(null, null, null, unchecked((int)0x800B0109)));
        }
    }
}
