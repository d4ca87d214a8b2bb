/*
 * Records the outcome of one migrated record in a shared Progreso object: each helper raises its
 * own error or success counter and the processed counter, then adds an "Avance" step built from
 * the new processed count and TotalRegistros.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using IdeaTransferContPAQi;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
	public static partial class Documentos
	{
		public static partial class Migrador
		{
			private static void MarcarRegistroComoError(Progreso ReportarProgreso, string NombreEntidad, string MensajeError)
			{
				ReportarProgreso.RegistrosError++;

				// Each message is appended as "Error| message ||", so the log stays one growing
				// string whose entries are split by the double bar.
				ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + MensajeError + " ||";

				ReportarProgreso.RegistrosProcesados++;

				// RegistrosProcesados was raised just above, so the step shows the updated count:
				// for the 3rd of 10 records with NombreEntidad "clientes" it reads "Avance: 3/10
				// clientes.".
				ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " " + NombreEntidad + ".", EEstatusProgreso.Progreso, ""));
			}

			private static void MarcarRegistroComoExito(Progreso ReportarProgreso, string NombreEntidad)
			{
				ReportarProgreso.RegistrosExito++;

				ReportarProgreso.RegistrosProcesados++;

				ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " " + NombreEntidad + ".", EEstatusProgreso.Progreso, ""));
			}
		}
	}
}
