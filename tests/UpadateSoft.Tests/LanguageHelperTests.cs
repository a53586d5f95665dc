using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Hmi.BaseTool;
using Xunit;

namespace UpadateSoft.Tests
{
    public class LanguageHelperTests
    {
        // Set before the test method is compiled, which may already create LanguageHelper.Ins.
        public LanguageHelperTests()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }

        [Fact]
        public void WindowShowsTheEnglishTableAndOtherTextsAsWritten()
        {
            using (var frm = new UpdateFrm(TestServer.Serve("language.zip", new byte[1]), TestServer.NewFolder()))
            {
                // In the test the program folder is the test host's, where the form began its download.
                File.Delete(Path.Combine(Application.StartupPath, "language.zip"));

                Assert.Equal("Download", frm.Text);
                Assert.Equal("没有这一行", LanguageHelper.Ins.GetValueFromText("没有这一行"));
            }
        }
    }
}
