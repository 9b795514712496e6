using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServerStandIn;
using Xunit;

namespace AppServerClient.Tests
{
    /// <summary>Each test gets its own stand-in server on a free localhost port and a gateway connected to it.</summary>
    public class AppServerGatewayTests : IDisposable
    {
        private readonly int port;
        /// <summary>
        /// Not readonly because RestartServer swaps in a new host on the same port.
        /// </summary>
        private ServiceHost host;
        private readonly AppServerGateway gateway = new AppServerGateway();

        public AppServerGatewayTests()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = Program.Open(port);
            gateway.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            // The gateway is disposed first, so its channel closes while the server is still
            // listening.
            gateway.Dispose();
            host.Close();
        }

        private void LogIn()
        {
            object data;
            string error;
            Assert.Equal(0, gateway.ProgramLogin(new object[] { "ana", "secret" }, out data, out error));
        }

        private void RestartServer()
        {
            // The new host keeps no session from the old one, so the gateway's open session is
            // lost. The address stays the same, so the gateway can still reach the server.
            host.Close();
            host = Program.Open(port);
        }

        [Fact]
        public void ProgramLoginReturnsTheUserOrTheServersError()
        {
            object data;
            string error;
            Assert.Equal(0, gateway.ProgramLogin(new object[] { "ana", "secret" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, (object[])data);

            Assert.Equal(1, gateway.ProgramLogin(new object[] { "", "secret" }, out data, out error));
            Assert.Equal("No user was given", error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            LogIn();
            gateway.Dispose();
            // After Dispose, a call is expected to surface as a COMException, not as a WCF or
            // disposal exception.
            Assert.Throws<COMException>(() => gateway.BuscarFechaServidor());
        }

        [Fact]
        public void GenericSendsTheArrayAndDBNullAsAnEmptyString()
        {
            LogIn();
            object data;
            Assert.Equal(0, gateway.Generic(new object[] { "a", 2 }, out data));
            Assert.Equal(new object[] { "a", 2 }, (object[])data);
            gateway.Generic(DBNull.Value, out data);
            Assert.Equal(new object[] { "" }, (object[])data);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersTime()
        {
            LogIn();
            Assert.InRange(gateway.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AServerFaultBecomesACOMExceptionWithTheServersText()
        {
            COMException fault = Assert.Throws<COMException>(() => gateway.BuscarFechaServidor());
            Assert.Contains("has not logged in", fault.Message);
        }

        [Fact]
        public void TheProgramCallsReachTheServer()
        {
            LogIn();
            gateway.ActualizarSalidas("P01");
            gateway.AsignaEmpresa(new object[] { "E01" });
            Assert.Equal(3, gateway.GenerarRMT(new object[] { "a", "b", "c" }));
            object data;
            gateway.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "x", "A", "ana", out data);
            Assert.Equal(new object[] { "P01", "P02" }, (object[])data);
        }

        [Fact]
        public void EjecutarSQLReturnsTheRowsAndDoesNotRepeatAStatementThatTimedOut()
        {
            LogIn();
            object rows;
            string error;
            Assert.Equal(0, gateway.EjecutarSQL(new object[] { "select 1" }, out rows, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])rows);
            Assert.Equal("", error);

            // Under Mono, the first call after the server restarts times out.
            RestartServer();
            COMException failure = Assert.Throws<COMException>(() => gateway.EjecutarSQL(new object[] { "insert 1" }, out rows, out error));
            Assert.Contains("TimeoutException", failure.Message);
        }

        [Fact]
        public void AS_GetRecordsReconnectsAndLogsInAgainAfterALostConnection()
        {
            LogIn();
            RestartServer();
            int recsOut;
            object parameters = "a", owner = null;
            Assert.Equal("a", gateway.AS_GetRecords("prov", -1, out recsOut, 0, "select", ref parameters, ref owner));
        }

        [Fact]
        public void AReconnectWhoseLoginFailsRaisesTheServersError()
        {
            LogIn();
            object data;
            string error;
            gateway.ProgramLogin(new object[] { "", "secret" }, out data, out error);
            RestartServer();
            int recsOut;
            object parameters = "a", owner = null;
            COMException failure = Assert.Throws<COMException>(() => gateway.AS_GetRecords("prov", -1, out recsOut, 0, "select", ref parameters, ref owner));
            Assert.Equal("No user was given", failure.Message);
        }

        [Fact]
        public void AS_GetRecordsWrapsParamsAndResetsThem()
        {
            LogIn();
            int recsOut;
            object owner = null;
            object parameters = DBNull.Value;
            Assert.Equal("", gateway.AS_GetRecords("prov", -1, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
            parameters = 7;
            Assert.Equal("7", gateway.AS_GetRecords("prov", -1, out recsOut, 0, "select", ref parameters, ref owner));
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_ApplyUpdatesTurnsANullResultIntoDBNullAndDoesNotRepeatADeltaThatTimedOut()
        {
            LogIn();
            int errorCount;
            object owner = null;
            Assert.Equal(DBNull.Value, gateway.AS_ApplyUpdates("prov", new byte[] { 1, 2 }, -1, out errorCount, ref owner));
            Assert.Equal(0, errorCount);

            RestartServer();
            COMException failure = Assert.Throws<COMException>(() => gateway.AS_ApplyUpdates("prov", new byte[] { 1, 2 }, -1, out errorCount, ref owner));
            Assert.Contains("TimeoutException", failure.Message);
        }

        [Fact]
        public void TheProviderRequestsReturnWhatTheServerComputed()
        {
            LogIn();
            object owner = null;
            Assert.Equal("a,b", gateway.AS_DataRequest("first", new object[] { "a", "b" }));
            Assert.Equal("row", gateway.AS_RowRequest("second", "row", 0, ref owner));
            Assert.Equal("second", gateway.AS_GetParams("second", ref owner));
            Assert.Equal("first,second", gateway.AS_GetProviderNames());
        }

        [Fact]
        public void AS_ExecuteDoesNotReconnect()
        {
            LogIn();
            RestartServer();
            object parameters = "", owner = null;
            COMException failure = Assert.Throws<COMException>(() => gateway.AS_Execute("prov", "delete", ref parameters, ref owner));
            Assert.Contains("TimeoutException", failure.Message);
            // The class's Dispose calls gateway.Dispose again after this, so a second Dispose must
            // not throw for the test to pass.
            gateway.Dispose();
        }
    }
}
