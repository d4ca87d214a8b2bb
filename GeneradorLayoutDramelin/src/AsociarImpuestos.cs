/*
 * Dialog that maps five externally named tax slots (three taxes and two withholdings) to internal
 * SAT tax descriptions, each with a type, a breakdown mode and a subtotal effect. The constructor
 * builds the controls, then CargarAsociarImpuestos writes the external names into the row labels,
 * fills every combo through CargarCombos and restores saved associations from
 * LNAsociarImpuestos.Obtener, matched by external name. Choosing a type raises
 * ValidarComboImpuesto, which enables and rebinds that row's tax combo, or disables it when the
 * placeholder is chosen. Accepting turns the five rows into five EAsociacionImpuesto objects in
 * fixed order and passes them to LNAsociarImpuestos.Agregar; a failure is shown to the user and
 * logged through LNBitacoras.
 */
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades;
using EAsociacionImpuesto = IxdeRex.Entidades.EAsociacionImpuesto;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GeneradorLayoutDramelin
{
    /// <summary>
    /// Controls ending in the same digit form one row, 1 to 5; rows 4 and 5 carry the two
    /// withholding names.
    /// </summary>
    public class AsociarImpuestos : Form
    {
        #region Componentes
        /// <summary>
        /// Shows the external tax name for row 1; its trimmed text is saved back as NombreExterno.
        /// </summary>
        private Label lblImpuesto1;
        /// <summary>
        /// Row 1 type: index 0 is the "Seleccione..." placeholder, 1 "Trasladado", 2 "Retenido";
        /// its SelectedIndexChanged handler decides whether cmblImpuesto1 is enabled.
        /// </summary>
        private ComboBox cmbTipoImpuesto1;
        /// <summary>
        /// Row 1 internal tax, bound to the SAT table; whether it is enabled decides if row 1 is
        /// saved with data.
        /// </summary>
        private ComboBox cmblImpuesto1;
        /// <summary>
        /// Row 1 breakdown mode, with three fixed items filled by CargarCombos.
        /// </summary>
        private ComboBox cmblDesglosarImpuesto1;
        /// <summary>
        /// Row 1 subtotal effect: index 0 "No Afecta SubTotal", index 1 "Afecta SubTotal".
        /// </summary>
        private ComboBox cmbAplicarEnImpuesto1;
        /// <summary>
        /// Rows 2 to 5 repeat the same label and four-combo pattern.
        /// </summary>
        private Label lblImpuesto2;
        private ComboBox cmbTipoImpuesto2;
        private ComboBox cmblImpuesto2;
        private ComboBox cmblDesglosarImpuesto2;
        private ComboBox cmbAplicarEnImpuesto2;
        private Label lblImpuesto3;
        private ComboBox cmbTipoImpuesto3;
        private ComboBox cmblImpuesto3;
        private ComboBox cmblDesglosarImpuesto3;
        private ComboBox cmbAplicarEnImpuesto3;
        private Label lblImpuesto4;
        private ComboBox cmbTipoImpuesto4;
        private ComboBox cmblImpuesto4;
        private ComboBox cmblDesglosarImpuesto4;
        private ComboBox cmbAplicarEnImpuesto4;
        private Label lblImpuesto5;
        private ComboBox cmbTipoImpuesto5;
        private ComboBox cmblImpuesto5;
        private ComboBox cmblDesglosarImpuesto5;
        private ComboBox cmbAplicarEnImpuesto5;
        private Button btnAceptarAsociar;
        private Button btnCancelarAsociar;
        /// <summary>
        /// Each panel holds only one row label; the combos sit directly on the form.
        /// </summary>
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private Panel panel6;
        private Label label1;
        /// <summary>
        /// Holds designer components released in Dispose; it stays null unless the designer adds
        /// any.
        /// </summary>
        private IContainer components = null;
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because loading writes to the labels and combos it
        /// creates.
        /// </summary>
        public AsociarImpuestos()
        {
            InitializeComponent();
            CargarAsociarImpuestos();
        }

        /// <summary>
        /// Public, but it inserts combo items each time it runs, so a second call would add
        /// duplicate entries to the fixed combos.
        /// </summary>
        public void CargarAsociarImpuestos()
        {
            string Impuesto1 = "";
            string Impuesto2 = "";
            string Impuesto3 = "";
            string Retencion1 = "";
            string Retencion2 = "";

            // When this returns null nothing below runs: labels keep their designer text and no
            // combo is filled.
            DataTable dt = Datos.Impuestos.ObtenerImpuestosExternos();
            if (dt != null)
            {
                // With zero rows the five names stay empty, so all row labels are cleared.
                if (dt.Rows.Count > 0)
                {
                    Impuesto1 = dt.Rows[0]["NombreImpuesto1"].ToString().Trim();
                    Impuesto2 = dt.Rows[0]["NombreImpuesto2"].ToString().Trim();
                    Impuesto3 = dt.Rows[0]["NombreImpuesto3"].ToString().Trim();
                    Retencion1 = dt.Rows[0]["NombreRetencion1"].ToString().Trim();
                    Retencion2 = dt.Rows[0]["NombreRetencion2"].ToString().Trim();
                }

                lblImpuesto1.Text = Impuesto1;
                lblImpuesto2.Text = Impuesto2;
                lblImpuesto3.Text = Impuesto3;
                lblImpuesto4.Text = Retencion1;
                lblImpuesto5.Text = Retencion2;

                // Cargar combos
                CargarCombos();

                // Combos are filled before this point because the restored indexes below refer to
                // their items. Only the first association whose NombreExterno equals a row name is
                // used; an empty row name matches a saved entry with an empty NombreExterno.
                List<EAsociacionImpuesto> Asociaciones = LNAsociarImpuestos.Obtener();
                EAsociacionImpuesto EA = new EAsociacionImpuesto();

                if (Asociaciones != null && Asociaciones.Count > 0)
                {
                    EA = Asociaciones.FirstOrDefault(A => A.NombreExterno == Impuesto1);
                    // Entries with an empty NombreInterno or Tipo are ignored, leaving the row at
                    // the defaults from CargarCombos.
                    if (EA != null && EA.NombreInterno != "" && EA.Tipo != "")
                    {
                        // Setting a new type index raises SelectedIndexChanged, so
                        // ValidarComboImpuesto rebinds and resets cmblImpuesto1 before the next
                        // lines run; the internal name must therefore be set after the type.
                        // Example: "Retenido" gives 2; any unknown type gives 0, which leaves the
                        // row disabled.
                        cmbTipoImpuesto1.SelectedIndex = (EA.Tipo == "Trasladado" ? 1 : (EA.Tipo == "Retenido" ? 2 : 0));
                        cmblImpuesto1.Enabled = cmbTipoImpuesto1.SelectedIndex > 0;
                        // FindStringExact gives -1 when the name is not in the list, for example
                        // "ISR" after a "Trasladado" filter, and -1 clears the selection.
                        cmblImpuesto1.SelectedIndex = (EA.NombreInterno != "" ? cmblImpuesto1.FindStringExact(EA.NombreInterno) : 0);
                        // Saves store "Peticion" without the accent, so that value falls through
                        // to the last branch and selects index 2.
                        cmblDesglosarImpuesto1.SelectedIndex = (EA.Desglosar == "Desglosar" ? 0 : (EA.Desglosar == "No Desglosar" ? 1 : 2));
                        // Any value other than "No Afecta SubTotal", including empty, selects
                        // "Afecta SubTotal".
                        cmbAplicarEnImpuesto1.SelectedIndex = (EA.AplicarEn == "No Afecta SubTotal" ? 0 : 1);
                    }

                    // Rows 2 to 5 repeat the row 1 restore with their own controls.
                    EA = Asociaciones.FirstOrDefault(A => A.NombreExterno == Impuesto2);
                    if (EA != null && EA.NombreInterno != "" && EA.Tipo != "")
                    {
                        cmbTipoImpuesto2.SelectedIndex = (EA.Tipo == "Trasladado" ? 1 : (EA.Tipo == "Retenido" ? 2 : 0));
                        cmblImpuesto2.Enabled = cmbTipoImpuesto2.SelectedIndex > 0;
                        cmblImpuesto2.SelectedIndex = (EA.NombreInterno != "" ? cmblImpuesto2.FindStringExact(EA.NombreInterno) : 0);
                        cmblDesglosarImpuesto2.SelectedIndex = (EA.Desglosar == "Desglosar" ? 0 : (EA.Desglosar == "No Desglosar" ? 1 : 2));
                        cmbAplicarEnImpuesto2.SelectedIndex = (EA.AplicarEn == "No Afecta SubTotal" ? 0 : 1);
                    }

                    EA = Asociaciones.FirstOrDefault(A => A.NombreExterno == Impuesto3);
                    if (EA != null && EA.NombreInterno != "" && EA.Tipo != "")
                    {
                        cmbTipoImpuesto3.SelectedIndex = (EA.Tipo == "Trasladado" ? 1 : (EA.Tipo == "Retenido" ? 2 : 0));
                        cmblImpuesto3.Enabled = cmbTipoImpuesto3.SelectedIndex > 0;
                        cmblImpuesto3.SelectedIndex = (EA.NombreInterno != "" ? cmblImpuesto3.FindStringExact(EA.NombreInterno) : 0);
                        cmblDesglosarImpuesto3.SelectedIndex = (EA.Desglosar == "Desglosar" ? 0 : (EA.Desglosar == "No Desglosar" ? 1 : 2));
                        cmbAplicarEnImpuesto3.SelectedIndex = (EA.AplicarEn == "No Afecta SubTotal" ? 0 : 1);
                    }

                    EA = Asociaciones.FirstOrDefault(A => A.NombreExterno == Retencion1);
                    if (EA != null && EA.NombreInterno != "" && EA.Tipo != "")
                    {
                        cmbTipoImpuesto4.SelectedIndex = (EA.Tipo == "Trasladado" ? 1 : (EA.Tipo == "Retenido" ? 2 : 0));
                        cmblImpuesto4.Enabled = cmbTipoImpuesto4.SelectedIndex > 0;
                        cmblImpuesto4.SelectedIndex = (EA.NombreInterno != "" ? cmblImpuesto4.FindStringExact(EA.NombreInterno) : 0);
                        cmblDesglosarImpuesto4.SelectedIndex = (EA.Desglosar == "Desglosar" ? 0 : (EA.Desglosar == "No Desglosar" ? 1 : 2));
                        cmbAplicarEnImpuesto4.SelectedIndex = (EA.AplicarEn == "No Afecta SubTotal" ? 0 : 1);
                    }

                    EA = Asociaciones.FirstOrDefault(A => A.NombreExterno == Retencion2);
                    if (EA != null && EA.NombreInterno != "" && EA.Tipo != "")
                    {
                        cmbTipoImpuesto5.SelectedIndex = (EA.Tipo == "Trasladado" ? 1 : (EA.Tipo == "Retenido" ? 2 : 0));
                        cmblImpuesto5.Enabled = cmbTipoImpuesto5.SelectedIndex > 0;
                        cmblImpuesto5.SelectedIndex = (EA.NombreInterno != "" ? cmblImpuesto5.FindStringExact(EA.NombreInterno) : 0);
                        cmblDesglosarImpuesto5.SelectedIndex = (EA.Desglosar == "Desglosar" ? 0 : (EA.Desglosar == "No Desglosar" ? 1 : 2));
                        cmbAplicarEnImpuesto5.SelectedIndex = (EA.AplicarEn == "No Afecta SubTotal" ? 0 : 1);
                    }
                }
            }
        }

        /// <summary>
        /// Binds the SAT tax list to the five internal-tax combos and inserts the fixed items of
        /// the type, breakdown and subtotal combos, leaving every row at index 0.
        /// </summary>
        private void CargarCombos()
        {
            // One DataTable instance is assigned as DataSource to all five tax combos.
            DataTable dt = Datos.Impuestos.ObtenerImpuestosSAT(true);
            // When the SAT table has no rows the tax combos are left unbound and empty.
            if (dt.Rows.Count > 0)
            {
                for (int i = 1; i < 6; i++)
                {
                    // Controls[name] searches only the form's direct children, which is where the
                    // combos are added; a name that is not found is skipped.
                    Control control = this.Controls["cmblImpuesto" + i.ToString()];
                    if (control != null)
                    {
                        ComboBox cmb = (ComboBox)control;
                        cmb.DataSource = dt;
                        cmb.ValueMember = "Descripcion";
                        cmb.DisplayMember = "Descripcion";
                        cmb.SelectedIndex = 0;
                        // Tax combos start disabled until a type is chosen.
                        cmb.Enabled = false;
                    }
                }
            }
            for (int i = 1; i < 6; i++)
            {
                Control control = this.Controls["cmbTipoImpuesto" + i.ToString()];
                if (control != null)
                {
                    ComboBox cmb = (ComboBox)control;
                    cmb.Items.Insert(0, "Seleccione...");
                    cmb.Items.Insert(1, "Trasladado");
                    cmb.Items.Insert(2, "Retenido");
                    // Going from no selection to index 0 raises SelectedIndexChanged, so
                    // ValidarComboImpuesto runs and keeps the paired tax combo disabled at index
                    // 0.
                    cmb.SelectedIndex = 0;
                }
                control = this.Controls["cmblDesglosarImpuesto" + i.ToString()];
                if (control != null)
                {
                    ComboBox cmb = (ComboBox)control;
                    cmb.Items.Insert(0, "Desglosar");
                    cmb.Items.Insert(1, "No Desglosar");
                    cmb.Items.Insert(2, "Petición Cliente/Producto");
                    cmb.SelectedIndex = 0;
                }
                control = this.Controls["cmbAplicarEnImpuesto" + i.ToString()];
                if (control != null)
                {
                    ComboBox cmb = (ComboBox)control;
                    cmb.Items.Insert(0, "No Afecta SubTotal");
                    cmb.Items.Insert(1, "Afecta SubTotal");
                    cmb.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Keeps a row's tax combo in step with its type: any real type enables and rebinds it, the
        /// placeholder disables it.
        /// </summary>
        private void ValidarComboImpuesto(ComboBox cmbTipoImpuesto, ComboBox cmblImpuesto)
        {
            List<EAsociacionImpuesto> Asociaciones = LNAsociarImpuestos.Obtener();
            if (cmbTipoImpuesto.SelectedIndex != 0)
            {
                cmblImpuesto.Enabled = true;
                // A fresh SAT table is fetched on every change. For "Trasladado", rows whose
                // Descripcion is "ISR" are copied out into a new table, so ISR is offered only
                // under "Retenido"; CopyToDataTable throws InvalidOperationException if no rows
                // remain.
                DataTable dt = Datos.Impuestos.ObtenerImpuestosSAT(true);
                if (cmbTipoImpuesto.SelectedItem.ToString() == "Trasladado")
                    dt = dt.AsEnumerable().Where(dr => dr["Descripcion"].ToString() != "ISR").CopyToDataTable();
                cmblImpuesto.DataSource = dt;
                cmblImpuesto.ValueMember = "Descripcion";
                cmblImpuesto.DisplayMember = "Descripcion";
                // Index 0 is the first table row, which the save treats as no internal tax.
                cmblImpuesto.SelectedIndex = 0;
            }
            else
            {
                // Disabling here is what makes the save skip this row's values.
                cmblImpuesto.Enabled = false;
                cmblImpuesto.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Each of the five handlers passes its own row's type and tax combos.
        /// </summary>
        private void cmbTipoImpuesto1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidarComboImpuesto(cmbTipoImpuesto1, cmblImpuesto1);
        }

        private void cmbTipoImpuesto2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidarComboImpuesto(cmbTipoImpuesto2, cmblImpuesto2);
        }

        private void cmbTipoImpuesto3_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidarComboImpuesto(cmbTipoImpuesto3, cmblImpuesto3);
        }

        private void cmbTipoImpuesto4_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidarComboImpuesto(cmbTipoImpuesto4, cmblImpuesto4);
        }

        private void cmbTipoImpuesto5_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidarComboImpuesto(cmbTipoImpuesto5, cmblImpuesto5);
        }

        /// <summary>
        /// Builds one EAsociacionImpuesto per row, always five, in row order, then persists the
        /// whole list.
        /// </summary>
        private void btnAceptarAsociar_Click(object sender, EventArgs e)
        {
            try
            {
                List<EAsociacionImpuesto> Asociaciones = new List<EAsociacionImpuesto>();
                EAsociacionImpuesto EA = new EAsociacionImpuesto();

                // Id follows row position, 1 to 5, but is only written into enabled rows.
                int Id = 1;
                if (cmblImpuesto1.Enabled)
                {
                    EA.IdAsociacionImpuesto = Id;
                    EA.NombreExterno = lblImpuesto1.Text.Trim();
                    // Index 0 of the tax combo is saved as an empty internal name.
                    EA.NombreInterno = (cmblImpuesto1.SelectedIndex == 0 ? "" : cmblImpuesto1.SelectedValue.ToString());
                    EA.Tipo = (cmbTipoImpuesto1.SelectedIndex == 0 ? "" : cmbTipoImpuesto1.SelectedItem.ToString());
                    EA.Identificador = "Impuesto1";
                    // The accent is removed before storing; CargarAsociarImpuestos depends on this
                    // value reaching its last branch.
                    EA.Desglosar = cmblDesglosarImpuesto1.SelectedItem.ToString().Replace("Petición", "Peticion");
                    EA.AplicarEn = cmbAplicarEnImpuesto1.SelectedItem.ToString();
                }
                // The entry is added even when the row is disabled, as a new object with no fields
                // set.
                Asociaciones.Add(EA);

                Id += 1;
                // A new object per row keeps later rows from overwriting the entry already in the
                // list.
                EA = new EAsociacionImpuesto();
                if (cmblImpuesto2.Enabled)
                {
                    EA.IdAsociacionImpuesto = Id;
                    EA.NombreExterno = lblImpuesto2.Text.Trim();
                    EA.NombreInterno = (cmblImpuesto2.SelectedIndex == 0 ? "" : cmblImpuesto2.SelectedValue.ToString());
                    EA.Tipo = (cmbTipoImpuesto2.SelectedIndex == 0 ? "" : cmbTipoImpuesto2.SelectedItem.ToString());
                    EA.Identificador = "Impuesto2";
                    EA.Desglosar = cmblDesglosarImpuesto2.SelectedItem.ToString().Replace("Petición", "Peticion");
                    EA.AplicarEn = cmbAplicarEnImpuesto2.SelectedItem.ToString();
                }
                Asociaciones.Add(EA);

                Id += 1;
                EA = new EAsociacionImpuesto();
                if (cmblImpuesto3.Enabled)
                {
                    EA.IdAsociacionImpuesto = Id;
                    EA.NombreExterno = lblImpuesto3.Text.Trim();
                    EA.NombreInterno = (cmblImpuesto3.SelectedIndex == 0 ? "" : cmblImpuesto3.SelectedValue.ToString());
                    EA.Tipo = (cmbTipoImpuesto3.SelectedIndex == 0 ? "" : cmbTipoImpuesto3.SelectedItem.ToString());
                    EA.Identificador = "Impuesto3";
                    EA.Desglosar = cmblDesglosarImpuesto3.SelectedItem.ToString().Replace("Petición", "Peticion");
                    EA.AplicarEn = cmbAplicarEnImpuesto3.SelectedItem.ToString();
                }
                Asociaciones.Add(EA);

                Id += 1;
                EA = new EAsociacionImpuesto();
                if (cmblImpuesto4.Enabled)
                {
                    EA.IdAsociacionImpuesto = Id;
                    EA.NombreExterno = lblImpuesto4.Text.Trim();
                    EA.NombreInterno = (cmblImpuesto4.SelectedIndex == 0 ? "" : cmblImpuesto4.SelectedValue.ToString());
                    EA.Tipo = (cmbTipoImpuesto4.SelectedIndex == 0 ? "" : cmbTipoImpuesto4.SelectedItem.ToString());
                    // Rows 4 and 5 are tagged "Retencion1" and "Retencion2" instead of
                    // "ImpuestoN".
                    EA.Identificador = "Retencion1";
                    EA.Desglosar = cmblDesglosarImpuesto4.SelectedItem.ToString().Replace("Petición", "Peticion");
                    EA.AplicarEn = cmbAplicarEnImpuesto4.SelectedItem.ToString();
                }
                Asociaciones.Add(EA);

                Id += 1;
                EA = new EAsociacionImpuesto();
                if (cmblImpuesto5.Enabled)
                {
                    EA.IdAsociacionImpuesto = Id;
                    EA.NombreExterno = lblImpuesto5.Text.Trim();
                    EA.NombreInterno = (cmblImpuesto5.SelectedIndex == 0 ? "" : cmblImpuesto5.SelectedValue.ToString());
                    EA.Tipo = (cmbTipoImpuesto5.SelectedIndex == 0 ? "" : cmbTipoImpuesto5.SelectedItem.ToString());
                    EA.Identificador = "Retencion2";
                    EA.Desglosar = cmblDesglosarImpuesto5.SelectedItem.ToString().Replace("Petición", "Peticion");
                    EA.AplicarEn = cmbAplicarEnImpuesto5.SelectedItem.ToString();
                }
                Asociaciones.Add(EA);

                Id += 1;

                // Every row is passed, including the empty entries of disabled rows.
                LNAsociarImpuestos.Agregar(Asociaciones);

                // DialogResult OK tells the caller the associations were saved before the form
                // closes and is disposed.
                DialogResult = DialogResult.OK;
                this.Close();
                this.Dispose();

            }
            catch (Exception ex)
            {
                // On failure the form stays open with its selections, so the user can retry after
                // reading the error log.
                MessageBox.Show("Ocurrió un error al asociar los impuestos, para más información consultar la bitácora de errores", "Error");
                LNBitacoras.AgregarError(ex);
            }
        }

        /// <summary>
        /// Disposes the form without saving and without setting DialogResult.
        /// </summary>
        private void btnCancelarAsociar_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// Releases designer components when disposing, then lets Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: row labels go inside panels, combos straight onto the form where
        /// CargarCombos looks them up by name, and the five type combos and both buttons get their
        /// handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AsociarImpuestos));
            this.lblImpuesto1 = new Label();
            this.cmbTipoImpuesto1 = new ComboBox();
            this.cmblImpuesto1 = new ComboBox();
            this.cmblDesglosarImpuesto1 = new ComboBox();
            this.cmbAplicarEnImpuesto1 = new ComboBox();
            this.lblImpuesto2 = new Label();
            this.cmbTipoImpuesto2 = new ComboBox();
            this.cmblImpuesto2 = new ComboBox();
            this.cmblDesglosarImpuesto2 = new ComboBox();
            this.cmbAplicarEnImpuesto2 = new ComboBox();
            this.lblImpuesto3 = new Label();
            this.cmbTipoImpuesto3 = new ComboBox();
            this.cmblImpuesto3 = new ComboBox();
            this.cmblDesglosarImpuesto3 = new ComboBox();
            this.cmbAplicarEnImpuesto3 = new ComboBox();
            this.lblImpuesto4 = new Label();
            this.cmbTipoImpuesto4 = new ComboBox();
            this.cmblImpuesto4 = new ComboBox();
            this.cmblDesglosarImpuesto4 = new ComboBox();
            this.cmbAplicarEnImpuesto4 = new ComboBox();
            this.lblImpuesto5 = new Label();
            this.cmbTipoImpuesto5 = new ComboBox();
            this.cmblImpuesto5 = new ComboBox();
            this.cmblDesglosarImpuesto5 = new ComboBox();
            this.cmbAplicarEnImpuesto5 = new ComboBox();
            this.btnAceptarAsociar = new Button();
            this.btnCancelarAsociar = new Button();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.panel4 = new Panel();
            this.panel5 = new Panel();
            this.panel6 = new Panel();
            this.label1 = new Label();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblImpuesto1
            // 
            this.lblImpuesto1.AutoSize = true;
            this.lblImpuesto1.Dock = DockStyle.Fill;
            this.lblImpuesto1.Location = new Point(0, 0);
            this.lblImpuesto1.Name = "lblImpuesto1";
            this.lblImpuesto1.Size = new Size(69, 16);
            this.lblImpuesto1.TabIndex = 1;
            this.lblImpuesto1.Text = "Impuesto1";
            // 
            // cmbTipoImpuesto1
            // 
            this.cmbTipoImpuesto1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTipoImpuesto1.FormattingEnabled = true;
            this.cmbTipoImpuesto1.Location = new Point(191, 91);
            this.cmbTipoImpuesto1.Name = "cmbTipoImpuesto1";
            this.cmbTipoImpuesto1.Size = new Size(201, 24);
            this.cmbTipoImpuesto1.TabIndex = 2;
            this.cmbTipoImpuesto1.SelectedIndexChanged += new EventHandler(this.cmbTipoImpuesto1_SelectedIndexChanged);
            // 
            // cmblImpuesto1
            // 
            this.cmblImpuesto1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblImpuesto1.FormattingEnabled = true;
            this.cmblImpuesto1.Location = new Point(441, 91);
            this.cmblImpuesto1.Name = "cmblImpuesto1";
            this.cmblImpuesto1.Size = new Size(201, 24);
            this.cmblImpuesto1.TabIndex = 3;
            // 
            // cmblDesglosarImpuesto1
            // 
            this.cmblDesglosarImpuesto1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblDesglosarImpuesto1.FormattingEnabled = true;
            this.cmblDesglosarImpuesto1.Location = new Point(688, 91);
            this.cmblDesglosarImpuesto1.Name = "cmblDesglosarImpuesto1";
            this.cmblDesglosarImpuesto1.Size = new Size(201, 24);
            this.cmblDesglosarImpuesto1.TabIndex = 4;
            // 
            // cmbAplicarEnImpuesto1
            // 
            this.cmbAplicarEnImpuesto1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAplicarEnImpuesto1.FormattingEnabled = true;
            this.cmbAplicarEnImpuesto1.Location = new Point(934, 91);
            this.cmbAplicarEnImpuesto1.Name = "cmbAplicarEnImpuesto1";
            this.cmbAplicarEnImpuesto1.Size = new Size(201, 24);
            this.cmbAplicarEnImpuesto1.TabIndex = 5;
            // 
            // lblImpuesto2
            // 
            this.lblImpuesto2.AutoSize = true;
            this.lblImpuesto2.Dock = DockStyle.Fill;
            this.lblImpuesto2.Location = new Point(0, 0);
            this.lblImpuesto2.Name = "lblImpuesto2";
            this.lblImpuesto2.Size = new Size(72, 16);
            this.lblImpuesto2.TabIndex = 6;
            this.lblImpuesto2.Text = "Impuesto 2";
            // 
            // cmbTipoImpuesto2
            // 
            this.cmbTipoImpuesto2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTipoImpuesto2.FormattingEnabled = true;
            this.cmbTipoImpuesto2.Location = new Point(191, 143);
            this.cmbTipoImpuesto2.Name = "cmbTipoImpuesto2";
            this.cmbTipoImpuesto2.Size = new Size(201, 24);
            this.cmbTipoImpuesto2.TabIndex = 7;
            this.cmbTipoImpuesto2.SelectedIndexChanged += new EventHandler(this.cmbTipoImpuesto2_SelectedIndexChanged);
            // 
            // cmblImpuesto2
            // 
            this.cmblImpuesto2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblImpuesto2.FormattingEnabled = true;
            this.cmblImpuesto2.Location = new Point(439, 140);
            this.cmblImpuesto2.Name = "cmblImpuesto2";
            this.cmblImpuesto2.Size = new Size(202, 24);
            this.cmblImpuesto2.TabIndex = 8;
            // 
            // cmblDesglosarImpuesto2
            // 
            this.cmblDesglosarImpuesto2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblDesglosarImpuesto2.FormattingEnabled = true;
            this.cmblDesglosarImpuesto2.Location = new Point(688, 140);
            this.cmblDesglosarImpuesto2.Name = "cmblDesglosarImpuesto2";
            this.cmblDesglosarImpuesto2.Size = new Size(201, 24);
            this.cmblDesglosarImpuesto2.TabIndex = 9;
            // 
            // cmbAplicarEnImpuesto2
            // 
            this.cmbAplicarEnImpuesto2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAplicarEnImpuesto2.FormattingEnabled = true;
            this.cmbAplicarEnImpuesto2.Location = new Point(934, 140);
            this.cmbAplicarEnImpuesto2.Name = "cmbAplicarEnImpuesto2";
            this.cmbAplicarEnImpuesto2.Size = new Size(201, 24);
            this.cmbAplicarEnImpuesto2.TabIndex = 10;
            // 
            // lblImpuesto3
            // 
            this.lblImpuesto3.AutoSize = true;
            this.lblImpuesto3.Dock = DockStyle.Fill;
            this.lblImpuesto3.Location = new Point(0, 0);
            this.lblImpuesto3.Name = "lblImpuesto3";
            this.lblImpuesto3.Size = new Size(72, 16);
            this.lblImpuesto3.TabIndex = 11;
            this.lblImpuesto3.Text = "Impuesto 3";
            // 
            // cmbTipoImpuesto3
            // 
            this.cmbTipoImpuesto3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTipoImpuesto3.FormattingEnabled = true;
            this.cmbTipoImpuesto3.Location = new Point(191, 195);
            this.cmbTipoImpuesto3.Name = "cmbTipoImpuesto3";
            this.cmbTipoImpuesto3.Size = new Size(201, 24);
            this.cmbTipoImpuesto3.TabIndex = 12;
            this.cmbTipoImpuesto3.SelectedIndexChanged += new EventHandler(this.cmbTipoImpuesto3_SelectedIndexChanged);
            // 
            // cmblImpuesto3
            // 
            this.cmblImpuesto3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblImpuesto3.FormattingEnabled = true;
            this.cmblImpuesto3.Location = new Point(439, 195);
            this.cmblImpuesto3.Name = "cmblImpuesto3";
            this.cmblImpuesto3.Size = new Size(202, 24);
            this.cmblImpuesto3.TabIndex = 13;
            // 
            // cmblDesglosarImpuesto3
            // 
            this.cmblDesglosarImpuesto3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblDesglosarImpuesto3.FormattingEnabled = true;
            this.cmblDesglosarImpuesto3.Location = new Point(688, 195);
            this.cmblDesglosarImpuesto3.Name = "cmblDesglosarImpuesto3";
            this.cmblDesglosarImpuesto3.Size = new Size(201, 24);
            this.cmblDesglosarImpuesto3.TabIndex = 14;
            // 
            // cmbAplicarEnImpuesto3
            // 
            this.cmbAplicarEnImpuesto3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAplicarEnImpuesto3.FormattingEnabled = true;
            this.cmbAplicarEnImpuesto3.Location = new Point(934, 195);
            this.cmbAplicarEnImpuesto3.Name = "cmbAplicarEnImpuesto3";
            this.cmbAplicarEnImpuesto3.Size = new Size(201, 24);
            this.cmbAplicarEnImpuesto3.TabIndex = 15;
            // 
            // lblImpuesto4
            // 
            this.lblImpuesto4.AutoSize = true;
            this.lblImpuesto4.Dock = DockStyle.Fill;
            this.lblImpuesto4.Location = new Point(0, 0);
            this.lblImpuesto4.Name = "lblImpuesto4";
            this.lblImpuesto4.Size = new Size(72, 16);
            this.lblImpuesto4.TabIndex = 16;
            this.lblImpuesto4.Text = "Impuesto 4";
            // 
            // cmbTipoImpuesto4
            // 
            this.cmbTipoImpuesto4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTipoImpuesto4.FormattingEnabled = true;
            this.cmbTipoImpuesto4.Location = new Point(191, 247);
            this.cmbTipoImpuesto4.Name = "cmbTipoImpuesto4";
            this.cmbTipoImpuesto4.Size = new Size(201, 24);
            this.cmbTipoImpuesto4.TabIndex = 17;
            this.cmbTipoImpuesto4.SelectedIndexChanged += new EventHandler(this.cmbTipoImpuesto4_SelectedIndexChanged);
            // 
            // cmblImpuesto4
            // 
            this.cmblImpuesto4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblImpuesto4.FormattingEnabled = true;
            this.cmblImpuesto4.Location = new Point(439, 247);
            this.cmblImpuesto4.Name = "cmblImpuesto4";
            this.cmblImpuesto4.Size = new Size(202, 24);
            this.cmblImpuesto4.TabIndex = 18;
            // 
            // cmblDesglosarImpuesto4
            // 
            this.cmblDesglosarImpuesto4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblDesglosarImpuesto4.FormattingEnabled = true;
            this.cmblDesglosarImpuesto4.Location = new Point(688, 247);
            this.cmblDesglosarImpuesto4.Name = "cmblDesglosarImpuesto4";
            this.cmblDesglosarImpuesto4.Size = new Size(201, 24);
            this.cmblDesglosarImpuesto4.TabIndex = 19;
            // 
            // cmbAplicarEnImpuesto4
            // 
            this.cmbAplicarEnImpuesto4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAplicarEnImpuesto4.FormattingEnabled = true;
            this.cmbAplicarEnImpuesto4.Location = new Point(934, 247);
            this.cmbAplicarEnImpuesto4.Name = "cmbAplicarEnImpuesto4";
            this.cmbAplicarEnImpuesto4.Size = new Size(201, 24);
            this.cmbAplicarEnImpuesto4.TabIndex = 20;
            // 
            // lblImpuesto5
            // 
            this.lblImpuesto5.AutoSize = true;
            this.lblImpuesto5.Dock = DockStyle.Fill;
            this.lblImpuesto5.Location = new Point(0, 0);
            this.lblImpuesto5.Name = "lblImpuesto5";
            this.lblImpuesto5.Size = new Size(72, 16);
            this.lblImpuesto5.TabIndex = 21;
            this.lblImpuesto5.Text = "Impuesto 5";
            // 
            // cmbTipoImpuesto5
            // 
            this.cmbTipoImpuesto5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTipoImpuesto5.FormattingEnabled = true;
            this.cmbTipoImpuesto5.Location = new Point(191, 299);
            this.cmbTipoImpuesto5.Name = "cmbTipoImpuesto5";
            this.cmbTipoImpuesto5.Size = new Size(201, 24);
            this.cmbTipoImpuesto5.TabIndex = 22;
            this.cmbTipoImpuesto5.SelectedIndexChanged += new EventHandler(this.cmbTipoImpuesto5_SelectedIndexChanged);
            // 
            // cmblImpuesto5
            // 
            this.cmblImpuesto5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblImpuesto5.FormattingEnabled = true;
            this.cmblImpuesto5.Location = new Point(439, 299);
            this.cmblImpuesto5.Name = "cmblImpuesto5";
            this.cmblImpuesto5.Size = new Size(202, 24);
            this.cmblImpuesto5.TabIndex = 23;
            // 
            // cmblDesglosarImpuesto5
            // 
            this.cmblDesglosarImpuesto5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmblDesglosarImpuesto5.FormattingEnabled = true;
            this.cmblDesglosarImpuesto5.Location = new Point(688, 299);
            this.cmblDesglosarImpuesto5.Name = "cmblDesglosarImpuesto5";
            this.cmblDesglosarImpuesto5.Size = new Size(201, 24);
            this.cmblDesglosarImpuesto5.TabIndex = 24;
            // 
            // cmbAplicarEnImpuesto5
            // 
            this.cmbAplicarEnImpuesto5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbAplicarEnImpuesto5.FormattingEnabled = true;
            this.cmbAplicarEnImpuesto5.Location = new Point(934, 299);
            this.cmbAplicarEnImpuesto5.Name = "cmbAplicarEnImpuesto5";
            this.cmbAplicarEnImpuesto5.Size = new Size(201, 24);
            this.cmbAplicarEnImpuesto5.TabIndex = 25;
            // 
            // btnAceptarAsociar
            // 
            this.btnAceptarAsociar.BackColor = Color.FromArgb(44, 154, 217);
            this.btnAceptarAsociar.FlatAppearance.BorderColor = Color.FromArgb(44, 154, 217);
            this.btnAceptarAsociar.FlatAppearance.MouseOverBackColor = Color.FromArgb(18, 111, 164);
            this.btnAceptarAsociar.FlatStyle = FlatStyle.Flat;
            this.btnAceptarAsociar.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnAceptarAsociar.ForeColor = Color.White;
            this.btnAceptarAsociar.Location = new Point(890, 362);
            this.btnAceptarAsociar.Name = "btnAceptarAsociar";
            this.btnAceptarAsociar.Size = new Size(101, 34);
            this.btnAceptarAsociar.TabIndex = 26;
            this.btnAceptarAsociar.Text = "Aceptar";
            this.btnAceptarAsociar.UseVisualStyleBackColor = false;
            this.btnAceptarAsociar.Click += new EventHandler(this.btnAceptarAsociar_Click);
            // 
            // btnCancelarAsociar
            // 
            this.btnCancelarAsociar.BackColor = Color.FromArgb(73, 84, 94);
            this.btnCancelarAsociar.FlatAppearance.BorderColor = Color.FromArgb(73, 84, 94);
            this.btnCancelarAsociar.FlatAppearance.MouseOverBackColor = Color.FromArgb(20, 32, 42);
            this.btnCancelarAsociar.FlatStyle = FlatStyle.Flat;
            this.btnCancelarAsociar.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancelarAsociar.ForeColor = Color.White;
            this.btnCancelarAsociar.Location = new Point(1033, 362);
            this.btnCancelarAsociar.Name = "btnCancelarAsociar";
            this.btnCancelarAsociar.Size = new Size(101, 34);
            this.btnCancelarAsociar.TabIndex = 27;
            this.btnCancelarAsociar.Text = "Cancelar";
            this.btnCancelarAsociar.UseVisualStyleBackColor = false;
            this.btnCancelarAsociar.Click += new EventHandler(this.btnCancelarAsociar_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblImpuesto1);
            this.panel2.Location = new Point(15, 91);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(130, 24);
            this.panel2.TabIndex = 28;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblImpuesto2);
            this.panel3.Location = new Point(15, 143);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(130, 24);
            this.panel3.TabIndex = 29;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lblImpuesto3);
            this.panel4.Location = new Point(15, 195);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(130, 24);
            this.panel4.TabIndex = 30;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.lblImpuesto4);
            this.panel5.Location = new Point(15, 247);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(130, 24);
            this.panel5.TabIndex = 31;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.lblImpuesto5);
            this.panel6.Location = new Point(15, 299);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(130, 24);
            this.panel6.TabIndex = 32;
            // 
            // label1
            // 
            this.label1.AllowDrop = true;
            this.label1.AutoEllipsis = true;
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.AntiqueWhite;
            this.label1.FlatStyle = FlatStyle.Flat;
            this.label1.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.SaddleBrown;
            this.label1.Location = new Point(12, 12);
            this.label1.Margin = new Padding(3, 15, 3, 0);
            this.label1.Name = "label1";
            this.label1.Padding = new Padding(15, 18, 15, 15);
            this.label1.Size = new Size(953, 48);
            this.label1.TabIndex = 0;
            this.label1.Text = "Favor de verificar la asociación de las siguientes definiciones de impuestos. Los impuestos que no estén asociados, no se tomarán en cuenta al generar el layout.\r\n";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // AsociarImpuestos
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(217, 224, 231);
            this.ClientSize = new Size(1153, 414);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.btnCancelarAsociar);
            this.Controls.Add(this.btnAceptarAsociar);
            this.Controls.Add(this.cmbAplicarEnImpuesto5);
            this.Controls.Add(this.cmblDesglosarImpuesto5);
            this.Controls.Add(this.cmblImpuesto5);
            this.Controls.Add(this.cmbTipoImpuesto5);
            this.Controls.Add(this.cmbAplicarEnImpuesto4);
            this.Controls.Add(this.cmblDesglosarImpuesto4);
            this.Controls.Add(this.cmblImpuesto4);
            this.Controls.Add(this.cmbTipoImpuesto4);
            this.Controls.Add(this.cmbAplicarEnImpuesto3);
            this.Controls.Add(this.cmblDesglosarImpuesto3);
            this.Controls.Add(this.cmblImpuesto3);
            this.Controls.Add(this.cmbTipoImpuesto3);
            this.Controls.Add(this.cmbAplicarEnImpuesto2);
            this.Controls.Add(this.cmblDesglosarImpuesto2);
            this.Controls.Add(this.cmblImpuesto2);
            this.Controls.Add(this.cmbTipoImpuesto2);
            this.Controls.Add(this.cmbAplicarEnImpuesto1);
            this.Controls.Add(this.cmblDesglosarImpuesto1);
            this.Controls.Add(this.cmblImpuesto1);
            this.Controls.Add(this.cmbTipoImpuesto1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "AsociarImpuestos";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Asociar Impuestos";
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
