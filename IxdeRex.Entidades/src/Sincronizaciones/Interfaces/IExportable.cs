namespace IxdeRex.Entidades.Sincronizaciones.Interfaces
{
    /// <summary>
    /// Row of an export layout: every public property becomes a column of the sheet.
    /// </summary>
    public interface IExportable
    {
    }
}
