using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SurveyToGo.Server;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using Xunit;

namespace SurveyToGo.Tests
{
    /// <summary>
    /// The stand-in server (stubs/Server) on a free loopback port with a fresh data folder, driven
    /// through the client's proxy.
    /// </summary>
    public class ServerTests : IDisposable
    {
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "stg-server-" + Guid.NewGuid().ToString("N"));
        private readonly SoapHost mHost;
        private readonly string mUrlBase;

        public ServerTests()
        {
            TcpListener lFree = new TcpListener(IPAddress.Loopback, 0);
            lFree.Start();
            int lPort = ((IPEndPoint)lFree.LocalEndpoint).Port;
            lFree.Stop();
            mUrlBase = "http://127.0.0.1:" + lPort + "/ws/";

            DataSet lUsers = new DataSet();
            DataTable lTable = lUsers.Tables.Add("Users");
            foreach (string lColumn in new[] { "UserID", "OrgID", "Organization", "UserName", "Password", "FirstName", "LastName", "Surveys" })
                lTable.Columns.Add(lColumn);
            lTable.Rows.Add(Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), "Acme", "ann", "secret", "Ann", "Smith", "*");
            Directory.CreateDirectory(mFolder);
            lUsers.WriteXml(Path.Combine(mFolder, "users.xml"));

            mHost = new SoapHost(lPort, mFolder);
            mHost.Start();
        }

        public void Dispose()
        {
            mHost.Dispose();
            Directory.Delete(mFolder, true);
        }

        private WSClients Connect(string inPassword)
        {
            WSClients lService = new WSClients();
            Clients.UpdateUrl(lService, mUrlBase);
            lService.UserLoginInfoHeaderValue = new UserLoginInfoHeader { Organization = "acme", UserName = "Ann", Password = inPassword, DeviceID = 7 };
            return lService;
        }

        [Fact]
        public void LoginWithAWrongPasswordFailsWithInvalidPassword()
        {
            WSClients lService = Connect("guess");
            User lUser;

            Assert.False(lService.Login(out lUser));
            Assert.Null(lUser);
            Assert.Equal(eLoginError.ERROR_INVALID_PASSWORD, lService.AuthInfoHeaderValue.LoginError);
        }
    }
}
