using System;
using System.IO;
using System.Xml;
using QuameTix.Projects;
using Xunit;

namespace QuameTix.Tests
{
    /// <summary>
    /// A new project as the wizard makes it (the template of its protocol pair, beside the exe), and
    /// a project saved into a project file and opened again.
    /// </summary>
    internal static class ProjectFiles
    {
        private static string Template(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "templates", name + ".tmpl");
        }

        private static JalvirixProject Open(string file)
        {
            ProjectParser parser = new ProjectParser();
            Assert.True(parser.InitializeProject(file, out Project_Error error, false), error.ToString());
            return parser.Project;
        }

        public static JalvirixProject New(string templateName)
        {
            return Open(Template(templateName));
        }

        /// <summary>The template's file with the project's protocol nodes, written as Save writes them.</summary>
        public static JalvirixProject SaveAndOpen(JalvirixProject project, string templateName)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(Template(templateName));
            foreach (string name in new[] { "InternalProtocol", "ExternalProtocol" })
            {
                XmlElement old = (XmlElement)xDoc.DocumentElement.SelectSingleNode(name);
                XmlElement node = xDoc.CreateElement(name);
                node.SetAttribute("ProtocolType", old.GetAttribute("ProtocolType"));
                if (name == "InternalProtocol")
                    project.GetInternalXMLNode(ref node, xDoc);
                else
                    project.GetExternalXMLNode(ref node, xDoc);
                xDoc.DocumentElement.ReplaceChild(node, old);
            }
            string file = Path.Combine(Path.GetTempPath(), templateName + " test project.xml");
            xDoc.Save(file);
            JalvirixProject opened = Open(file);
            File.Delete(file);
            return opened;
        }
    }
}
