/*
 * Connects KNmAppin to the server and service named on the command line and logs in as the given
 * user, printing the result code and data. A result of 1 prints the error and ends the run.
 * Otherwise it prints the server's date, then sends the same SQL twice: through EjecutarSQL and
 * through AS_GetRecords with the "dspConsulta" provider.
 */
using System;
using KNmAppinBD;

namespace Example
{
    /// <summary>
    /// Plays the COM client's part. Usage: Example HOST:PORT SERVICE USER SQL
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// An object[] prints as its items in brackets, one level deep. Any other value goes
        /// through Convert.ToString, so null prints as an empty string.
        /// </summary>
        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", arreglo) + "]";
        }

        public static void Main(string[] args)
        {
            KNmAppin appin = new KNmAppin();
            // args[0] is host:port and args[1] the service; fewer arguments throw
            // IndexOutOfRangeException here.
            appin.Set_Appserver(args[0], args[1]);

            object loDatos;
            string lsError;
            int iRes = appin.ProgramLogin(new object[] { args[2] }, out loDatos, out lsError);
            Console.WriteLine("ProgramLogin: " + iRes + " " + Texto(loDatos));
            // Only 1 counts as a failed login here; any other result goes on to the calls below.
            if (iRes == 1)
            {
                Console.WriteLine("Error: " + lsError);
                appin.Dispose();
                return;
            }

            Console.WriteLine("BuscarFechaServidor: " + appin.BuscarFechaServidor());

            iRes = appin.EjecutarSQL(new object[] { args[3] }, out loDatos, out lsError);
            Console.WriteLine("EjecutarSQL: " + iRes + " " + Texto(loDatos));

            int iRecs;
            object loParams = DBNull.Value;
            object loOwner = null;
            // loParams and loOwner are passed by ref, so the call may replace them.
            loDatos = appin.AS_GetRecords("dspConsulta", -1, out iRecs, 0, args[3], ref loParams, ref loOwner);
            Console.WriteLine("AS_GetRecords: " + iRecs + " " + Texto(loDatos));

            appin.Dispose();
        }
    }
}
