/*
 * Turns Parameter objects into XML of the form ParameterData/Parameters with one element per
 * parameter, named after its type and holding its value. Reading parses any XML, takes the
 * children of the first Parameters element or, failing that, of the root, and maps each element
 * name back to a ParameterType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;

namespace elsaRa.Mobile.CommonData.Utilities
{
    /// <summary>
    /// Writes Parameter lists as XML and reads them back as ElsaRaTranParameter values.
    /// </summary>
    public class ParameterXMLManager
    {
        private const string ParameterData = "ParameterData";
        private const string Parameters = "Parameters";
        private const string StringListParameters = "StringListParameters";
        private const string Values = "Values";

        public string CreateParametersXML(IEnumerable<Parameter> parameters)
        {
            var stringBob = new StringBuilder();
            // Writing into a StringBuilder makes the XML declaration state utf-16.
            var xml = XmlWriter.Create(stringBob);
            xml.WriteStartDocument(true);
            xml.WriteStartElement(ParameterData);
            xml.WriteStartElement(Parameters);

            // Groups by runtime type and then writes only the group whose type is exactly
            // Parameter, so subclass instances are left out.
            ProcessParameterType(
                parameters.GroupBy(a => a.GetType()).ToList(),
                typeof(Parameter),
                xml);

            // WriteEndDocument closes the still-open ParameterData element. Flush pushes buffered
            // text into the StringBuilder before it is read.
            xml.WriteEndDocument();
            xml.Flush();
            return stringBob.ToString();
        }

        public IEnumerable<ElsaRaTranParameter> ExtractParametersFromString(string xmlParameters)
        {
            // Malformed XML throws here.
            var doc = XElement.Parse(xmlParameters);
            var paramsRoot = doc
                .Descendants(Parameters)
                .FirstOrDefault();

            if (paramsRoot != null)
            {
                // Select is deferred, so an unknown element name throws only when the result is
                // enumerated, not during this call.
                return paramsRoot
                    .Elements()
                    .Select(BuildParameter<ElsaRaTranParameter>);
            }

            return doc
                .Elements()
                .Select(BuildParameter<ElsaRaTranParameter>);
        }

        private static T BuildParameter<T>(XElement xElement)
            where T : ElsaRaTranParameter, new()
        {
            var param = new T
            {
                Type = GetType(xElement.Name.LocalName),
                Value = xElement.Value
            };
            return param;
        }

        private static elsaRa.Mobile.CommonData.Enums.ParameterType GetType(string typeName)
        {
            // Enum.Parse is case-sensitive here and also accepts numeric text. A name with no
            // matching member throws ArgumentException.
            return (elsaRa.Mobile.CommonData.Enums.ParameterType) Enum.Parse(typeof (elsaRa.Mobile.CommonData.Enums.ParameterType), typeName);
        }

        private static void ProcessParameterType(
            IEnumerable<IGrouping<Type, Parameter>> parametersByType,
            Type typeToProcess,
            XmlWriter xml)
        {
            var parametersToProcess = parametersByType
                .SingleOrDefault(a => a.Key == typeToProcess);

            if (parametersToProcess != null)
            {
                foreach (var param in parametersToProcess)
                {
                    xml.WriteStartElement(param.Type.ToString());
                    // A null value is written as an empty element, so reading back gives "" rather
                    // than null.
                    xml.WriteString(param.Value ?? string.Empty);
                    xml.WriteEndElement();
                }
            }

            // Closes the Parameters element the caller opened. It runs even when no group matched,
            // so the document still nests correctly.
            xml.WriteEndElement();
        }
    }
}
