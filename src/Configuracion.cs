/*
 * Loads settings from a text file of one value per line in the program's folder. It reports
 * problems by setting mensajeError rather than throwing, so an empty mensajeError means success.
 */
using System;
using System.IO;

namespace Solmemex
{
    public class Configuracion
    {
        /// <summary>
        /// Must be set before ObtenerConfiguracion; it is the fewest lines accepted, and extra
        /// lines pass.
        /// </summary>
        public int totalParametros;
        public string[] configuracion;
        public string mensajeError = String.Empty;

        /// <summary>
        /// Reads configuracion.txt in the program's folder, one value a line
        /// </summary>
        public void ObtenerConfiguracion()
        {
            string archivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "configuracion.txt");
            if (!File.Exists(archivo))
            {
                mensajeError = "No se encuentra el archivo de configuración " + archivo;
                // configuracion stays null here.
                return;
            }
            configuracion = File.ReadAllLines(archivo);
            if (configuracion.Length < totalParametros)
            {
                // The short file's lines are still kept in configuracion, so callers must check
                // mensajeError before using them.
                mensajeError = "El archivo de configuración debe tener " + totalParametros + " parámetros";
            }
        }
    }
}
