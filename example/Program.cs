// Plays the Delphi MIDAS client's part: creates KBeCalacBD.KBeCalac and calls it.
// Run: mono Example.exe host port user password
using System;
using System.Text;
using KBeCalacBD;

namespace Example
{
    class Program
    {
        static int Main(string[] args)
        {
            using (KBeCalac kbe = new KBeCalac())
            {
                // Points the client at the server; this call comes before the login and every
                // other call, and the arguments follow the order shown on the Run line.
                kbe.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                // A nonzero answer means the server refused the pair, and error then holds the
                // server's message.
                if (kbe.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) != 0)
                {
                    Console.WriteLine("Login refused: " + error);
                    return 1;
                }
                // On success, dataOut is an object array whose first item is the user who logged
                // in.
                Console.WriteLine("Logged in as " + ((object[])dataOut)[0]);
                Console.WriteLine("Server date: " + kbe.BuscarFechaServidor());

                int count = kbe.Generic(new object[] { "EMPRESA", 1 }, out dataOut);
                Console.WriteLine("Generic: " + count + " -> " + string.Join(", ", (object[])dataOut));

                object ownerData = null;
                int errorCount, recsOut;
                // The rows go as UTF-8 bytes, and AS_GetRecords below reads the same provider
                // back, which is why the cast to byte[] holds.
                kbe.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("Ana;Luis"), -1, out errorCount, ref ownerData);
                object parameters = DBNull.Value;
                object records = kbe.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref parameters, ref ownerData);
                Console.WriteLine("Records (" + recsOut + "): " + Encoding.UTF8.GetString((byte[])records));
            }
            return 0;
        }
    }
}
