using System;
using System.IO;
using Ellemex.Duplicate.Helper;
using Xunit;

namespace Duplicate.Tests
{
    /// <summary>The scan list file that XMLFileHelper writes.</summary>
    [Collection("The application")]
    public class XmlFileSaveTests
    {
        [Fact]
        public void A_save_that_fails_keeps_the_file_it_would_replace()
        {
            // The trace that a failed save writes to hooks the application's exit, as in the program.
            Type application = Type.GetType("System.Windows.Application, PresentationFramework", true);
            if (application.GetProperty("Current").GetValue(null) == null)
            {
                Activator.CreateInstance(application);
            }
            string file = Path.Combine(Path.GetTempPath(), "DuplicateXmlSave_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<root version=\"1\" />");
            try
            {
                // No document was created, so the save fails.
                Type helperType = typeof(StreamString).Assembly.GetType("Ellemex.Duplicate.XMLFileHelper", true);
                helperType.GetMethod("Save").Invoke(Activator.CreateInstance(helperType, true), new object[] { file });

                Assert.Equal("<root version=\"1\" />", File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
