// Plain stand-in for the DevExpress reporting and web-control framework (not served by NuGet).
// The report layout format of this stand-in: a plain XML of the control tree, written by
// reflection over the stand-in's own properties. Simple values (text, numbers, enums, colours,
// fonts, sizes, types) are attributes; collections hold their items; an object met twice (a data
// source shared by several bands) is written once and referred to by its _Id. The layout's own
// marks (_Type, _Id, _Ref, _Value) start with an underscore, which no property name does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace DevExpress.XtraReports.UI
{
    internal static class LayoutXml
    {
        private static readonly Assembly Own = typeof(LayoutXml).Assembly;

        /// <summary>The stand-in's own properties: public ones, and internal ones that keep a value.</summary>
        private static IEnumerable<PropertyInfo> Properties(Type type) =>
            type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.DeclaringType.Assembly == Own && p.GetIndexParameters().Length == 0
                    && (p.GetGetMethod() != null || (p.GetGetMethod(true) != null && p.GetSetMethod(true) != null)));

        public static XElement Write(object value, string name, List<object> written)
        {
            var element = new XElement(name, new XAttribute("_Type", value.GetType().FullName));
            if (!value.GetType().IsValueType)
            {
                int id = written.IndexOf(value);
                if (id >= 0)
                    return new XElement(name, new XAttribute("_Ref", id));
                element.Add(new XAttribute("_Id", written.Count));
                written.Add(value);
            }
            WriteMembers(value, element, written);
            return element;
        }

        private static void WriteMembers(object target, XElement element, List<object> written)
        {
            foreach (PropertyInfo property in Properties(target.GetType()))
            {
                object value = property.GetValue(target);
                bool settable = property.GetSetMethod(true) != null;
                if (value == null)
                    continue;
                if (property.PropertyType == typeof(object) && IsSimple(value.GetType()))
                    element.Add(new XElement(property.Name, new XAttribute("_Type", value is Type ? "System.Type" : value.GetType().FullName), new XAttribute("_Value", Format(value))));
                else if (IsSimple(property.PropertyType))
                    element.Add(new XAttribute(property.Name, Format(value)));
                else if (value is IList list && !settable)
                {
                    if (list.Count > 0)
                        element.Add(new XElement(property.Name, list.Cast<object>().Where(i => i != null).Select(i => Write(i, "Item", written))));
                }
                else if (value.GetType().Assembly == Own && settable)
                    element.Add(Write(value, property.Name, written));
                else if (value.GetType().Assembly == Own)
                {
                    var nested = new XElement(property.Name);
                    WriteMembers(value, nested, written);
                    element.Add(nested);
                }
            }
        }

        public static void Read(XElement element, object target, Dictionary<string, object> read)
        {
            foreach (PropertyInfo property in Properties(target.GetType()))
            {
                XAttribute attribute = element.Attribute(property.Name);
                XElement child = element.Element(property.Name);
                bool settable = property.GetSetMethod(true) != null;
                if (attribute != null && settable)
                    property.SetValue(target, Parse(attribute.Value, property.PropertyType));
                else if (!settable && property.GetValue(target) is IList list)
                {
                    list.Clear();
                    foreach (XElement item in child?.Elements() ?? Enumerable.Empty<XElement>())
                        list.Add(Create(item, read));
                }
                else if (child == null)
                    continue;
                else if (!settable && property.GetValue(target) is object nested)
                    Read(child, nested, read);
                else if (settable)
                    property.SetValue(target, Create(child, read));
            }
        }

        private static object Create(XElement element, Dictionary<string, object> read)
        {
            string reference = (string)element.Attribute("_Ref");
            if (reference != null)
                return read[reference];
            string typeName = (string)element.Attribute("_Type");
            Type type = Own.GetType(typeName);
            if (type == null)
                return Parse((string)element.Attribute("_Value"), typeName == "System.Type" ? typeof(Type) : Type.GetType(typeName, true));
            object value = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : FormatterServices.GetUninitializedObject(type);
            string id = (string)element.Attribute("_Id");
            if (id != null)
                read[id] = value;
            Read(element, value, read);
            return value;
        }

        private static bool IsSimple(Type type)
        {
            if (typeof(IConvertible).IsAssignableFrom(type) || typeof(Type).IsAssignableFrom(type))
                return true;
            if (type.Assembly == Own || type.IsInterface || type == typeof(object))
                return false;
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            return converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string));
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case Type type: return type.AssemblyQualifiedName;
                case float single: return single.ToString("R", CultureInfo.InvariantCulture);
                case double number: return number.ToString("R", CultureInfo.InvariantCulture);
                case Enum enumeration: return enumeration.ToString();
                case IConvertible convertible: return convertible.ToString(CultureInfo.InvariantCulture);
                default: return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
            }
        }

        private static object Parse(string text, Type type)
        {
            if (typeof(Type).IsAssignableFrom(type))
                return Type.GetType(text, true);
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}
