/*
 * Exercises the registry-backed startup of Contexto and Configuracao, both RegistryService types,
 * the data folders, the log writer, stored printer settings and the shared transparent bitmap. The
 * constructor runs before each test and clears the user and install keys, both static host names
 * and this assembly's settings folders, so each test begins empty. Every test shares those keys
 * and files, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Presentation.Infra.Images;
using Presentation.Infra.Log;
using Presentation.Infra.Registry;
using Xunit;
using Configuracao = GR.Presentation.Infra.Registry.Configuracao;
using Contexto = Presentation.Infra.Context.Context;
using PresentationSettings = GR.Presentation.Infra.Settings.PresentationSettings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Presentation.Infra.Tests
{
    public class ContextTests
    {
        /// <summary>
        /// A '/'-separated path, the form RegistryService.GetKey takes, as the A/B/C checks show.
        /// </summary>
        const string ChaveDoUsuario = RegistryNames.RalbeRaoria + "/" + RegistryNames.GerenteRural;
        readonly RegistryService servico = new RegistryService();

        public ContextTests()
        {
            // DeleteSubKeyTree with false does nothing when the key is absent, so the first run
            // needs no setup.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(RegistryNames.RalbeRaoria, false);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(GR.Presentation.Infra.Registry.RegistryNames.DraleLia, false);
            // CreateSubKey returns Software as a writable key, which deleting beneath it requires.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software").DeleteSubKeyTree(RegistryNames.GerenteRural, false);
            // Both classes keep HostName in static state, so without this reset a host set by an
            // earlier test would carry over.
            Contexto.HostName = null;
            Configuracao.HostName = null;
            var dados = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Deletes folders named after this assembly plus an underscore in each company folder
            // of local app data, where .NET keeps user settings, so saved printer settings start
            // fresh.
            foreach (var pasta in Directory.GetDirectories(dados).SelectMany(empresa => Directory.GetDirectories(empresa, typeof(ContextTests).Assembly.GetName().Name + "_*")))
                Directory.Delete(pasta, true);
        }

        string Valor(RegistryKey raiz, string chave, string nome) => servico.GetValue(servico.GetKey(raiz, chave), nome);

        [Fact]
        public void InicializaSemValoresGravaOsPadroes()
        {
            // With an empty registry the defaults are expected, and port, timeout and an empty
            // history are written back; the timeout is stored as TimeSpan text, so one minute
            // reads back as 00:01:00.
            Contexto.Inicializa();

            Assert.Equal("localhost", Contexto.HostName);
            Assert.Equal("GerenteRural", Contexto.DatabaseName);
            Assert.Equal(8731, Contexto.Port);
            Assert.Equal(TimeSpan.FromMinutes(1), Contexto.TimeOut);
            Assert.Equal("", Contexto.HostNameHistory);
            Assert.Equal("http://www.vendor.example", Contexto.UrlBase);
            Assert.Equal("8731", Valor(Microsoft.Win32.Registry.CurrentUser, ChaveDoUsuario, "SERVICE_PORT"));
            Assert.Equal("00:01:00", Valor(Microsoft.Win32.Registry.CurrentUser, ChaveDoUsuario, "SERVICE_TIMEOUT"));
            Assert.Equal("", Valor(Microsoft.Win32.Registry.CurrentUser, ChaveDoUsuario, "DATABASE_NAME_HISTORY"));
        }

        [Fact]
        public void InicializaLeValoresGravadosEMigraHostAntigo()
        {
            // The port is seeded as an integer value and the timeout as text.
            var chave = servico.GetKey(Microsoft.Win32.Registry.CurrentUser, ChaveDoUsuario);
            chave.SetValue("SERVICE_HOST_NAME", "S3.legacy-host.example");
            chave.SetValue("DATABASE_NAME", " Fazenda1 ");
            chave.SetValue("SERVICE_PORT", 1234);
            chave.SetValue("SERVICE_TIMEOUT", "00:05:00");
            chave.Flush();

            Contexto.Inicializa();

            // The old host is expected to be rebuilt from the database name, trimmed and
            // lowercased to fazenda1, and written back to the registry.
            Assert.Equal("fazenda1.gerenterural.example", Contexto.HostName);
            Assert.Equal(1234, Contexto.Port);
            Assert.Equal(TimeSpan.FromMinutes(5), Contexto.TimeOut);
            Assert.Equal("fazenda1.gerenterural.example", Valor(Microsoft.Win32.Registry.CurrentUser, ChaveDoUsuario, "SERVICE_HOST_NAME"));

            // A second Inicializa must keep the in-memory port 1 rather than reload 1234.
            Contexto.Port = 1;
            Contexto.Inicializa();
            Assert.Equal(1, Contexto.Port);
        }

        [Fact]
        public void ConfiguracaoExigeAChaveDeInstalacao()
        {
            var mensagem = "Falha ao recuperar HKEY_LOCAL_MACHINE/SOFTWARE.\nÉ necessário reinstalar o aplicativo!";
            // Throws a plain Exception with this message while the install key is missing;
            // APP_NAME alone still fails, so INSTALLER_NAME is needed too.
            Assert.Equal(mensagem, Assert.Throws<Exception>(() => Configuracao.Inicializa()).Message);

            var instalacao = servico.GetKey(Microsoft.Win32.Registry.LocalMachine, "Software/" + RegistryNames.GerenteRural);
            instalacao.SetValue("APP_NAME", "Gerente Global");
            instalacao.Flush();
            Assert.Equal(mensagem, Assert.Throws<Exception>(() => Configuracao.Inicializa()).Message);

            instalacao.SetValue("INSTALLER_NAME", "setup");
            instalacao.Flush();
            Configuracao.Inicializa();

            Assert.Equal("Gerente Global", Configuracao.NomeDoAplicativo);
            // The database name is the application name without its space; the expected timeout is
            // ten minutes, against one minute for Contexto.
            Assert.Equal("GerenteGlobal", Configuracao.DatabaseName);
            Assert.Equal(TimeSpan.FromMinutes(10), Configuracao.TimeOut);
            Assert.Equal(8731, Configuracao.Port);
            Assert.Equal("http://www.vendor.example", Configuracao.UrlBase);

            Configuracao.Port = 9000;
            Configuracao.HostName = "servidor";
            // Salva persists Port and HostName, so after the static host is cleared Inicializa
            // restores both.
            Configuracao.Salva();
            Configuracao.HostName = null;
            Configuracao.Inicializa();
            Assert.Equal(9000, Configuracao.Port);
            Assert.Equal("servidor", Configuracao.HostName);
        }

        [Fact]
        public void RegistryServiceCriaProcuraELeChaves()
        {
            // Runs identical checks on both RegistryService types; the A subtree is deleted at the
            // end so the second run starts empty.
            void Verifica(Func<RegistryKey, string, RegistryKey> getKey, Func<RegistryKey, string, bool> keyExists, Func<RegistryKey, string, string> getValue)
            {
                var raiz = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GR.Presentation.Infra.Registry.RegistryNames.DraleLia);
                Assert.False(keyExists(raiz, "A/B"));
                // Confirms that KeyExists created nothing.
                Assert.Empty(raiz.GetSubKeyNames());

                getKey(raiz, "A/B/C").SetValue("Nome", "valor");
                // Key paths match regardless of case, as registry key names do.
                Assert.True(keyExists(raiz, "a/b/c"));
                Assert.False(keyExists(raiz, "A/X/C"));
                // Only B lies under A, so the failed A/X/C lookup created no key.
                Assert.Single(raiz.OpenSubKey("A").GetSubKeyNames());
                var chave = getKey(raiz, "a/B/c");
                Assert.Equal("valor", getValue(chave, "Nome"));
                // Value names are expected to match by exact case, unlike the registry's own
                // case-insensitive value lookup.
                Assert.Null(getValue(chave, "NOME"));
                raiz.DeleteSubKeyTree("A");
            }

            var atual = new RegistryService();
            Verifica(atual.GetKey, atual.KeyExists, atual.GetValue);
            var gr = new GR.Presentation.Infra.Registry.RegistryService();
            Verifica(gr.GetKey, gr.KeyExists, gr.GetValue);
        }

        [Fact]
        public void PastasDeDadosEVersao()
        {
            var pasta = Contexto.AppDataFolder;

            // Reading AppDataFolder is expected to create the folder.
            Assert.True(Directory.Exists(pasta));
            Assert.Equal("", Contexto.NomeDoAplicativo);
            Assert.EndsWith("GerenteRural\\", pasta);
            // The trailing backslash makes the NFe, MDFe and CTe paths plain concatenations.
            Assert.Equal(new[] { pasta + "NFe", pasta + "MDFe", pasta + "CTe" }, new[] { Contexto.CaminhoArquivosNFe, Contexto.CaminhoArquivosMDFe, Contexto.CaminhoArquivosCTe });
            Assert.Equal(typeof(Contexto).Assembly.GetName().Version.ToString(), Contexto.CurrentVersion);
        }

        [Fact]
        public void LogWriterAcrescentaLinhasDatadas()
        {
            // The log file is named .log in the data folder; File.Delete ignores a missing file,
            // so only these two writes are counted.
            var arquivo = Path.Combine(Contexto.AppDataFolder.Replace('\\', '/'), ".log");
            File.Delete(arquivo);

            LogWriter.Write("primeira");
            LogWriter.Write("segunda");

            var linhas = File.ReadAllLines(arquivo);
            Assert.Equal(2, linhas.Length);
            // Each line is a day/month/year timestamp, a colon and the message.
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d: segunda$", linhas[1]);
        }

        [Fact]
        public void ConfiguracoesDoUsuarioEImpressora()
        {
            Assert.Equal("http://www.vendor.example", Properties.Settings.Default.UrlBase);

            PresentationSettings.PrinterSettings = new PrinterSettings { PrinterName = "PDF", Copies = 3, Duplex = Duplex.Simplex };
            // A new Settings instance loads from storage, so this checks that the setter saved the
            // printer rather than only keeping it in memory.
            var gravadas = new Properties.Settings().PrinterSettings;

            Assert.Equal("PDF", gravadas.PrinterName);
            Assert.Equal(3, gravadas.Copies);
        }

        [Fact]
        public void BitmapTransparenteEhUnico()
        {
            var bitmap = TransparentBitmap.Bitmap;

            // Every read returns one shared bitmap of a single fully transparent pixel.
            Assert.Same(bitmap, TransparentBitmap.Bitmap);
            Assert.Equal(new Size(1, 1), bitmap.Size);
            Assert.Equal(0, bitmap.GetPixel(0, 0).A);
        }
    }
}
