/*
 * Checks that the XML log appends a message element and an exception element to one file,
 * including the calling method's frame and the nested inner exception.
 */
using System;
using System.IO;
using System.Xml;
using Gallebex.Installer.Helpers;
using Xunit;

namespace Gallebex.Installer.Tests
{
    public class LogHelperTests
    {
        [Fact]
        public void LogAppendsMessageWithFrameAndExceptionWithInnerException()
        {
            // A unique temp file name keeps runs apart.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                var log = new LogHelper(fileName);
                // Passing true adds a Frame element; its Method is this test's method name.
                log.Log("Installation started", true);
                // The inner exception becomes a nested InnerException element under the Exception
                // element.
                log.Log(new InvalidOperationException("outer", new IOException("inner")));

                var doc = new XmlDocument();
                doc.Load(fileName);
                Assert.Equal("Installation started", doc.SelectSingleNode("/Log/Message/Content").InnerText);
                Assert.Equal(nameof(LogAppendsMessageWithFrameAndExceptionWithInnerException), doc.SelectSingleNode("/Log/Message/Frame/Method").InnerText);
                Assert.Equal("outer", doc.SelectSingleNode("/Log/Exception/Message").InnerText);
                Assert.Equal("inner", doc.SelectSingleNode("/Log/Exception/InnerException/Message").InnerText);
            }
            finally
            {
                // Runs even when an assertion fails; File.Delete does not throw when the file is
                // absent.
                File.Delete(fileName);
            }
        }
    }
}
