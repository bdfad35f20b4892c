using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace IdentificaHuellaDP.Tests
{
    [Collection("configuracion.txt")]
    public class Form1Tests
    {
        /// <summary>
        /// The first finger has the same text as luis.xml's template and expects 1 written. The
        /// second matches no template and expects 0.
        /// </summary>
        [Theory]
        [InlineData("AQIDBA==", "1")]
        [InlineData("CQoLDA==", "0")]
        public void IdentificaLaHuellaYEscribeElResultado(string dedo, string resultado)
        {
            string carpeta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string lectores = Path.Combine(carpeta, "lectores");
            string huellas = Path.Combine(carpeta, "huellas");
            string archivoResultado = Path.Combine(carpeta, "resultado.txt");
            Directory.CreateDirectory(lectores);
            Directory.CreateDirectory(huellas);
            File.WriteAllText(Path.Combine(lectores, "Lector1"), "<Fmd>" + dedo + "</Fmd>");
            File.WriteAllText(Path.Combine(huellas, "ana.xml"), "<Fmd>BQYHCA==</Fmd>");
            File.WriteAllText(Path.Combine(huellas, "luis.xml"), "<Fmd>AQIDBA==</Fmd>");
            File.WriteAllLines(ConfiguracionTests.Archivo, new[] { "Lector1", huellas, archivoResultado });
            Environment.SetEnvironmentVariable("DPURUNET_READERS", lectores);

            // Application.Run returns only when Form1 closes, so the test depends on the form
            // closing itself once it has written the result.
            Application.Run(new Form1());

            // The test expects exactly one "\n" after the value, not Environment.NewLine.
            Assert.Equal(resultado + "\n", File.ReadAllText(archivoResultado));
            Directory.Delete(carpeta, true);
        }
    }
}
