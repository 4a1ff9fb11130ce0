using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ValraRia.Logica;
using ValraRia.Negocio;

namespace ValraRia
{
    /// <summary>
    ///  Ventana principal: lee el modelo del fichero XMI y genera con él
    ///  el esquema XSD o la documentación del modelo.
    /// </summary>
    public class FormPrincipal : Form
    {
        private readonly String logPath;         // Ruta del log, junto al programa
        private readonly Logger log;
        private readonly Xmi2Model xmi2Model;    // Lector del fichero XMI
        private readonly TextBox textoXmi;
        private readonly TextBox textoXsd;
        private readonly TextBox textoDoc;
        private readonly TextBox textoEsquemas;
        private readonly TextBox textoSimbolos;
        private readonly TextBox textoPortada;
        private readonly ComboBox idioma;
        private readonly ProgressBar progress;

        /// <summary>
        ///  Crear la ventana con sus campos, botones y barra de progreso
        /// </summary>
        public FormPrincipal()
        {
            // The log sits next to the executable, so the "errors written" message can show its
            // exact path.
            this.logPath = Path.Combine(Application.StartupPath, "ValraRia.log");
            this.log = new Logger(this.logPath);
            // The XMI path is empty here. The real one is set from the text box on each run, in
            // LeerModelo.
            this.xmi2Model = new Xmi2Model("");

            this.Text = "ValraRia";
            this.ClientSize = new Size(520, 290);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            // Each row is 30 px tall. The label goes at y = 15 + 30·row and the field at 12 +
            // 30·row. Row 6 gives 192, the y used by the language combo.
            this.textoXmi = this.AnadirCampo("Fichero XMI", 0);
            this.textoXsd = this.AnadirCampo("Fichero XSD", 1);
            this.textoDoc = this.AnadirCampo("Fichero DOC", 2);
            this.textoEsquemas = this.AnadirCampo("Carpeta de esquemas", 3);
            this.textoSimbolos = this.AnadirCampo("Carpeta de símbolos", 4);
            this.textoPortada = this.AnadirCampo("Carpeta de portada", 5);
            this.textoPortada.Text = Path.Combine(Application.StartupPath, "Portada");

            this.AnadirEtiqueta("Idioma", 6);
            this.idioma = new ComboBox();
            this.idioma.DropDownStyle = ComboBoxStyle.DropDownList;
            // These codes are the keys of the per-language Hashtables, which are lowercased when
            // read. Model2Doc writes its "es" texts only for "es" and gives every other code the
            // "eu" texts.
            this.idioma.Items.AddRange(new object[] { "es", "eu" });
            // DropDownList with a preset index means SelectedItem is always one of these two
            // strings.
            this.idioma.SelectedIndex = 0;
            this.idioma.SetBounds(170, 192, 60, 22);
            this.Controls.Add(this.idioma);

            Button botonXsd = new Button();
            botonXsd.Text = "Generar XSD";
            botonXsd.SetBounds(170, 222, 160, 26);
            botonXsd.Click += new EventHandler(this.GenerarXsd);
            this.Controls.Add(botonXsd);

            Button botonDoc = new Button();
            botonDoc.Text = "Generar DOC";
            botonDoc.SetBounds(340, 222, 160, 26);
            botonDoc.Click += new EventHandler(this.GenerarDoc);
            this.Controls.Add(botonDoc);

            this.progress = new ProgressBar();
            this.progress.SetBounds(12, 258, 488, 20);
            this.Controls.Add(this.progress);
        }

        /// <summary>
        ///  Añadir una etiqueta en la fila indicada
        /// </summary>
        private void AnadirEtiqueta(String texto, int fila)
        {
            Label etiqueta = new Label();
            etiqueta.Text = texto;
            etiqueta.SetBounds(12, 15 + fila * 30, 150, 20);
            this.Controls.Add(etiqueta);
        }

        /// <summary>
        ///  Añadir un campo de texto con su etiqueta en la fila indicada
        /// </summary>
        private TextBox AnadirCampo(String texto, int fila)
        {
            this.AnadirEtiqueta(texto, fila);
            TextBox campo = new TextBox();
            campo.SetBounds(170, 12 + fila * 30, 330, 22);
            this.Controls.Add(campo);
            return campo;
        }

        /// <summary>
        ///  Leer el modelo del fichero XMI; si no se obtiene, se avisa al usuario
        /// </summary>
        private ModelInventary LeerModelo()
        {
            // Deleting the log and clearing Error first makes InformarResultado report only this
            // run's errors.
            this.log.Delete();
            this.log.Error = false;
            this.xmi2Model.SetXmiPath(this.textoXmi.Text);
            this.xmi2Model.Log = this.log;
            this.xmi2Model.SetProgressBar(this.progress);
            // Model is read only after the path, log and progress bar have been set. A null model
            // gets a warning here, and both callers then skip generation.
            ModelInventary model = this.xmi2Model.Model;
            if (model == null)
            {
                MessageBox.Show("No se ha podido leer el modelo del fichero XMI.", "ValraRia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return model;
        }

        /// <summary>
        ///  Generar el esquema XSD del modelo
        /// </summary>
        private void GenerarXsd(object sender, EventArgs e)
        {
            try
            {
                ModelInventary model = this.LeerModelo();
                if (model != null)
                {
                    // Cabecera del esquema, del fichero de configuración junto al programa
                    model.HeadXsd = File.ReadAllText(Path.Combine(Application.StartupPath, "HeadXsd.txt"));
                    Model2Xsd model2Xsd = new Model2Xsd(model, this.textoXsd.Text);
                    model2Xsd.Log = this.log;
                    model2Xsd.SetProgressBar(this.progress);
                    // ExportModel returns false for a failure it handled itself. Other failures
                    // arrive as exceptions in the catch below.
                    this.InformarResultado(model2Xsd.ExportModel());
                }
            }
            catch (Exception exp)
            {
                this.InformarError(exp);
            }
        }

        /// <summary>
        ///  Generar la documentación del modelo en el idioma elegido
        /// </summary>
        private void GenerarDoc(object sender, EventArgs e)
        {
            try
            {
                ModelInventary model = this.LeerModelo();
                if (model != null)
                {
                    Model2Doc model2Doc = new Model2Doc(model, this.textoDoc.Text, this.textoEsquemas.Text,
                        this.textoSimbolos.Text, this.textoPortada.Text, (String)this.idioma.SelectedItem);
                    model2Doc.Log = this.log;
                    model2Doc.SetProgressBar(this.progress);
                    this.InformarResultado(model2Doc.ExportModel());
                }
            }
            catch (Exception exp)
            {
                this.InformarError(exp);
            }
        }

        /// <summary>
        ///  Decir al usuario si se ha generado el fichero y si hay errores en el log
        /// </summary>
        private void InformarResultado(Boolean generado)
        {
            if (!generado)
            {
                MessageBox.Show("No se ha generado el fichero.", "ValraRia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (this.log.Error)
            {
                MessageBox.Show("Fichero generado. Se han escrito errores en el log:\n" + this.logPath, "ValraRia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                MessageBox.Show("Fichero generado.", "ValraRia", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        ///  Registrar la excepción y mostrar su mensaje al usuario
        /// </summary>
        private void InformarError(Exception exp)
        {
            // Logged before it is shown, so the message stays in the log after the dialog closes.
            this.log.WriteLog(exp);
            MessageBox.Show(exp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
