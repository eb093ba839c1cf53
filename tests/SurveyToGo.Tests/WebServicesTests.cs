using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using Xunit;

namespace SurveyToGo.Tests
{
    public class WebServicesTests
    {
        private const string kNs = "http://lorbenix.net/STG_WebServices";

        private static STDLocalSettings MakeSettings(string inUrlBase, bool inUseDefaultTimeouts, int inTimeout, string inProxy)
        {
            return new STDLocalSettings(false, false, inUrlBase, inProxy, "", "", "", inUseDefaultTimeouts, inTimeout, false, "", "", "");
        }

        /// <summary>Answers one gzipped SOAP request with inReplyBody (gzipped); returns the request's text.</summary>
        private static Task<string> AnswerOnce(HttpListener inListener, string inReplyBody)
        {
            return Task.Run(() =>
            {
                HttpListenerContext lCtx = inListener.GetContext();
                MemoryStream lIn = new MemoryStream();
                lCtx.Request.InputStream.CopyTo(lIn);
                byte[] lReq = lIn.ToArray();
                string lRequest = Encoding.UTF8.GetString(Gunzip(lReq));
                byte[] lReply = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + inReplyBody + "</soap:Body></soap:Envelope>");
                MemoryStream lOut = new MemoryStream();
                using (GZipStream lZip = new GZipStream(lOut, CompressionMode.Compress, true)) { lZip.Write(lReply, 0, lReply.Length); }
                lReply = lOut.ToArray();
                lCtx.Response.ContentType = "text/xml; charset=utf-8";
                lCtx.Response.ContentLength64 = lReply.Length;
                lCtx.Response.OutputStream.Write(lReply, 0, lReply.Length);
                lCtx.Response.Close();
                return lRequest;
            });
        }

        private static byte[] Gunzip(byte[] inData)
        {
            MemoryStream lOut = new MemoryStream();
            using (GZipStream lZip = new GZipStream(new MemoryStream(inData), CompressionMode.Decompress)) { lZip.CopyTo(lOut); }
            return lOut.ToArray();
        }

        private static HttpListener StartListener(out string outUrlBase)
        {
            int lPort = TestSettings.FreePort();
            outUrlBase = "http://127.0.0.1:" + lPort + "/ws/";
            HttpListener lListener = new HttpListener();
            lListener.Prefixes.Add(outUrlBase);
            lListener.Start();
            return lListener;
        }

        [Fact]
        public async Task CompressedMethodSendsAndReadsGzippedSoapAtSettingsUrl()
        {
            string lUrlBase;
            using (HttpListener lListener = StartListener(out lUrlBase))
            {
                Clients.BaseInit(new STDLocalWSKeeper(), MakeSettings(lUrlBase, true, 0, ""));
                WSClients lService = new WSClients();
                Clients.UpdateUrl(lService);
                Clients.SetProxyDefaults(lService);
                Assert.Equal(lUrlBase + "WSClients.asmx", lService.Url);

                Task<string> lServer = AnswerOnce(lListener, "<UploadDataChunksResponse xmlns=\"" + kNs + "\"><UploadDataChunksResult>true</UploadDataChunksResult></UploadDataChunksResponse>");
                bool lResult = lService.UploadDataChunks(eDataType.SubjectActionLog, Guid.Empty, "chunk-1", true);

                Assert.True(lResult);
                string lRequest = await lServer;
                Assert.Contains("<inType>SubjectActionLog</inType>", lRequest);
                Assert.Contains("<inData>chunk-1</inData>", lRequest);
            }
        }

        [Fact]
        public void ProxyDefaultsSetExplicitProxyAndTimeoutOfAtLeast30s()
        {
            WSClients lService = new WSClients();
            SettingsHelper.SetProxyDefaults(MakeSettings("http://127.0.0.1/ws/", false, 10, "http://127.0.0.1:3128"), lService);
            Assert.Equal(30000, lService.Timeout);
            Assert.Equal(new Uri("http://127.0.0.1:3128/"), ((WebProxy)lService.Proxy).Address);

            SettingsHelper.SetProxyDefaults(MakeSettings("http://127.0.0.1/ws/", false, 45, ""), lService);
            Assert.Equal(45000, lService.Timeout);
        }
    }
}
