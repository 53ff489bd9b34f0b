/*
 * Holds the registry key path components and value names used to find and store settings. Key
 * components are matched without regard to case, but value names are matched exactly, so these
 * strings must keep their casing.
 */
namespace GR.Presentation.Infra.Registry
{
    public class RegistryNames
    {
        public const string Software = "SOFTWARE";
        public const string DraleLia = "DraleLia";
        public const string GerenteRural = "Gerente Rural";
        public const string AppName = "APP_NAME";
        public const string InstallerName = "INSTALLER_NAME";
        public const string ServiceHostName = "SERVICE_HOST_NAME";
        public const string DatabaseName = "DATABASE_NAME";
        public const string ServicePort = "SERVICE_PORT";
        public const string ServiceTimeOut = "SERVICE_TIMEOUT";
        public const string ServiceHostNameHistory = "SERVICE_HOST_NAME_HISTORY";
        public const string DatabaseNameHistory = "DATABASE_NAME_HISTORY";
        /// <summary>
        /// Value names for the Balanca settings. Configuracao neither reads nor writes any of them.
        /// </summary>
        public const string BalancaPort = "BALANCA_PORT";
        public const string BalancaBaudRate = "BALANCA_BAUD_RATE";
        public const string BalancaParity = "BALANCA_PARITY";
        public const string BalancaDataBits = "BALANCA_DATA_BITS";
        public const string BalancaStopBits = "BALANCA_STOP_BITS";
    }
}
