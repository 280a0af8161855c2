namespace DMProxyClient.Tests
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using DMProxyClient;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// Each job of IProxyClient through ProxyClient against the stand-in. One class, so that the
    /// registry value of the certificate test is never seen by a ProxyClient built in parallel.
    /// </summary>
    public class ProxyClientTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Machine-wide key whose ClientCertificate value the certificate test points at a file.
        /// </summary>
        private const string AddinKey = @"Software\Microsoft\Office\Outlook\Addins\Galaxy.Ex2KMBDM.CVEAAddin";
        private readonly string url;
        private readonly ProxyClient client = new ProxyClient();

        public ProxyClientTests(StandInFixture standIn)
        {
            url = standIn.Url;
        }

        private int Submit(string sourcePath)
        {
            // Non-ASCII letters in both paths check that they survive the UTF-8 Base64 encoding
            // the submit request carries.
            return client.SubmitReqAndRecvJobID(url, "exchange1", sourcePath, "/restore/Größe", 1, 2, 3, "user1");
        }

        [Fact]
        public void SubmitReqAndRecvJobIDReturnsTheJobAndItsSession()
        {
            Assert.Equal(0, Submit("/mail/Grüße"));
            Assert.Equal("", client.FailureReason);
            Assert.True(client.JobID > 0);
            Assert.True(client.SessionID > 0);
            Assert.Equal("Recovering /mail/Grüße to /restore/Größe", client.MediaMsg);
        }

        [Fact]
        public void CompleteReqReportsTheCancelOfThePolledJob()
        {
            Submit("/mail/inbox");
            Assert.Equal(0, client.CompleteReq());
            Assert.Equal("", client.OffLineMsg);

            client.CancelReqForJobID(url, "exchange1", (ulong)client.JobID);
            Assert.Equal(1, client.CompleteReq());
            Assert.Contains("cancelled", client.OffLineMsg);
        }

        [Fact]
        public void CancelReqForJobIDAnswersKnownAndUnknownJobs()
        {
            Submit("/mail/inbox");
            Assert.Equal(0, client.CancelReqForJobID(url, "exchange1", (ulong)client.JobID));
            Assert.Equal(1, client.CancelReqForJobID(url, "exchange1", 999999));
        }

        [Fact]
        public void IsSelDelEnabledSetsIsAvailableAndIsTimeOut()
        {
            Assert.Equal(0, client.IsSelDelEnabled(url, "exchange1", 30));
            Assert.True(client.IsAvailable);
            Assert.False(client.IsTimeOut);

            client.IsSelDelEnabled(url, "", 0);
            Assert.False(client.IsAvailable);
            Assert.True(client.IsTimeOut);
        }

        [Fact]
        public void GetClientInfoRAWReturnsTheBlobCutToMsgSize()
        {
            byte[] blob;
            Assert.Equal(10, client.GetClientInfoRAW(url, "exchange1", out blob, 10, 30));
            Assert.Equal("Client inf", Encoding.ASCII.GetString(blob));
            Assert.False(client.IsTimeOut);
        }

        [Fact]
        public void EventManagerSessionEchoesWhatWasSent()
        {
            byte[] received;
            Assert.Equal(0, client.ConnectRequestToEvMgrS(url, "evmgr1"));
            Assert.True(client.SessionID > 0);
            // Only the first 3 of the 4 bytes are sent, so 3 are reported written; receiving 2
            // then takes the two oldest, leaving one pending.
            Assert.Equal(3, client.SendRequestToEvMgrS(new byte[] { 1, 2, 3, 4 }, 3));
            Assert.Equal(2, client.RecvRequestToEvMgrS(out received, 2));
            Assert.Equal(new byte[] { 1, 2 }, received);
            Assert.Equal(1, client.DisconnectRequestToEvMgrS());

            // The session is gone: each call fails and says why.
            Assert.Equal(-1, client.SendRequestToEvMgrS(new byte[] { 1 }, 1));
            // Unlike send's -1, a failed receive gives 0 bytes with an empty array and a failed
            // disconnect gives 0, while CompleteReq is expected to give -1.
            Assert.Equal(0, client.RecvRequestToEvMgrS(out received, 2));
            Assert.Empty(received);
            Assert.Equal(0, client.DisconnectRequestToEvMgrS());
            Assert.Contains("Unknown session", client.FailureReason);
            Assert.Equal(-1, client.CompleteReq());
        }

        [Fact]
        public void FetchMsgUrlReturnsTheServersUrl()
        {
            Assert.Equal("http://exchange1:8400/Instance001/msg?lnkows=ows1&ipfamily=4",
                client.FetchMsgUrl(url, "exchange1", 8400, 4, "ows1", "Instance001"));
        }

        [Fact]
        public void FetchJavaGuiWebUrlDecodesTheServersUrl()
        {
            Assert.Equal("http://exchange1:8400/Instance001/javagui?version=11&user=user1",
                client.FetchJavaGuiWebUrl(url, "exchange1", 8400, 4, "Instance001", 11, "user1"));
        }

        [Fact]
        public void FetchSearchPageUrlReturnsTheServersUrl()
        {
            Assert.Equal("http://exchange1:8400/Instance001/search?commcell=2&user=user1&option=5&version=11",
                client.FetchSearchPageUrl(url, "exchange1", 8400, 4, "Instance001", 2, "user1", 5, 11));
        }

        [Fact]
        public void FetchDBMineToolPathReturnsTheServersPath()
        {
            Assert.Equal(@"\\exchange1@8400\Instance001\DBMineTool\7\host1",
                client.FetchDBMineToolPath(url, "exchange1", 8400, 4, "Instance001", 7, "host1"));
        }

        [Fact]
        public void FetchCallsReturnAnEmptyStringWhenTheServerReportsNoUrl()
        {
            Assert.Equal("", client.FetchMsgUrl(url, "", 8400, 4, "ows1", "Instance001"));
            Assert.Equal("", client.FetchJavaGuiWebUrl(url, "", 8400, 4, "Instance001", 11, "user1"));
            Assert.Equal("", client.FetchSearchPageUrl(url, "", 8400, 4, "Instance001", 2, "user1", 5, 11));
            Assert.Equal("", client.FetchDBMineToolPath(url, "", 8400, 4, "Instance001", 7, "host1"));
        }

        [Fact]
        public void SetAddinSessionInfoReturnsTheServersStatusAndWritesTheEventLog()
        {
            string eventLogFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Points the event log at a fresh temporary folder, so the entries this test causes
            // can be read back as .log files.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLogFolder);
            try
            {
                Assert.True(client.SetAddinSessionInfo(url, "exchange1", 8400, 4, "Instance001", 3, 1234,
                    "{0F1E2D3C-0000-4000-8000-000000000001}", "user1@example.com"));
                Assert.False(client.SetAddinSessionInfo(url, "exchange1", 8400, 4, "Instance001", 3, 1234,
                    "", "user1@example.com"));

                string eventLog = "";
                foreach (string entry in Directory.GetFiles(eventLogFolder, "*.log", SearchOption.AllDirectories))
                    eventLog += File.ReadAllText(entry);
                // Expects the entry logged for the accepted call, with its arguments joined by
                // colons.
                Assert.Contains("exchange1:8400:4:8400:Instance001:3:1234:{0F1E2D3C-0000-4000-8000-000000000001}:dXNlcjFAZXhhbXBsZS5jb20=:", eventLog);
                Assert.Contains("SetAddinSessionInfo end", eventLog);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                if (Directory.Exists(eventLogFolder))
                    Directory.Delete(eventLogFolder, true);
            }
        }

        [Fact]
        public void SetCredentialAnswersTheServersChallenge()
        {
            string securedUrl = StandInFixture.FreeUrl();
            DMProxyStandIn.DMProxyStandIn secured = new DMProxyStandIn.DMProxyStandIn(securedUrl, @"DOMAIN1\user1", "secret1");
            secured.Start();
            try
            {
                Assert.Equal("", client.FetchMsgUrl(securedUrl, "exchange1", 8400, 4, "ows1", "Instance001"));
                Assert.NotEmpty(client.FailureReason);

                client.SetCredential("user1", "secret1", "DOMAIN1");
                Assert.NotEqual("", client.FetchMsgUrl(securedUrl, "exchange1", 8400, 4, "ows1", "Instance001"));
            }
            finally
            {
                secured.Stop();
            }
        }

        [Fact]
        public void SubmitReqAndRecvJobIDReportsARefusedSubmit()
        {
            Submit("/mail/inbox");
            Assert.Equal(1, Submit(""));
            Assert.StartsWith("Submission failed. Error: ", client.FailureReason);
            Assert.Equal(0, client.JobID);
        }

        [Fact]
        public void CompleteReqWithoutSessionFails()
        {
            Assert.Equal(-1, client.CompleteReq());
            Assert.Equal("Invalid iSessionID: 0", client.FailureReason);
        }

        [Fact]
        public void CallsToAnAddressWhereNothingListensFailAsTheirCommentsSay()
        {
            string deadUrl = StandInFixture.FreeUrl();
            byte[] blob;

            // Where nothing listens, the calls fail in different ways. Submit returns 1 with the
            // exception text, and connect returns -1 and leaves SessionID 0. The fetch and
            // session-info calls give empty or false, and the last three calls let the
            // WebException through.
            Assert.Equal(1, client.SubmitReqAndRecvJobID(deadUrl, "exchange1", "/mail", "/restore", 1, 2, 3, "user1"));
            Assert.StartsWith("Exception thrown: ", client.FailureReason);
            Assert.Equal(-1, client.ConnectRequestToEvMgrS(deadUrl, "evmgr1"));
            Assert.Equal(0, client.SessionID);
            Assert.Equal("", client.FetchSearchPageUrl(deadUrl, "exchange1", 8400, 4, "Instance001", 2, "user1", 5, 11));
            Assert.False(client.SetAddinSessionInfo(deadUrl, "exchange1", 8400, 4, "Instance001", 3, 1234, "{0F1E2D3C}", "user1"));
            Assert.Throws<WebException>(() => client.CancelReqForJobID(deadUrl, "exchange1", 1));
            Assert.Throws<WebException>(() => client.IsSelDelEnabled(deadUrl, "exchange1", 30));
            Assert.Throws<WebException>(() => client.GetClientInfoRAW(deadUrl, "exchange1", out blob, 10, 30));
        }

        [Fact]
        public void ConstructorAddsTheClientCertificateNamedInTheRegistry()
        {
            string certificateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "client.cer");
            string createdKey = null;
            string path = null;
            // Finds the shallowest part of the key path that does not yet exist, so that finally
            // deletes only keys this test created.
            foreach (string part in AddinKey.Split('\\'))
            {
                path = path == null ? part : path + @"\" + part;
                using (RegistryKey existing = Registry.LocalMachine.OpenSubKey(path))
                {
                    if (existing == null)
                    {
                        createdKey = path;
                        break;
                    }
                }
            }

            RegistryKey key = Registry.LocalMachine.CreateSubKey(AddinKey);
            object earlierValue = key.GetValue("ClientCertificate");
            try
            {
                key.SetValue("ClientCertificate", certificateFile);
                // With the certificate file beside the test binaries the constructor is expected
                // to succeed; a missing file is expected to make it throw.
                new ProxyClient();

                key.SetValue("ClientCertificate", certificateFile + ".missing");
                Assert.ThrowsAny<Exception>(() => new ProxyClient());
            }
            finally
            {
                // Puts the value back or removes it, so any ProxyClient built later reads the
                // registry as before.
                if (earlierValue != null)
                    key.SetValue("ClientCertificate", earlierValue);
                else
                    key.DeleteValue("ClientCertificate");
                key.Close();
                if (createdKey != null)
                    Registry.LocalMachine.DeleteSubKeyTree(createdKey);
            }
        }
    }
}
