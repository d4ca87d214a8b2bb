/*
 * Adds a custom function, ImporteALetra, to XtraReports expressions. The function turns an amount
 * into text by passing it to Conv.enletras. The nested class supplies the name, category,
 * description, operand rules and result type that DevExpress reads to offer and evaluate it.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.UI;
using IxdeRex;
using System;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios
{
    public class LNFuncionesXtraReports
    {
        public LNFuncionesXtraReports()
        {
        }

        public class ImporteALetra : ReportCustomFunctionOperatorBase
        {
            public override string FunctionCategory
            {
                get
                {
                    return "MelriVik";
                }
            }
            public override string Description
            {
                get
                {
                    return "ImporteALetra(string Importe)\r\nConvierte un importe numérico a importe con letra. ";
                }
            }

            /// <summary>
            /// Exactly one operand of any type is accepted, because the value is turned into text
            /// before use.
            /// </summary>
            public override bool IsValidOperandCount(int count) { return count == 1; }
            public override bool IsValidOperandType(int operandIndex, int operandCount, Type type) { return true; }
            public override int MaxOperandCount { get { return 1; } }
            public override int MinOperandCount { get { return 1; } }
            public override object Evaluate(params object[] operands)
            {
                string importeLetra = "";
                // Interpolating the operand turns null into an empty string. Null, empty or
                // whitespace input therefore returns "" without calling the converter.
                if (!string.IsNullOrWhiteSpace($"{operands[0]}"))
                {
                    Conv con = new Conv();
                    importeLetra = con.enletras($"{operands[0]}");
                }
                return importeLetra;
            }
            public override string Name { get { return "ImporteALetra"; } }
            public override Type ResultType(params Type[] operands)
            {
                return typeof(string);
            }
        }
    }
}
