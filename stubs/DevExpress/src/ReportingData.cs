// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// Only the types and members that MelriVik.UtileriasDevExpress calls: report parameters, the
// object data source, report functions and the report storage base of the web designer, and the
// filter criteria of the grids.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public string Name { get; set; }
        public Type Type { get; set; }
        public bool Visible { get; set; }
        public object Value { get; set; }
        public string Description { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
        /// <summary>The parameter of that name, or null.</summary>
        public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
    }
}

namespace DevExpress.DataAccess.ObjectBinding
{
    /// <summary>
    /// Binds a report to a method of a type: DataSource is the type, DataMember the method, and the
    /// Parameters give that method's arguments by name.
    /// </summary>
    public class ObjectDataSource
    {
        public string Name { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public ParameterList Parameters { get; } = new ParameterList();
        public ObjectConstructorInfo Constructor { get; set; }

        public void BeginUpdate() { }
        public void EndUpdate() { }

        /// <summary>Finds the method that the data member and the parameter names select; throws when none does.</summary>
        public void RebuildResultSchema()
        {
            Type type = DataSource as Type ?? DataSource?.GetType();
            IEnumerable<string> names = Parameters.Select(p => p.Name).OrderBy(n => n);
            if (type == null || !type.GetMethods().Any(m => m.Name == DataMember && m.GetParameters().Select(p => p.Name).OrderBy(n => n).SequenceEqual(names)))
                throw new InvalidOperationException($"{type}.{DataMember} takes no parameters named ({string.Join(", ", names)}).");
        }
    }

    public class ObjectConstructorInfo
    {
        public static ObjectConstructorInfo Default { get; } = new ObjectConstructorInfo();
    }

    public class Parameter
    {
        public Parameter(string name, Type type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public class ParameterList : Collection<Parameter>
    {
        public void AddRange(IEnumerable<Parameter> parameters) { foreach (Parameter parameter in parameters) Add(parameter); }
    }
}

namespace DevExpress.XtraReports.Expressions
{
    /// <summary>A function that report expressions can call once the host registers it.</summary>
    public abstract class ReportCustomFunctionOperatorBase
    {
        public abstract string Name { get; }
        public abstract string FunctionCategory { get; }
        public abstract string Description { get; }
        public abstract int MinOperandCount { get; }
        public abstract int MaxOperandCount { get; }
        public abstract bool IsValidOperandCount(int count);
        public abstract bool IsValidOperandType(int operandIndex, int operandCount, Type type);
        public abstract Type ResultType(params Type[] operands);
        public abstract object Evaluate(params object[] operands);
    }
}

namespace DevExpress.XtraReports.Web.Extensions
{
    /// <summary>Where the web report designer reads and stores report layouts; the host supplies it.</summary>
    public abstract class ReportStorageWebExtension
    {
        public abstract bool IsValidUrl(string url);
        public abstract bool CanSetData(string url);
        public abstract byte[] GetData(string url);
        public abstract Dictionary<string, string> GetUrls();
        public abstract void SetData(XtraReport report, string url);
        public abstract string SetNewData(XtraReport report, string defaultUrl);
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>A grid filter in the criteria language, kept as its text.</summary>
    public class CriteriaOperator
    {
        private readonly string text;

        private CriteriaOperator(string text)
        {
            this.text = text;
        }

        /// <summary>Null for an empty filter.</summary>
        public static CriteriaOperator Parse(string criteria) => string.IsNullOrWhiteSpace(criteria) ? null : new CriteriaOperator(criteria);

        public override string ToString() => text;
    }

    public static class CriteriaToWhereClauseHelper
    {
        /// <summary>
        /// The criteria's text as a WHERE clause, or "" for no criteria. Comparisons of [Column]
        /// with literals joined by And/Or/Not read the same in both languages and pass unchanged;
        /// the criteria functions (Contains, StartsWith, ...) are not translated.
        /// </summary>
        public static string GetDataSetWhere(CriteriaOperator criteria) => criteria?.ToString() ?? "";
    }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { }
}
