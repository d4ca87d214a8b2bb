/*
 * Tests the AsignarSettings extension on DevExpress grids by feeding it a saved configuration
 * built from a one-row DataTable whose settings groups are JSON strings. Configuracion builds
 * either a full row or a partial one. GridConTotalAnterior gives a grid that already holds a
 * total, so the tests can tell replacement from appending. The tests check four things: saved
 * values reach the grid, a second partial assignment keeps earlier values without repeating the
 * marker class, Bootstrap grids swap in the configured group summaries, and plain ASPxGridView
 * gets settings but no marker attribute.
 */
using System.Data;
using System.Linq;
using DevExpress.Web;
using DevExpress.Web.Bootstrap;
using MelriVik.UtileriasDevExpress.Entidades;
using Xunit;

namespace MelriVik.UtileriasDevExpress.Tests
{
    public class GridsTests
    {
        /// <summary>A saved grid configuration as its row comes from the database (the settings groups are JSON).</summary>
        static EConfiguracionGridDevExpress Configuracion(string SettingsBootStrap, string TotalSummary, bool Completa = true)
        {
            var tabla = new DataTable();
            foreach (string columna in new[] { "IdGrid", "LayOut", "SettingsBootStrap", "TotalSummary" })
                tabla.Columns.Add(columna);
            // With Completa false the row has only IdGrid, LayOut, SettingsBootStrap and
            // TotalSummary, so those five groups are absent rather than empty.
            if (Completa)
                foreach (string columna in new[] { "SettingsSearchPanel", "SettingsBehavior", "Settings", "SettingsPager", "GroupSummary" })
                    tabla.Columns.Add(columna);
            DataRow fila = tabla.NewRow();
            fila["IdGrid"] = "gvClientes";
            fila["LayOut"] = "page1|size20";
            fila["SettingsBootStrap"] = SettingsBootStrap;
            fila["TotalSummary"] = TotalSummary;
            if (Completa)
            {
                fila["SettingsSearchPanel"] = @"{""Visible"":true,""ColumnNames"":""Nombre;Rfc"",""Delay"":800}";
                fila["SettingsBehavior"] = @"{""AllowSort"":true,""AutoFilterRowInputDelay"":1200}";
                fila["Settings"] = @"{""ShowFilterRow"":true,""VerticalScrollableHeight"":400,""GroupFormat"":""{1} {2}""}";
                fila["SettingsPager"] = @"{""NumericButtonCount"":7,""Visible"":true,""Summary"":{""Text"":""Página {0} de {1}"",""Visible"":true},""PageSizeItemSettings"":{""Items"":[""10"",""50""],""Caption"":""Filas""}}";
                fila["GroupSummary"] = @"[{""FieldName"":""Cantidad"",""Index"":1}]";
            }
            tabla.Rows.Add(fila);
            return new EConfiguracionGridDevExpress(fila);
        }

        static BootstrapGridView GridConTotalAnterior()
        {
            var grid = new BootstrapGridView();
            // The pre-existing "Anterior" total makes the Single checks below fail if configured
            // totals were appended instead of replacing it.
            grid.TotalSummary.AddRange(new[] { new ASPxSummaryItem { FieldName = "Anterior" } });
            return grid;
        }

        [Fact]
        public void ConfiguracionGuardada_SeAsignaAlGrid()
        {
            var grid = GridConTotalAnterior();

            grid.AsignarSettings(Configuracion(@"{""Striped"":true}", @"[{""FieldName"":""ImporteTotal"",""DisplayFormat"":""{0:C2}"",""Visible"":true}]"));

            Assert.Equal("Nombre;Rfc", grid.SettingsSearchPanel.ColumnNames);
            Assert.Equal(800, grid.SettingsSearchPanel.Delay);
            Assert.Equal(1200, grid.SettingsBehavior.AutoFilterRowInputDelay);
            Assert.True(grid.Settings.ShowFilterRow);
            Assert.Equal(400, grid.Settings.VerticalScrollableHeight);
            Assert.True(grid.SettingsBootstrap.Striped);
            Assert.Equal(7, grid.SettingsPager.NumericButtonCount);
            Assert.Equal("Página {0} de {1}", grid.SettingsPager.Summary.Text);
            Assert.Equal(new[] { "10", "50" }, grid.SettingsPager.PageSizeItemSettings.Items);
            // Single proves "Anterior" is gone and only the configured ImporteTotal remains.
            Assert.Equal("{0:C2}", grid.TotalSummary.Cast<ASPxSummaryItem>().Single().DisplayFormat);
            Assert.Equal("Cantidad", grid.GroupSummary.Cast<ASPxSummaryItem>().Single().FieldName);
            // A Bootstrap grid is marked both by an attribute and by a CSS class once settings are
            // applied.
            Assert.Equal("SI", grid.Attributes["SettingsAsignados"]);
            Assert.Contains("SettingsAsignados", grid.CssClasses.Control);
        }

        [Fact]
        public void ConfiguracionParcial_ConservaLoQueElGridYaTenia()
        {
            var grid = GridConTotalAnterior();
            grid.AsignarSettings(Configuracion(@"{""Striped"":true}", @"[{""FieldName"":""ImporteTotal""}]"));

            // The second pass sends an empty total array and no search, pager or behavior columns.
            // The asserts show that Striped changes while the earlier values, including the
            // ImporteTotal total, survive.
            grid.AsignarSettings(Configuracion(@"{""Striped"":false}", "[]", Completa: false));

            Assert.False(grid.SettingsBootstrap.Striped);
            Assert.Equal("Nombre;Rfc", grid.SettingsSearchPanel.ColumnNames);
            Assert.Equal(7, grid.SettingsPager.NumericButtonCount);
            Assert.Equal("ImporteTotal", grid.TotalSummary.Cast<ASPxSummaryItem>().Single().FieldName);
            // Two assignments still leave the marker class in the class list exactly once.
            Assert.Single(grid.CssClasses.Control.Split(' '), C => C == "SettingsAsignados");
        }

        [Fact]
        public void GridBootstrap_SustituyeSusResumenesDeGrupoPorLosConfigurados()
        {
            var grid = new BootstrapGridView();
            grid.GroupSummary.AddRange(new[] { new ASPxSummaryItem { FieldName = "Cantidad" } });

            grid.AsignarSettings(Configuracion(@"{""Striped"":true}", "[]"));

            // Single with a predicate throws if two "Cantidad" items exist. Index 1 shows the
            // configured item replaced the pre-existing one instead of sitting beside it.
            Assert.Equal(1, grid.GroupSummary.Cast<ASPxSummaryItem>().Single(S => S.FieldName == "Cantidad").Index);
        }

        [Fact]
        public void GridAspx_SustituyeSusTotalesPorLosConfigurados()
        {
            var grid = new ASPxGridView();
            grid.TotalSummary.AddRange(new[] { new ASPxSummaryItem { FieldName = "Anterior" } });
            grid.GroupSummary.AddRange(new[] { new ASPxSummaryItem { FieldName = "Anterior" } });

            grid.AsignarSettings(Configuracion(@"{""Striped"":true}", @"[{""FieldName"":""ImporteTotal""}]"));

            Assert.Equal("ImporteTotal", grid.TotalSummary.Cast<ASPxSummaryItem>().Single().FieldName);
            Assert.Equal("Cantidad", grid.GroupSummary.Cast<ASPxSummaryItem>().Single().FieldName);
            Assert.Equal("Página {0} de {1}", grid.SettingsPager.Summary.Text);
            Assert.Null(grid.Attributes["SettingsAsignados"]);
        }
    }
}
