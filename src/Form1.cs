/*
 * Loads three settings (the name of a fingerprint reader, a folder of XML templates and a path for
 * the result file), opens the named reader and reads every template it can parse from the folder
 * into FmdsGuardadas. It then builds an identification control over that list and starts it. When
 * the control reports a result, a success writes "1" or "0" to the result file and a failure shows
 * a message; each branch that reaches the reader releases it and then exits or closes. The
 * templates must be loaded before AgregarComponente runs, because the list is handed to the
 * control's constructor. Every close of the form goes through SendClose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DPUruNet;
using Solmemex;
using System.IO;

namespace IdentificaHuellaDP
{
    public partial class Form1 : Form
    {
        private const int DPFJ_PROBABILITY_ONE = 0x7fffffff;
        private Dictionary<int, Fmd> fmds = new Dictionary<int, Fmd>();
        private DPCtlUruNet.IdentificationControl identificationControl;
        /// <summary>
        /// Filled by LeeHuellaXml during Form1_Load; these are the candidates the identification
        /// control compares a captured finger against.
        /// </summary>
        public List<Fmd> FmdsGuardadas;
        private Reader currentReader = null;
        /// <summary>
        /// Default result path, replaced by the third configuration value in Form1_Load.
        /// </summary>
        private string archivoResultado = "huella.xml";

        public Dictionary<int, Fmd> Fmds
        {
            get => fmds;
            set => fmds = value;
        }

        public Form1()
        {
            InitializeComponent();
            FmdsGuardadas = new List<Fmd>();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Configuracion configuracion = new Configuracion();
            // The expected count is set before reading, and the values are then read by index 0
            // (reader name), 1 (template folder) and 2 (result path).
            configuracion.totalParametros = 3;
            configuracion.ObtenerConfiguracion();
            // A non-empty error stops loading before any configuration index is read.
            if(configuracion.mensajeError != String.Empty)
            {
                MessageBox.Show(configuracion.mensajeError);
                Close();
                return;
            }
            currentReader = ConectarLector(configuracion.configuracion[0]);
            // A missing folder only warns; loading continues, no templates are read and the
            // empty-list warning below also appears.
            if (!Directory.Exists(configuracion.configuracion[1]))
            {
                MessageBox.Show("No se encuentra el directorio para guardar las huellas");
            }
            archivoResultado = configuracion.configuracion[2];
            // With no matching reader the control is never created, so the form stays open without
            // identifying.
            if (currentReader == null)
            {
                MessageBox.Show("No se encontró el lector seleccionado");
                return;
            }
            if (Directory.Exists(configuracion.configuracion[1]))
            {
                DirectoryInfo directory = new DirectoryInfo(configuracion.configuracion[1]);
                // Only files ending in .xml are loaded; an unreadable template is skipped.
                foreach(FileInfo fichero in directory.GetFiles("*.xml"))
                {
                    LeeHuellaXml(Path.Combine(configuracion.configuracion[1], fichero.Name));
                }
            }
            // An empty list still goes on to build the control, so identification runs with no
            // templates to match.
            if(FmdsGuardadas.Count == 0)
            {
                MessageBox.Show("No se encontraon huellas registradas");
            }

            // AgregarComponente assigns identificationControl, so it must run before
            // StartIdentification.
            AgregarComponente();
            identificationControl.StartIdentification();
        }

        /// <summary>
        /// Reads one template file; a missing file is ignored, a deserialization failure returns
        /// without adding, and read errors from ReadAllText are not caught here.
        /// </summary>
        private void LeeHuellaXml(string archivoHuella)
        {
            if (File.Exists(archivoHuella))
            {
                Fmd fmdH;
                string contenido = File.ReadAllText(archivoHuella);
                try
                {
                    fmdH = Fmd.DeserializeXml(contenido);
                }
                catch (Exception)
                {
                    return;
                }
                FmdsGuardadas.Add(fmdH);
                
            }
            
        }

        private void AgregarComponente()
        {
            int nivelUmbral = 0x87e;
            identificationControl = new DPCtlUruNet.IdentificationControl(currentReader,
                FmdsGuardadas, nivelUmbral,
                10, Constants.CapturePriority.DP_PRIORITY_COOPERATIVE);
            identificationControl.Location = new Point(0, 0);
            identificationControl.Name = "identificationControl";
            identificationControl.Size = new Size(400, 120);
            identificationControl.TabIndex = 0;
            // The handler is attached before the control is added and started, so the first result
            // reaches it.
            identificationControl.OnIdentify += new DPCtlUruNet.IdentificationControl.FinishIdentification(identificationControl_OnIdentify);
            identificationControl.MaximumResult = 10;
            Controls.Add(identificationControl);
            
            identificationControl.Reader = currentReader;
        }
        /// <summary>
        /// Conect the Reader
        /// </summary>
        private Reader ConectarLector(string lectorId)
        {
            // A reader is matched when its description name equals lectorId exactly; no match
            // returns null.
            try
            {
                ReaderCollection readers = ReaderCollection.GetReaders();

                foreach (Reader reader in readers)
                {
                    if (reader.Description.Name == lectorId)
                        return reader;
                }
                
                return null;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                msg += "\r\n\r\nPor favor verifica si el servicio de DigitalPersona esta iniciado";
                string caption = "No se puede acceder a los lectores";
                MessageBox.Show(msg, caption);
                // Application.Exit does not end this method, so execution falls through to the
                // final return null.
                Application.Exit();
            }
            
            return null;
        }

        private void identificationControl_OnIdentify(DPCtlUruNet.IdentificationControl IdentificationControl,
            IdentifyResult IdentificationResult)
        {
            // On failure, a null Indexes array selects handling by result code; a failure with
            // indexes releases the reader, shows the code and closes the form.
            if(IdentificationResult.ResultCode != Constants.ResultCode.DP_SUCCESS)
            {
                if(IdentificationResult.Indexes == null)
                {
                     if (IdentificationResult.ResultCode == Constants.ResultCode.DP_INVALID_PARAMETER)
                    {
                        // DP_INVALID_PARAMETER is reported as a fake fingerprint and the
                        // application exits without writing the result file.
                        MessageBox.Show(this, "Se detectó una huella falsa", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Application.Exit();
                    }
                    else if (IdentificationResult.ResultCode == Constants.ResultCode.DP_NO_DATA)
                    {
                        MessageBox.Show(this, "No se encontró la huella", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Application.Exit();
                    }
                    else
                    {
                        
                        // Any other failure without indexes releases the reader, shows the code and
                        // closes the form, as a failure with indexes does.
                        if (currentReader != null)
                        {
                            currentReader.Dispose();
                            currentReader = null;
                        }
                        MessageBox.Show("Error:  " + IdentificationResult.ResultCode);
                        Close();
                    }
                }
                else
                {
                    if (currentReader != null)
                    {
                        currentReader.Dispose();
                        currentReader = null;
                    }
                    MessageBox.Show("Error:  " + IdentificationResult.ResultCode);
                    Close();
                }
                
            }
            else{
                // On success, a non-empty Indexes array means at least one stored template
                // matched: two matches write "1\n", while zero matches write "0\n".
                if (IdentificationResult.Indexes.Length > 0)
                {
                    // WriteAllText replaces any previous content of the result file.
                    File.WriteAllText(archivoResultado, "1\n");
                    // The reader is set to null here, so the SendClose that runs while the form
                    // closes finds it already released.
                    currentReader.Dispose();
                    currentReader = null;
                    Application.Exit();
                    
                }
                else
                {
                    File.WriteAllText(archivoResultado, "0\n");
                    currentReader.Dispose();
                    currentReader = null;
                    Application.Exit();
                }
            }
        }

        private delegate void SendCloseCallback();
        /// <summary>
        /// When called from a thread other than the form's own, it calls itself again on the UI
        /// thread through Invoke and returns. Any exception, such as the one from a reader already
        /// set to null, is swallowed so closing continues.
        /// </summary>
        private void SendClose()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    SendCloseCallback d = new SendCloseCallback(this.SendClose);
                    this.Invoke(d, null);
                    return;
                }
                currentReader.Dispose();
                currentReader = null;
                Application.Exit();
                
            }
            catch (Exception ){}
        }

        /// <summary>
        /// Every close, from the user or from Close() in the identify handler, releases the reader
        /// through SendClose.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            SendClose();
        }
    }
}
