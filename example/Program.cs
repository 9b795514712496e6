// A caller's part: HOST PORT USER PASSWORD [ITEM...] logs in through AppServerGateway, asks for the server's
// date and sends the ITEMs to EjecutarSQL.
using System;
using System.Linq;
using AppServerClient;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            AppServerGateway gateway = new AppServerGateway();
            gateway.Set_Appserver(args[0], args[1]);
            object data;
            string error;
            int login = gateway.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
            Console.WriteLine("ProgramLogin: " + login + (login == 1 ? " " + error : ""));
            if (login == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + gateway.BuscarFechaServidor());
                object rows;
                gateway.EjecutarSQL(args.Skip(4).ToArray<object>(), out rows, out error);
                Console.WriteLine("EjecutarSQL: " + string.Join(" ", (object[])rows));
            }
            gateway.Dispose();
        }
    }
}
