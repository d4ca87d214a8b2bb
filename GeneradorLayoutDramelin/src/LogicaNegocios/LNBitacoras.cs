/*
 * Appends error entries to BitacoraError.txt in the directory from Utilerias. Each entry holds a
 * timestamp and the exception details. Both methods catch their own failures, so logging never
 * throws to the caller.
 */
using System;
using System.IO;

namespace GeneradorLayoutDramelin.LogicaNegocios
{
    public static class LNBitacoras
    {
        // Método para escribir en el Log
        public static bool AgregarError(Exception exception)
        {
            try
            {
                string path = Utilerias.ObtenerDirectoriBitacoras();
                using (StreamWriter w = File.AppendText(path + "\\BitacoraError.txt"))
                {
                    // Passes the bare message, plus a longer description: the exception type in
                    // parentheses, the message and, on a new line, the stack trace.
                    Log(exception.Message, string.Format("({0}) {1} {2} {3}", exception.GetType(), exception.Message, Environment.NewLine, exception.StackTrace), "Error", w);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }


        public static void Log(string Mensaje, string Descripcion, string Tipo, TextWriter txtWriter)
        {
            try
            {

                // Each entry starts on a fresh line with a header naming its type, followed by the
                // local time and long date.
                txtWriter.Write("\r\nFecha Hora " + Tipo + ": ");
                txtWriter.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                txtWriter.WriteLine("");
                txtWriter.WriteLine("Mensaje: {0}", Mensaje);

                txtWriter.WriteLine("Mensaje Completo: {0}", Descripcion);
                txtWriter.WriteLine($"--------------------------------------------------");

            }
            catch
            {
            }
        }
    }
}
