/*
 * Configures a DevExpress ObjectDataSource for a report: the derived class supplies the parameter
 * list and its own type, the report's data source is set to call that type's ObtenerDataSource,
 * and a reprint watermark is applied.
 */
using DevExpress.DataAccess.ObjectBinding;
using MelriVik.UtileriasDevExpress.Interfaces;
using System;
using System.Collections.Generic;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    public abstract class DramelinReportDataSourceBase
    {
        public DramelinReportDataSourceBase()
        {

        }

        protected void AsignarDataSource<T>(List<Parameter> Parametros, DramelinXtraReport Reporte) where T : IDramelinReportDataSource<T>, new()
        {
            try
            {
                ObjectDataSource DataSource = new ObjectDataSource();
                DataSource.Name = "MelriVik DataSource " + Reporte.ReporteSolicitado.TipoDocumento.ToString();
                DataSource.DataSource = typeof(T);
                DataSource.BeginUpdate();
                // The report resolves the overload of ObtenerDataSource whose parameter names
                // match those in Parametros, so the names passed in must equal that method's
                // parameter names.
                DataSource.DataMember = nameof(IDramelinReportDataSource<T>.ObtenerDataSource);
                //Parámetros                
                DataSource.Parameters.AddRange(Parametros);
                DataSource.Constructor = DevExpress.DataAccess.ObjectBinding.ObjectConstructorInfo.Default;
                DataSource.EndUpdate();
                DataSource.RebuildResultSchema();
                Reporte.DataSource = DataSource;
                // The watermark is shown when a reprint is requested or this is a later print:
                // NumeroImpresion 2 prints REIMPRESIÓN, while NumeroImpresion 1 without
                // Reimpresion prints none.
                Reporte.DrawWatermark = Reporte.ReporteSolicitado.Reimpresion || Reporte.NumeroImpresion > 1;
                Reporte.Watermark.ForeColor = System.Drawing.Color.FromArgb(74, 74, 74);
                Reporte.Watermark.TextTransparency = 160;
                Reporte.Watermark.Text = Reporte.DrawWatermark ? "REIMPRESIÓN" : "";
                Reporte.Watermark.TextDirection = DevExpress.XtraPrinting.Drawing.DirectionMode.ForwardDiagonal;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
