/*
 * Holds the application's connection settings as static state. They are loaded from a per-user
 * registry key with defaults and written back by Salva. Inicializa must run before the settings
 * are used: it reads every value, replaces a legacy server name, saves, and then takes UrlBase
 * from application settings. The running process name picks the display name and the data folder
 * under the roaming AppData folder, and the file path properties build on that folder.
 */
using Infra.TypeExtension;
using Presentation.Infra.Registry;
using Presentation.Infra.Properties;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Deployment.Application;

namespace Presentation.Infra.Context
{
    public class Context
    {
        /// <summary>
        /// Display names that NomeDoAplicativo returns; AppDataFolder and Inicializa switch on
        /// these values.
        /// </summary>
        private const string gerenteRural = "Gerente Rural";
        private const string gerenteRuralOffLine = "Gerente Rural Off-Line";
        private const string gerenteGlobal = "Gerente Global";

        /// <summary>
        /// Nome do servidor do banco de dados
        /// </summary>
        public static string HostName { get; set; }

        /// <summary>
        /// Nome do banco de dados
        /// </summary>
        public static string DatabaseName { get; set; }

        /// <summary>
        /// Porta do banco de dados
        /// </summary>
        public static int Port { get; set; }

        /// <summary>
        /// Timeout da conexão com banco de dados
        /// </summary>
        public static TimeSpan TimeOut { get; set; }

        /// <summary>
        /// Both history values default to empty text when they are absent from the registry.
        /// </summary>
        public static string HostNameHistory { get; set; }

        public static string DatabaseNameHistory { get; set; }

        public static string NomeDoAplicativo
        {
            get
            {
                // Matches the process name case-insensitively, with or without the .EXE suffix;
                // any other name gives empty text.
                switch (Process.GetCurrentProcess().ProcessName.ToUpper())
                {
                    case "GERENTERURAL": return gerenteRural;
                    case "GERENTEGLOBAL": return gerenteGlobal;
                    case "GERENTERURALOFFLINE": return gerenteRuralOffLine;
                    case "GERENTERURAL.EXE": return gerenteRural;
                    case "GERENTEGLOBAL.EXE": return gerenteGlobal;
                    case "GERENTERURALOFFLINE.EXE": return gerenteRuralOffLine;
                    default: return string.Empty;
                }
            }
        }
        /// <summary>
        /// Endereco do servico 
        /// </summary>
        public static string UrlBase { get; set; }

        /// <summary>
        /// Caminho da pasta de dados no diretorio usuario/AppData/Roming
        /// </summary>
        public static string AppDataFolder
        {
            get
            {
                // A trailing backslash is added so the folder name is appended as a subfolder.
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (!folderPath.EndsWith("\\")) { folderPath = folderPath + "\\"; }

                string nomeDaPasta;
                switch (NomeDoAplicativo)
                {
                    case gerenteRural: nomeDaPasta = "GerenteRural"; break;
                    case gerenteRuralOffLine: nomeDaPasta = "GerenteRuralOffLine"; break;
                    case gerenteGlobal: nomeDaPasta = "GerenteGlobal"; break;
                    // Unknown process names, which give empty text, use the same folder as the
                    // first case.
                    default: nomeDaPasta = "GerenteRural"; break;
                }
                string pastaDeDados = folderPath + nomeDaPasta + "\\";
                // The folder is created on each read if it is missing, so callers can write to it
                // at once; the NFe, MDFe and CTe subfolders below are not created here.
                if (!Directory.Exists(pastaDeDados))
                {
                    Directory.CreateDirectory(pastaDeDados);
                }
                return pastaDeDados;
            }
        }

        /// <summary>
        /// Caminho da pasta dos arquivos NFe
        /// </summary>
        public static string CaminhoArquivosNFe
        {
            get
            {
                // AppDataFolder already ends with a backslash, so this is a subfolder path without
                // a trailing separator.
                return AppDataFolder + "NFe";
            }
        }

        public static string CaminhoArquivosMDFe
        {
            get
            {
                return AppDataFolder + "MDFe";
            }
        }

        /// <summary>
        /// Caminho da pasta dos arquivos CTe
        /// </summary>
        public static string CaminhoArquivosCTe
        {
            get
            {
                return AppDataFolder + "CTe";
            }
        }

        public static string CurrentVersion
        {
            get
            {
                // A ClickOnce network install reports its deployment version; otherwise the
                // version of the executing assembly is used.
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    return ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
                }
                else
                {
                    return Assembly.GetExecutingAssembly().GetName().Version.ToString().Trim();
                }
            }
        }

        /// <summary>
        /// substitui um servidor antigo pelo endereço próprio do banco de dados
        /// </summary>
        public static void AtualizaHostNameS1RalberaSeNecessario()
        {
            // Picks the DNS suffix for the host from the process name, the same way
            // NomeDoAplicativo picks the display name.
            string dnsName()
            {
                switch (Process.GetCurrentProcess().ProcessName.ToUpper())
                {
                    case "GERENTERURAL": return "gerenterural.example";
                    case "GERENTEGLOBAL": return "gerenteglobal.example";
                    case "GERENTERURALOFFLINE": return "gerenterural.example";
                    case "GERENTERURAL.EXE": return "gerenterural.example";
                    case "GERENTEGLOBAL.EXE": return "gerenteglobal.example";
                    case "GERENTERURALOFFLINE.EXE": return "gerenterural.example";
                    default: return "gerenterural.example";
                }
            }

            // HostName and DatabaseName must be set first, as both are read here. Only the three
            // listed legacy hosts are replaced, and the change is saved at once: database " Db1 "
            // gives host db1 plus a dot and the suffix.
            if (HostName.ToLower() == "s1.legacy-host.example" ||
                HostName.ToLower() == "s3.legacy-host.example" ||
                HostName.ToLower() == "s4.legacy-host.example")
            {
                HostName = DatabaseName.Trim().ToLower() + "." + dnsName();
                Salva();
            }
        }

        /// <summary>
        /// Inicializa o contexto para execução da aplicação.
        /// </summary>
        public static void Inicializa()
        {
            // Runs once: a non-null HostName means the context was already loaded or set by the
            // caller, and then nothing is read.
            if (HostName != null)
                return;

            var registryService = new RegistryService();

            // Default database name when the registry has none; only the global application
            // differs.
            string nomeDoBanco = (NomeDoAplicativo == gerenteGlobal ? "GerenteGlobal" : "GerenteRural");
            RegistryKey chaveGerenteRural = registryService.GetKey(Microsoft.Win32.Registry.CurrentUser, $"{RegistryNames.RalbeRaoria}/{RegistryNames.GerenteRural}");
            // Each missing value falls back to a default: local host, port 8731, a one-minute
            // timeout and empty histories.
            HostName = registryService.GetValue(chaveGerenteRural, RegistryNames.ServiceHostName) ?? "localhost";
            DatabaseName = registryService.GetValue(chaveGerenteRural, RegistryNames.DatabaseName) ?? nomeDoBanco;
            Port = (registryService.GetValue(chaveGerenteRural, RegistryNames.ServicePort) ?? "8731").ToInt();
            TimeOut = (registryService.GetValue(chaveGerenteRural, RegistryNames.ServiceTimeOut) ?? "00:01:00").ToTimeSpan();
            HostNameHistory = registryService.GetValue(chaveGerenteRural, RegistryNames.ServiceHostNameHistory) ?? string.Empty;
            DatabaseNameHistory = registryService.GetValue(chaveGerenteRural, RegistryNames.DatabaseNameHistory) ?? string.Empty;
            // The key is closed here, before AtualizaHostNameS1RalberaSeNecessario, which may call
            // Salva to open the same key again.
            chaveGerenteRural.Close();

            AtualizaHostNameS1RalberaSeNecessario();

            // Saving at once also writes the defaults, so the registry holds every value after the
            // first run.
            Salva();

            // UrlBase comes from application settings and is not stored in the registry.
            UrlBase = Settings.Default.UrlBase;
        }

        /// <summary>
        /// Writes all six registry-backed values to the same key that Inicializa reads; UrlBase is
        /// not saved.
        /// </summary>
        public static void Salva()
        {
            var registryService = new RegistryService();
            RegistryKey chaveGerenteRural = registryService.GetKey(Microsoft.Win32.Registry.CurrentUser, $"{RegistryNames.RalbeRaoria}/{RegistryNames.GerenteRural}");
            registryService.SetValue(chaveGerenteRural, RegistryNames.ServiceHostName, HostName, false);
            registryService.SetValue(chaveGerenteRural, RegistryNames.DatabaseName, DatabaseName, false);
            registryService.SetValue(chaveGerenteRural, RegistryNames.ServicePort, Port, false);
            registryService.SetValue(chaveGerenteRural, RegistryNames.ServiceTimeOut, TimeOut, false);
            registryService.SetValue(chaveGerenteRural, RegistryNames.ServiceHostNameHistory, HostNameHistory, false);
            registryService.SetValue(chaveGerenteRural, RegistryNames.DatabaseNameHistory, DatabaseNameHistory, false);
            // Flush writes the changes before the key is closed.
            chaveGerenteRural.Flush();
            chaveGerenteRural.Close();
        }
    }
}
