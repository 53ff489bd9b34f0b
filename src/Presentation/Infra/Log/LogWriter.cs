/*
 * Appends one line per message, stamped with local time, to a UTF-8 file in the application data
 * folder named after the application with spaces removed. Any exception is caught and ignored, so
 * logging never throws to the caller.
 */
using System;
using System.IO;
using System.Text;

namespace Presentation.Infra.Log
{
    public class LogWriter
    {
        public static void Write(string message)
        {
            try
            {
                string logpath = Context.Context.AppDataFolder;
                string logFileName = Context.Context.NomeDoAplicativo.Replace(" ", "") + ".log";

                StreamWriter logger = new StreamWriter(logpath + @"\" + logFileName, true, Encoding.UTF8);
                logger.WriteLine(string.Format("{0:dd/MM/yyyy HH:mm:ss}: {1}", DateTime.Now, message));
                logger.Close();
            }
            catch
            {
            }
        }
    }
}
