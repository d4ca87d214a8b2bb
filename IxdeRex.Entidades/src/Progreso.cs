/*
 * Tracks a running job on an entity for one company as a list of timed steps plus record counters,
 * and renders it as text or HTML. The overall status and message are not stored; they are
 * recomputed from Pasos on every read, so a step added through Add changes them at once. ToHtml
 * reads Estatus several times and uses the counters to size a progress bar. CopyFrom copies the
 * stored values and shares the step list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class Progreso
    {
        public string Estatus
        {
            get
            {
                // The first status found in the order Error, Cancelado, Terminado, Progreso,
                // Inicio wins. Steps Inicio, Progreso and Terminado give "Terminado", one Error
                // anywhere gives "Error", and no steps give "Desconocido".
                IEnumerable<EEstatusProgreso> Estatus = Pasos.Select(P => P.Estatus).Distinct();
                EEstatusProgreso EstatusRelevante;

                // find most relavent Estatus according to Pasos.Estatus
                if (Estatus.Contains(EEstatusProgreso.Error))
                    EstatusRelevante = EEstatusProgreso.Error;
                else if (Estatus.Contains(EEstatusProgreso.Cancelado))
                    EstatusRelevante = EEstatusProgreso.Cancelado;
                else if (Estatus.Contains(EEstatusProgreso.Terminado))
                    EstatusRelevante = EEstatusProgreso.Terminado;
                else if (Estatus.Contains(EEstatusProgreso.Progreso))
                    EstatusRelevante = EEstatusProgreso.Progreso;
                else if (Estatus.Contains(EEstatusProgreso.Inicio))
                    EstatusRelevante = EEstatusProgreso.Inicio;
                else
                    EstatusRelevante = EEstatusProgreso.Desconocido;

                // Returns the enum name, which ToHtml compares against literals such as
                // "Terminado".
                return EstatusRelevante.ToString();
            }
        }
        public string Entidad { get; set; }
        public int IdEmpresa { get; set; }
        public string Empresa { get; set; }
        public string Mensaje
        {
            get
            {
                StringBuilder Mensajes = new StringBuilder();
                // Entries are appended with no separator between them, so all steps run together
                // on one line.
                foreach (PasoProgreso PasoProgreso in Pasos)
                    Mensajes.Append(
                        PasoProgreso.Estatus.ToString() + " - " +
                        PasoProgreso.FechaHora.ToString("HH:mm:ss") + " - " +
                        PasoProgreso.Mensaje
                        );

                return Mensajes.ToString();
            }
        }
        /// <summary>
        /// Rebuilds the full HTML on every read.
        /// </summary>
        public string MensajeHTML { get => ToHtml(); }
        public int RegistrosProcesados { get; set; }
        public int TotalRegistros { get; set; }
        public int RegistrosExito { get; set; }
        public int RegistrosError { get; set; }
        public string BitacoraError { get; set; }
        public string BitacoraExito { get; set; }
        public string ExtensionArchivo { get; set; }
        public int IdBinarioArchivo { get; set; }
        public int IdUsuarioInicio { get; set; }

        private List<PasoProgreso> _Pasos;

        public List<PasoProgreso> Pasos
        {
            get
            {
                // Created lazily, so Pasos is never null, even after Pasos = null.
                if (_Pasos == null)
                    _Pasos = new List<PasoProgreso>();
                return _Pasos;
            }
            set => _Pasos = value;
        }

        public Progreso() { }

        public Progreso(string Entidad) => this.Entidad = Entidad;

        public void Add(PasoProgreso Paso)
        {
            // The condition also tests the incoming step. An incoming Progreso step overwrites the
            // message of the first existing Progreso step and keeps that step's time, so repeated
            // progress updates share one entry. A step of any other status is appended.
            PasoProgreso PasoProgresoExistente = Pasos.FirstOrDefault(P => P.Estatus == EEstatusProgreso.Progreso && Paso.Estatus == EEstatusProgreso.Progreso);
            if (PasoProgresoExistente != null)
                PasoProgresoExistente.Mensaje = Paso.Mensaje;
            else
                Pasos.Add(Paso);
        }

        public override string ToString() => Entidad + " - " + Empresa + " - " + Estatus;

        public string ToHtml()
        {
            StringBuilder strbld = new StringBuilder();
            // With no steps the result is an empty string.
            if (Pasos.Count > 0)
            {
                #region Pasos

                strbld.Append("<div class='row cuerpoGlitter'>");
                foreach (PasoProgreso PasoProgreso in Pasos)
                {
                    strbld.Append(@"<div class='col-3'>
                                " + PasoProgreso.Estatus.ToString() + @"
                            </div>
                            <div class='col-9'>
                                " + PasoProgreso.FechaHora.ToString("HH:mm:ss") + " - " + PasoProgreso.Mensaje + @"
                            </div>");
                }

                // The counts and the log link appear only for a finished job with no file
                // extension; the link passes Entidad to MostrarBitacora.
                if (Estatus == "Terminado" && string.IsNullOrEmpty(ExtensionArchivo))
                {
                    strbld.Append(" </br></br>");
                    strbld.Append(@"<div class='col-12 text-center'>
                                    Éxito = " + RegistrosExito + " Error = " + RegistrosError + @"
                                </div>");
                    strbld.Append("<div class='col-12 text-center'>");
                    strbld.Append(String.Format("<a href = \"javascript:MostrarBitacora('{0}')\"> Ver Bitácora </a>", Entidad));
                    strbld.Append("</div>");
                }
                else if (Estatus == "Cancelado")
                {
                    strbld.Append(" </br></br>");
                    // An Entidad containing "Exportar" selects the export wording; any other value
                    // is labelled as a synchronisation.
                    strbld.Append("<div class='col-12 text-center'>" + (Entidad.Contains("Exportar") ? "Exportación" : "Sincronización") + " Cancelada " +
                    "\r\n                                </div>");
                }

                strbld.Append(" </br></br>");
                // Inicio shows 0 and a zero total shows 100. Otherwise the value is processed over
                // total as a percentage rounded to two places, so 37 of 120 gives 30.83.
                string Porcentaje = Estatus == "Inicio" ? "0" : (TotalRegistros == 0 ? "100" : Math.Round((RegistrosProcesados * 1.0) / (TotalRegistros * 1.0) * 1.0 * 100.0, 2).ToString());
                // The bar is striped and animated while the job is neither Terminado nor
                // Cancelado.
                strbld.Append(@"<div class='progress w-100'>
                            <div class='progress-bar " + (Estatus != "Terminado" && Estatus != "Cancelado" ? "progress-bar-striped progress-bar-animated" : "") +
                            "' role='progressbar' style='width: " + Porcentaje + "%;' aria-valuenow='" + Porcentaje + "' aria-valuemin='0' aria-valuemax='100'>\r\n                                " + Porcentaje + @"% 
                            </div>
                        </div>");
                strbld.Append(" </br></br>");
                strbld.Append("</div>");

                strbld.Append("<div class='row'>");

                #endregion
            }

            return strbld.ToString();
        }

        public void CopyFrom(Progreso ProgresoOrigen)
        {
            // Estatus, Mensaje and MensajeHTML derive from Pasos, so they follow the copy without
            // being assigned.
            Entidad = ProgresoOrigen.Entidad;
            IdEmpresa = ProgresoOrigen.IdEmpresa;
            Empresa = ProgresoOrigen.Empresa;
            RegistrosProcesados = ProgresoOrigen.RegistrosProcesados;
            TotalRegistros = ProgresoOrigen.TotalRegistros;
            RegistrosExito = ProgresoOrigen.RegistrosExito;
            RegistrosError = ProgresoOrigen.RegistrosError;
            BitacoraError = ProgresoOrigen.BitacoraError;
            BitacoraExito = ProgresoOrigen.BitacoraExito;
            ExtensionArchivo = ProgresoOrigen.ExtensionArchivo;
            IdBinarioArchivo = ProgresoOrigen.IdBinarioArchivo;
            IdUsuarioInicio = ProgresoOrigen.IdUsuarioInicio;
            // Assigns the same list reference, so a step later added to either object appears in
            // both.
            Pasos = ProgresoOrigen.Pasos;
        }
    }
}
