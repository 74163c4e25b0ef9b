/*
 * Checks the global translation lookup. Once GlobalLanguage.Load picks a language, ToMultiLanguage
 * maps source texts and numbers, and LanguageLibrary.Forms holds captions keyed by form and
 * control name. Each test loads its language first, because the library is static state shared by
 * every test.
 */
using Globalization;
using Xunit;

namespace Tests.Globalization
{
    public class MultiLanguageTests
    {
        [Fact]
        public void EnglishTranslatesTextsAndMessages()
        {
            GlobalLanguage.Load(EnumLanguage.EnglishUS);

            Assert.Equal("Searching for cameras", "搜索可连接相机".ToMultiLanguage());
            // The {0} placeholder survives translation, so callers can still pass the result to
            // string.Format.
            Assert.Equal("Captured: {0} times", MultiLanguage.ToMultiLanguage("已采集:{0}次"));
            // A text with no entry stays as it is, null stays null (FormShowHelper falls back with ??).
            Assert.Equal("没有此条目", "没有此条目".ToMultiLanguage());
            Assert.Null(((string)null).ToMultiLanguage());
            // ConnectForm's row number: a number with no message gives its digits.
            Assert.Equal("Camera1", "相机".ToMultiLanguage() + 1.ToMultiLanguage());
        }

        [Fact]
        public void ChineseLeavesTextsAsTheyAre()
        {
            GlobalLanguage.Load(EnumLanguage.ChinaSimplified);

            Assert.Equal("搜索可连接相机", "搜索可连接相机".ToMultiLanguage());
            Assert.Equal("相机1", "相机".ToMultiLanguage() + 1.ToMultiLanguage());
            // Chinese is the source language here, so Load leaves the form caption list empty.
            Assert.Empty(GlobalLanguage.LanguageLibrary.Forms);
        }

        [Theory]
        [InlineData("ConnectForm", "Connect Hyperspectral Cameras", "btnSearch", "Search Cameras")]
        [InlineData("lensSetupCtrl1", "", "btn_autoFocus", "Autofocus")]
        public void EnglishCaptionsAreFoundByFormAndControlName(string form, string title, string control, string caption)
        {
            GlobalLanguage.Load(EnumLanguage.EnglishUS);

            // Looked up as BaseForm.LoadLanguage / BaseUserControl.LoadLanguage do.
            FormItem formItem = GlobalLanguage.LanguageLibrary.Forms.Find(i => i.Key == form);
            Assert.Equal(title, formItem.Value);
            // List.Find returns null for a missing key, so a wrong form or control name fails here
            // with a NullReferenceException rather than a plain assertion.
            Assert.Equal(caption, formItem.Controls.Find(i => i.Key == control).Value);
        }
    }
}
