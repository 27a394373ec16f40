using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Zensaro.WorkflowFramework.Properties;

namespace Zensaro.WorkflowFramework
{
    /// <summary>
    /// Reads a workflow step's parameter file: ParameterSet elements holding Parameter elements
    /// </summary>
    public class WFStepParameterReader
    {
        private XDocument m_document;
        private XElement m_currentSet;

        /// <summary>
        /// why the last Load failed
        /// </summary>
        public string ErrorMsg { get; private set; } = string.Empty;

        /// <summary>
        /// load the parameter file
        /// </summary>
        /// <param name="path">File Path</param>
        /// <returns>false when the file is missing or not well-formed</returns>
        public bool Load(string path)
        {
            try
            {
                m_document = XDocument.Load(path);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException)
            {
                ErrorMsg = "Cannot read the parameter file " + path + ": " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// the ParameterSet element of that name, or null
        /// </summary>
        public XElement GetParameterSet(string name)
        {
            return m_document.Descendants("ParameterSet").FirstOrDefault(set => (string)set.Attribute("name") == name);
        }

        /// <summary>
        /// make the named parameter set the one that later lookups read
        /// </summary>
        public bool SetParametersBySetName(string name)
        {
            m_currentSet = GetParameterSet(name);
            return m_currentSet != null;
        }

        /// <summary>
        /// the currentValue of each Parameter of the current set whose attribute key equals value
        /// </summary>
        public List<string> GetAttributeValue(string key, string value)
        {
            return m_currentSet.Elements("Parameter")
                .Where(parameter => (string)parameter.Attribute(key) == value)
                .Select(parameter => (string)parameter.Attribute(Resources.CurrentValueAttribute))
                .Where(current => current != null)
                .ToList();
        }

        /// <summary>
        /// the attribute of the current ParameterSet element itself
        /// </summary>
        public List<string> GetParameterSetValue(string attribute)
        {
            XAttribute value = m_currentSet.Attribute(attribute);
            return value == null ? new List<string>() : new List<string> { value.Value };
        }
    }
}
