// Stand-in for the application server that KNmAppin talks to over WCF. It serves the contract
// IKNmAppinWCF on loopback, one instance per session, and answers every call from what the call
// sends: no database, no configuration file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KactusDiscovery;
using KNmAppinBD.ServiceReference;

namespace AppServer
{
    // Mono sends a thrown FaultException's message only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmAppinWCF
    {
        private string usuario;
        private readonly List<string> proveedores = new List<string>();

        /// <summary>
        /// Usage: AppServer PORT SERVICE. Listens until standard input ends.
        /// </summary>
        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]), args[1]);
            Console.WriteLine("Listening on " + host.BaseAddresses[0]);
            while (Console.ReadLine() != null)
            {
            }
            host.Close();
        }

        public static ServiceHost Abrir(int puerto, string servicio)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer), new Uri("net.tcp://127.0.0.1:" + puerto + "/" + servicio));
            TiposConocidos.Aplicar(host.AddServiceEndpoint(typeof(IKNmAppinWCF), new NetTcpBinding(SecurityMode.None), "").Contract);
            host.Open();
            return host;
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", arreglo.Select(Texto)) + "]";
        }

        /// <summary>
        /// Writes the call's line and checks that the session has a user.
        /// </summary>
        private void Llamada(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
            if (usuario == null)
            {
                throw new FaultException("No user is logged in in this session");
            }
        }

        /// <summary>
        /// The session's user, then the values sent, with the items of any array in their place.
        /// </summary>
        private object[] Datos(params object[] valores)
        {
            return new object[] { usuario }.Concat(valores.SelectMany(v => v as object[] ?? new[] { v })).ToArray();
        }

        private void Proveedor(string ProviderName)
        {
            if (!proveedores.Contains(ProviderName))
            {
                proveedores.Add(ProviderName);
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Texto(pDataIN) + ")");
            string lsUsuario = Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            pStError = null;
            if (lsUsuario == "")
            {
                pStError = "The user is empty";
                return 1;
            }
            usuario = lsUsuario;
            pDataOUT = new object[] { usuario, OperationContext.Current.SessionId };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Proveedor(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
            object[] loDatos = Datos(ProviderName, CommandText, Params);
            RecsOut = loDatos.Length - 1;
            return loDatos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName, Data);
            Proveedor(ProviderName);
            return Datos(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName, OwnerData);
            Proveedor(ProviderName);
            return Datos(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Proveedor(ProviderName);
            return Datos(ProviderName, Row, RequestType);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Proveedor(ProviderName);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", (object)pDataIN);
            pDataOUT = Datos(pDataIN);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Datos(pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", (object)pDataIN);
            pDataOUT = Datos(pDataIN);
            pStError = "";
            return 0;
        }
    }
}
