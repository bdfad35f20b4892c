/*
 * Tests Configuracion against a real configuracion.txt written next to the test binaries, with
 * three values required. A missing file's error names its path, a two-line file's error names the
 * count, and a full file leaves the error empty and the lines in file order.
 */
using System;
using System.IO;
using Solmemex;
using Xunit;

namespace IdentificaHuellaDP.Tests
{
    // Both test classes write configuracion.txt in the program's folder, so they never run together.
    [Collection("configuracion.txt")]
    public class ConfiguracionTests
    {
        /// <summary>
        /// Internal so Form1Tests writes the same file that Form1 reads.
        /// </summary>
        internal static readonly string Archivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "configuracion.txt");

        private static Configuracion Obtener()
        {
            Configuracion configuracion = new Configuracion { totalParametros = 3 };
            configuracion.ObtenerConfiguracion();
            return configuracion;
        }

        [Fact]
        public void ArchivoFaltanteOIncompletoDaMensajeDeError()
        {
            File.Delete(Archivo);
            Assert.Contains(Archivo, Obtener().mensajeError);
            File.WriteAllLines(Archivo, new[] { "Lector1", "huellas" });
            // Each Obtener builds a new Configuracion, so the first call's error does not carry
            // over.
            Assert.Contains("3", Obtener().mensajeError);
        }

        [Fact]
        public void ArchivoCompletoLlenaLaConfiguracionEnOrden()
        {
            File.WriteAllLines(Archivo, new[] { "Lector1", "huellas", "huella.xml" });
            Configuracion configuracion = Obtener();
            Assert.Equal(String.Empty, configuracion.mensajeError);
            Assert.Equal(new[] { "Lector1", "huellas", "huella.xml" }, configuracion.configuracion);
        }
    }
}
