using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmAppinBD.Tests
{
    /// <summary>
    /// Drives KNmAppin as a COM client does, against the stand-in server hosted on a free loopback
    /// port.
    /// </summary>
    public class KNmAppinTests : IDisposable
    {
        private const string Servicio = "KNmAppinWCF";
        private readonly int puerto;
        private ServiceHost host;
        private readonly KNmAppin appin = new KNmAppin();

        public KNmAppinTests()
        {
            // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
            // the server can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = AppServer.AppServer.Abrir(puerto, Servicio);
            appin.Set_Appserver("localhost:" + puerto, Servicio);
        }

        public void Dispose()
        {
            // Abort ends the host and its sessions at once instead of waiting for a graceful
            // close.
            host.Abort();
        }

        private int Login(string usuario, out object datos, out string error)
        {
            return appin.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        private void Login()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
        }

        private void ReiniciarServidor()
        {
            // The new host keeps no session or user, so the client's next call runs on a dropped
            // channel.
            host.Close();
            host = AppServer.AppServer.Abrir(puerto, Servicio);
        }

        [Fact]
        public void ProgramLogin_ReturnsServerDataOrLoginError()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
            object[] loDatos = (object[])datos;
            Assert.Equal("ana", loDatos[0]);
            // The second item is the server's session id, so it must not be empty.
            Assert.False(string.IsNullOrEmpty((string)loDatos[1]));

            Assert.Equal(1, Login("", out datos, out error));
            Assert.Equal("The user is empty", error);
        }

        [Fact]
        public void ProviderCalls_ReachServerAndAdaptTheirValues()
        {
            Login();
            int iRecs;
            object loParams = DBNull.Value;
            object loOwner = "o1";
            // Datos gives ["ana","dspA","SELECT a",""]: DBNull.Value params arrive as "". iRecs is
            // 4 - 1 = 3, and loParams comes back as "".
            Assert.Equal(new object[] { "ana", "dspA", "SELECT a", "" }, appin.AS_GetRecords("dspA", -1, out iRecs, 0, "SELECT a", ref loParams, ref loOwner));
            Assert.Equal(3, iRecs);
            Assert.Equal("", loParams);
            Assert.Equal("o1", loOwner);
            loParams = 7;
            // A null CommandText is echoed as "", while params of 7 are echoed as 7 and still come
            // back as "".
            Assert.Equal(new object[] { "ana", "dspA", "", 7 }, appin.AS_GetRecords("dspA", -1, out iRecs, 0, null, ref loParams, ref loOwner));
            Assert.Equal("", loParams);

            int iErrores;
            Assert.Equal(DBNull.Value, appin.AS_ApplyUpdates("dspB", "delta", 0, out iErrores, ref loOwner));
            Assert.Equal(0, iErrores);
            Assert.Equal(new object[] { "ana", "dspC", "" }, appin.AS_DataRequest("dspC", DBNull.Value));
            Assert.Equal(new object[] { "ana", "dspD" }, appin.AS_GetParams("dspD", ref loOwner));
            Assert.Equal(new object[] { "ana", "dspE", "fila", 2 }, appin.AS_RowRequest("dspE", "fila", 2, ref loOwner));
            loParams = "p";
            appin.AS_Execute("dspF", "UPDATE f", ref loParams, ref loOwner);
            Assert.Equal("p", loParams);
            Assert.Equal("o1", loOwner);
            // Names are listed in order of first use in this session, so this assert depends on
            // the calls above and their order.
            Assert.Equal("dspA,dspB,dspC,dspD,dspE,dspF", appin.AS_GetProviderNames());
        }

        [Fact]
        public void ApplicationCalls_ReachServerAndReturnItsAnswer()
        {
            Login();
            object datos;
            string error;
            // The result 1 is the length the server saw, so DBNull.Value arrives as a one-item
            // array holding "".
            Assert.Equal(1, appin.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "ana", "" }, datos);
            Assert.InRange(appin.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            appin.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "prm", "T", "U1", out datos);
            Assert.Equal(new object[] { "ana", "P1", "P2", "prm", "T", "U1" }, datos);
            Assert.Equal(3, appin.GenerarRMT(new object[] { 1, 2, 3 }));
            Assert.Equal(0, appin.EjecutarSQL(new object[] { "SELECT b" }, out datos, out error));
            Assert.Equal(new object[] { "ana", "SELECT b" }, datos);

            // The void calls answer nothing: the stand-in writes a line for each call it receives.
            StringWriter salida = new StringWriter();
            TextWriter anterior = Console.Out;
            Console.SetOut(salida);
            try
            {
                appin.ActualizarSalidas("PROG1");
                appin.AsignaEmpresa(new object[] { "EMP1" });
            }
            finally
            {
                Console.SetOut(anterior);
            }
            Assert.Contains("ActualizarSalidas(PROG1)", salida.ToString());
            Assert.Contains("AsignaEmpresa([EMP1])", salida.ToString());
        }

        [Fact]
        public void Errors_ReachCallerAsComException()
        {
            object datos;
            string error;
            COMException e = Assert.Throws<COMException>(() => appin.EjecutarSQL(new object[] { "SELECT c" }, out datos, out error));
            Assert.Equal("No user is logged in in this session", e.Message);

            e = Assert.Throws<COMException>(() => appin.GenerarRMT("not an array"));
            // Passing a string where an array is expected fails with a cast error, whose type name
            // begins the message.
            Assert.StartsWith("System.InvalidCastException", e.Message);
        }

        [Fact]
        public void LostConnection_RebuildsChannelAndReplaysLogin()
        {
            Login();
            ReiniciarServidor();
            object datos;
            string error;
            // The call still succeeds and "ana" still comes first, so the client rebuilt the
            // channel and logged in again.
            Assert.Equal(0, appin.EjecutarSQL(new object[] { "SELECT d" }, out datos, out error));
            Assert.Equal(new object[] { "ana", "SELECT d" }, datos);

            ReiniciarServidor();
            int iRecs;
            object loParams = DBNull.Value;
            object loOwner = null;
            Assert.Equal(new object[] { "ana", "dspG", "SELECT g", "" }, appin.AS_GetRecords("dspG", -1, out iRecs, 0, "SELECT g", ref loParams, ref loOwner));

            ReiniciarServidor();
            // Unlike the two calls above, Generic after a restart fails with a message ending in
            // the inactivity text.
            COMException e = Assert.Throws<COMException>(() => appin.Generic(new object[] { "x" }, out datos));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        }

        [Fact]
        public void LostConnection_FailedReplayedLoginReachesCaller()
        {
            object datos;
            string error;
            // The login fails, and after the restart the replayed login with "" fails too. Its
            // error text becomes the COMException message.
            Assert.Equal(1, Login("", out datos, out error));
            ReiniciarServidor();
            COMException e = Assert.Throws<COMException>(() => appin.EjecutarSQL(new object[] { "SELECT e" }, out datos, out error));
            Assert.Equal("The user is empty", e.Message);
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            Login();
            appin.Dispose();
            object datos;
            // After Dispose, a call throws COMException instead of reaching the server.
            Assert.Throws<COMException>(() => appin.Generic(new object[] { "x" }, out datos));
        }
    }
}
