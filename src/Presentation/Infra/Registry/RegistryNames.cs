/*
 * Holds string constants for registry key and value names. Software, RalbeRaoria and GerenteRural
 * are key-name segments, and the upper-case names are value names for service, database, history
 * and Balanca settings.
 */
namespace Presentation.Infra.Registry
{
	public class RegistryNames
	{
		public const string Software = "SOFTWARE";

		public const string RalbeRaoria = "Back Consultoria";

		public const string GerenteRural = "Gerente Rural";

		public const string AppName = "APP_NAME";

		public const string InstallerName = "INSTALLER_NAME";

		public const string ServiceHostName = "SERVICE_HOST_NAME";

		public const string DatabaseName = "DATABASE_NAME";

		public const string ServicePort = "SERVICE_PORT";

		public const string ServiceTimeOut = "SERVICE_TIMEOUT";

		/// <summary>
		/// These history names pair with ServiceHostName and DatabaseName.
		/// </summary>
		public const string ServiceHostNameHistory = "SERVICE_HOST_NAME_HISTORY";

		public const string DatabaseNameHistory = "DATABASE_NAME_HISTORY";

		public const string BalancaPort = "BALANCA_PORT";

		public const string BalancaBaudRate = "BALANCA_BAUD_RATE";

		public const string BalancaParity = "BALANCA_PARITY";

		public const string BalancaDataBits = "BALANCA_DATA_BITS";

		public const string BalancaStopBits = "BALANCA_STOP_BITS";
	}
}
