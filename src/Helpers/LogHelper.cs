/*
 * Appends entries to an XML log file whose root element is Log. When the file does not exist, it
 * is created holding only that root. Each Log call reloads the whole file, appends one Message or
 * Exception element stamped with the local time, and saves the file again. Entries therefore
 * accumulate across instances, and every call rewrites the full document. Exceptions record their
 * message and stack trace and nest up to three inner exceptions. A message can also record the
 * caller's file, line and method.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Gallebex.Installer.Helpers
{
    /// <summary>
    /// Advanced log system for Gallebex.Installer.
    /// Saves all messages and exceptions.
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// This field is replaced by a fresh document on every Log call, so it holds no state
        /// between calls.
        /// </summary>
        private XmlDocument xmlDocument;
        private string _fileName;

        /// <summary>
        /// Initializes new instance of <see cref="LogHelper"/> class.
        /// </summary>
        /// <param name="fileName"></param>
        public LogHelper(string fileName)
        {
            _fileName = fileName;
            // An existing file is kept as it is. Only a missing file gets the declaration and an
            // empty root.
            if (!File.Exists(fileName))
            {
                // An empty file is created and its handle released before the document is saved
                // over it.
                File.Create(fileName).Close();
                xmlDocument = new XmlDocument();

                XmlNode docNode = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDocument.AppendChild(docNode);

                XmlNode log = xmlDocument.CreateElement("Log");
                xmlDocument.AppendChild(log);
                xmlDocument.Save(_fileName);
            }
        }

        /// <summary>
        /// Logs message for error checking
        /// </summary>
        /// <param name="message">Message to be logged</param>
        /// <param name="appendFrame">If you dont want frame just don't tick it.</param>
        public void Log(string message, bool appendFrame=false)
        {
            StackFrame frame = null;
            if(appendFrame)
                frame = new StackTrace().GetFrame(1);
            xmlDocument = new XmlDocument();
            // A null resolver stops loading from fetching external DTDs or entities that the file
            // refers to.
            xmlDocument.XmlResolver = null;
            // The file is reloaded from disk each time, so entries written by other LogHelper
            // instances on the same file are kept.
            xmlDocument.Load(_fileName);
            CreateNode(message, xmlDocument, frame);
            xmlDocument.Save(_fileName);
        }

        /// <summary>
        /// Logs exception for error checking 
        /// </summary>
        /// <param name="exception">Exception to be logged</param>
        public void Log(Exception exception)
        {
            var frame = new StackTrace().GetFrame(1);
            xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(_fileName);
            CreateNode(exception, xmlDocument, frame);
            xmlDocument.Save(_fileName);
        }
        
        private void CreateNode(string message,XmlDocument xmlDocument, StackFrame frame)
        {
            XmlNode MessageNode = xmlDocument.CreateNode(XmlNodeType.Element, "Message", null);
            XmlNode ContentNode = xmlDocument.CreateNode(XmlNodeType.Element, "Content", null);

            ContentNode.InnerText = message;
            XmlAttribute dateAttr = xmlDocument.CreateAttribute("Date");
            // DateTime.Now.ToString uses the current culture, so the date format depends on
            // machine settings.
            dateAttr.InnerText = DateTime.Now.ToString();

            MessageNode.Attributes.Append(dateAttr);
            MessageNode.AppendChild(ContentNode);

            if (frame!=null)
                PutFrame(MessageNode, xmlDocument, frame);

            // DocumentElement is the Log root. Appending to it keeps entries in the order they
            // were logged.
            xmlDocument.DocumentElement.AppendChild(MessageNode);
        }

        private void CreateNode(Exception exception, XmlDocument xmlDocument, StackFrame frame)
        {
            XmlNode ExceptionNode = xmlDocument.CreateNode(XmlNodeType.Element, "Exception", null);
            XmlAttribute dateAttr = xmlDocument.CreateAttribute("Date");
            dateAttr.InnerText = DateTime.Now.ToString();

            ExceptionNode.Attributes.Append(dateAttr);
            // The exception's message and trace are written as children of the Exception element,
            // with any inner exceptions nested below.
            PutException(ExceptionNode, xmlDocument, exception);

            xmlDocument.DocumentElement.AppendChild(ExceptionNode);
        }

        private void PutException(XmlNode exceptionNode, XmlDocument xmlDocument, Exception exception, int level = 0)
        {
            XmlNode MessageNode = xmlDocument.CreateNode(XmlNodeType.Element, "Message", null);
            MessageNode.InnerText = exception.Message;
            exceptionNode.AppendChild(MessageNode);
            XmlNode TraceNode = xmlDocument.CreateNode(XmlNodeType.Element, "Trace", null);
            TraceNode.InnerText = exception.StackTrace;
            exceptionNode.AppendChild(TraceNode);

            // The level limit bounds the depth. The outer exception is level 0, and inners at
            // levels 1, 2 and 3 are written; a fourth inner is dropped.
            if (exception.InnerException != null && level < 3)
            {
                XmlNode InnerExceptionNode = xmlDocument.CreateNode(XmlNodeType.Element, "InnerException", null);
                // The child is filled recursively before it is attached, so each InnerException
                // element holds its own Message, Trace and deeper inner exception.
                PutException(InnerExceptionNode, xmlDocument, exception.InnerException, level + 1);
                exceptionNode.AppendChild(InnerExceptionNode);
            }
        }

        private void PutFrame(XmlNode node, XmlDocument xmlDocument, StackFrame frame)
        {
            XmlNode FrameNode = xmlDocument.CreateNode(XmlNodeType.Element, "Frame", null);
            XmlNode FileNameNode = xmlDocument.CreateNode(XmlNodeType.Element, "FileName", null);
            // Without debug symbols, GetFileName returns null and GetFileLineNumber returns 0, so
            // these nodes can be empty or read 0.
            FileNameNode.InnerText = frame.GetFileName();
            FrameNode.AppendChild(FileNameNode);
            XmlNode LineNumberNode = xmlDocument.CreateNode(XmlNodeType.Element, "LineNumber", null);
            LineNumberNode.InnerText = frame.GetFileLineNumber().ToString();
            FrameNode.AppendChild(LineNumberNode);
            XmlNode MethodNode = xmlDocument.CreateNode(XmlNodeType.Element, "Method", null);
            MethodNode.InnerText = frame.GetMethod().Name;
            FrameNode.AppendChild(MethodNode);
            node.AppendChild(FrameNode);
        }
    }

}
