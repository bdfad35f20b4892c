// Stand-in for the fingerprint reader and its SDK (DPUruNet): the reader service is the folder named
// by DPURUNET_READERS, each file in it one connected reader holding the finger now on it. See README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace DPUruNet
{
    public class Constants
    {
        public enum ResultCode { DP_SUCCESS, DP_DEVICE_FAILURE, DP_INVALID_PARAMETER, DP_NO_DATA }
        public enum CapturePriority { DP_PRIORITY_COOPERATIVE }
    }

    public class Fmd
    {
        internal byte[] Bytes;

        // One root element whose text is the template's bytes in Base64.
        public static Fmd DeserializeXml(string xml)
        {
            XmlDocument documento = new XmlDocument();
            documento.LoadXml(xml);
            return new Fmd { Bytes = Convert.FromBase64String(documento.DocumentElement.InnerText) };
        }
    }

    public class Reader : IDisposable
    {
        internal string Archivo;

        public ReaderDescription Description { get; } = new ReaderDescription();

        // The stand-in keeps no handle open between captures, so there is nothing more to release.
        public void Dispose() { }
    }

    public class ReaderDescription
    {
        public string Name { get; internal set; }
    }

    public class ReaderCollection : List<Reader>
    {
        public static ReaderCollection GetReaders()
        {
            string carpeta = Environment.GetEnvironmentVariable("DPURUNET_READERS");
            if (carpeta == null || !Directory.Exists(carpeta))
                throw new IOException("El servicio de lectores no responde (DPURUNET_READERS: " + carpeta + ")");
            ReaderCollection readers = new ReaderCollection();
            foreach (string archivo in Directory.GetFiles(carpeta))
            {
                Reader reader = new Reader { Archivo = archivo };
                reader.Description.Name = Path.GetFileName(archivo);
                readers.Add(reader);
            }
            return readers;
        }
    }

    public class IdentifyResult
    {
        public Constants.ResultCode ResultCode { get; internal set; }
        public int[] Indexes { get; internal set; }
    }
}
