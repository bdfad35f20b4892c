// Stand-in for the fingerprint SDK's identification control (DPCtlUruNet): it reads the finger on the
// stand-in reader once and compares it with the stored templates. See README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DPUruNet;

namespace DPCtlUruNet
{
    public class IdentificationControl : UserControl
    {
        private const int DPFJ_PROBABILITY_ONE = 0x7fffffff;
        private readonly List<Fmd> fmds;
        private readonly int umbral;

        public delegate void FinishIdentification(IdentificationControl IdentificationControl, IdentifyResult IdentificationResult);
        public event FinishIdentification OnIdentify;

        public Reader Reader { get; set; }
        public int MaximumResult { get; set; }

        public IdentificationControl(Reader reader, IEnumerable<Fmd> fmds, int threshold, int maximumResult,
            Constants.CapturePriority priority)
        {
            Reader = reader;
            this.fmds = fmds.ToList();
            umbral = threshold;
            MaximumResult = maximumResult;
        }

        // The capture is posted to the UI thread's message loop, so OnIdentify arrives after the caller returns.
        public void StartIdentification()
        {
            SynchronizationContext.Current.Post(estado => OnIdentify?.Invoke(this, Identificar()), null);
        }

        private IdentifyResult Identificar()
        {
            if (!File.Exists(Reader.Archivo))
                return new IdentifyResult { ResultCode = Constants.ResultCode.DP_DEVICE_FAILURE };
            string contenido = File.ReadAllText(Reader.Archivo);
            if (contenido.Trim().Length == 0)
                return new IdentifyResult { ResultCode = Constants.ResultCode.DP_NO_DATA };
            Fmd capturada;
            try
            {
                capturada = Fmd.DeserializeXml(contenido);
            }
            catch (Exception)
            {
                return new IdentifyResult { ResultCode = Constants.ResultCode.DP_INVALID_PARAMETER };
            }
            // In this stub only a byte-for-byte identical template scores 0 and any other scores
            // DPFJ_PROBABILITY_ONE, unlike the SDK's matcher, which gives graded dissimilarity
            // scores, so a real finger's slightly different template can still pass the threshold.
            int[] indexes = Enumerable.Range(0, fmds.Count)
                .Where(i => (fmds[i].Bytes.SequenceEqual(capturada.Bytes) ? 0 : DPFJ_PROBABILITY_ONE) < umbral)
                .Take(MaximumResult).ToArray();
            return new IdentifyResult { ResultCode = Constants.ResultCode.DP_SUCCESS, Indexes = indexes };
        }
    }
}
