/*
 * Holds the proxy user name and password in static, process-wide properties.
 */
namespace GR.Presentation.Infra.WebProxy
{
    public static class ProxyCredentialsCache
    {
        public static string UserName { get; set; }
        public static string Password { get; set; }
    }
}
