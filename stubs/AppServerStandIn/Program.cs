// Stand-in for the application server, which can't be had here: it is not the real server. It hosts the
// project's own IAppServerService on net.tcp://localhost:PORT/ and answers each call from the call's own input.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using AppServerClient.ServiceReference;

namespace AppServerStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class StandInService : IAppServerService
    {
        private string user;
        private readonly List<string> providers = new List<string>();

        /// <summary>Prints the call's line, and refuses it while the session has not logged in.</summary>
        private void Called(string operation, string providerName = null)
        {
            Console.WriteLine((operation + " " + providerName).TrimEnd());
            if (user == null)
                throw new FaultException(operation + ": this session has not logged in");
            if (providerName != null && !providers.Contains(providerName))
                providers.Add(providerName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin");
            string name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            pDataOUT = null;
            if (string.IsNullOrEmpty(name))
            {
                pStError = "No user was given";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Called("BuscarFechaServidor");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Called("Generic");
            pDataOUT = pDataIN;
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Called("EjecutarSQL");
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Called("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Called("GenerarRMT");
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Called("ActualizarSalidas");
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Called("AsignaEmpresa");
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Called("AS_GetRecords", ProviderName);
            RecsOut = Params.Length;
            return string.Join(",", Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Called("AS_DataRequest", ProviderName);
            return string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Called("AS_RowRequest", ProviderName);
            return Row;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Called("AS_GetParams", ProviderName);
            return ProviderName;
        }

        public object AS_GetProviderNames()
        {
            Called("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Called("AS_ApplyUpdates", ProviderName);
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Called("AS_Execute", ProviderName);
        }
    }

    public static class Program
    {
        /// <summary>Opens the stand-in's host on net.tcp://localhost:port/.</summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(StandInService));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            using (Open(int.Parse(args[0])))
            {
                Console.WriteLine("Stand-in application server listening on net.tcp://localhost:" + args[0] + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
