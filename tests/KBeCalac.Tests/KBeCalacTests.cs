using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KBeCalacBD;
using KBeCalacWCF;
using Xunit;

namespace KBeCalac.Tests
{
    public class KBeCalacTests : IDisposable
    {
        readonly int port;
        ServiceHost host;

        public KBeCalacTests()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KBeCalacService.Open(port, "usuario", "clave");
        }

        public void Dispose()
        {
            host.Close();
        }

        KBeCalacBD.KBeCalac Connect(string password = "clave")
        {
            KBeCalacBD.KBeCalac kbe = new KBeCalacBD.KBeCalac();
            kbe.Set_Appserver("localhost", port.ToString());
            object dataOut;
            string error;
            Assert.Equal(0, kbe.ProgramLogin(new object[] { "usuario", password }, out dataOut, out error));
            return kbe;
        }

        [Fact]
        public void ProgramLogin_AcceptsTheRightPairAndRefusesAWrongPassword()
        {
            KBeCalacBD.KBeCalac kbe = new KBeCalacBD.KBeCalac();
            kbe.Set_Appserver("localhost", port.ToString());
            object dataOut;
            string error;
            Assert.NotEqual(0, kbe.ProgramLogin(new object[] { "usuario", "otra" }, out dataOut, out error));
            Assert.Equal("Usuario o clave incorrectos", error);

            Assert.Equal(0, kbe.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "usuario" }, (object[])dataOut);
            kbe.Dispose();
        }
    }
}
