/*
 * Loads connection settings from the Windows registry into static properties, and writes the
 * user-editable ones back. Inicializa first requires the installer's key under HKEY_LOCAL_MACHINE
 * and its two name values. It then reads the per-user key under HKEY_CURRENT_USER, filling in a
 * default for any value that is absent. Salva writes six of those properties back to the same
 * per-user key. Call Inicializa before Salva, because RegistryKey.SetValue rejects null values and
 * only a successful Inicializa makes all six non-null.
 */
using System;
using Infra.TypeExtension;
using Microsoft.Win32;

namespace GR.Presentation.Infra.Registry
{
    public class Configuracao
    {
        public static string HostName { get; set; }
        public static string DatabaseName { get; set; }
        public static int Port { get; set; }
        public static TimeSpan TimeOut { get; set; }
        public static string HostNameHistory { get; set; }
        public static string DatabaseNameHistory { get; set; }
        public static string NomeDoAplicativo { get; set; }
        public static string NomeDoInstalador { get; set; }
        public static string UrlBase { get; set; }

        public static void Inicializa()
        {
            // A successful load always leaves HostName non-null, so later calls do nothing. If a
            // load throws, HostName stays null and the next call retries.
            if (HostName != null) return;

            var servico = new RegistryService();

            if (!servico.KeyExists(Microsoft.Win32.Registry.LocalMachine, $"Software/{RegistryNames.GerenteRural}"))
                throw new Exception("Falha ao recuperar HKEY_LOCAL_MACHINE/SOFTWARE.\nÉ necessário reinstalar o aplicativo!");

            // The key was just confirmed to exist, so this read-only walk opens it rather than
            // creating it. KeyExists matches "Software" against SOFTWARE without regard to case.
            var chave = servico.GetKey(Microsoft.Win32.Registry.LocalMachine, $"Software/{RegistryNames.GerenteRural}", false);

            NomeDoAplicativo = servico.GetValue(chave, RegistryNames.AppName);
            NomeDoInstalador = servico.GetValue(chave, RegistryNames.InstallerName);

            if (NomeDoAplicativo == null || NomeDoInstalador == null)
                throw new Exception("Falha ao recuperar HKEY_LOCAL_MACHINE/SOFTWARE.\nÉ necessário reinstalar o aplicativo!");

            var defaultDatabaseName = NomeDoAplicativo == "Gerente Global" ? "GerenteGlobal" : "GerenteRural";

            // The per-user key is opened writable and created on first run, so every value below
            // may be absent and then falls back to its default.
            chave = servico.GetKey(Microsoft.Win32.Registry.CurrentUser, $"{RegistryNames.DraleLia}/{RegistryNames.GerenteRural}");

            HostName = servico.GetValue(chave, RegistryNames.ServiceHostName) ?? "localhost";
            DatabaseName = servico.GetValue(chave, RegistryNames.DatabaseName) ?? defaultDatabaseName;
            Port = (servico.GetValue(chave, RegistryNames.ServicePort) ?? "8731").ToInt();
            TimeOut = (servico.GetValue(chave, RegistryNames.ServiceTimeOut) ?? "00:10:00").ToTimeSpan();
            HostNameHistory =  servico.GetValue(chave, RegistryNames.ServiceHostNameHistory) ?? string.Empty;
            DatabaseNameHistory = servico.GetValue(chave, RegistryNames.DatabaseNameHistory) ?? string.Empty;
            UrlBase = global::Presentation.Infra.Properties.Settings.Default.UrlBase;
        }

        public static void Salva()
        {
            var servico = new RegistryService();
            var chave = servico.GetKey(Microsoft.Win32.Registry.CurrentUser, $"{RegistryNames.DraleLia}/{RegistryNames.GerenteRural}");

            servico.SetValue(chave, RegistryNames.ServiceHostName, HostName, false);
            servico.SetValue(chave, RegistryNames.DatabaseName, DatabaseName, false);
            // Port is an int, so it is stored as a DWORD. TimeOut is stored through ToString, for
            // example "00:10:00", the same form the default uses when it is read back.
            servico.SetValue(chave, RegistryNames.ServicePort, Port, false);
            servico.SetValue(chave, RegistryNames.ServiceTimeOut, TimeOut, false);
            servico.SetValue(chave, RegistryNames.ServiceHostNameHistory, HostNameHistory, false);
            servico.SetValue(chave, RegistryNames.DatabaseNameHistory, DatabaseNameHistory, false);

            chave.Flush();
        }
    }
}
