/*
 * Checks that DisplayView and NMSConnectionViewModel relabel their items through a Translate
 * delegate for their CurrentLanguage when ApplyTransation runs. The labels go to Hungarian and
 * back to English, and they keep their current text when the lookup finds nothing.
 */
using System.Collections.Generic;
using CommonDeviceModules.Translate;
using FenvaRia;
using FenvaRia.ViewModels;
using IXVEFENPluginInterfaces;
using Xunit;

namespace FenvaRia.Tests
{
    public class TranslationTests
    {
        [Fact]
        public void LabelsFollowTheLanguageAndKeepTheirTextWithoutATranslation()
        {
            // Handed over as VisualData does it.
            var translator = new Translator();
            var view = new DisplayView { Translate = translator.GetDisplayNameFromMainModuleDictionary };
            var nms = new NMSConnectionViewModel(new List<string> { "BRTM24" }) { Translate = translator.GetDisplayNameFromMainModuleDictionary };

            // Setting CurrentLanguage on both objects is followed by an explicit ApplyTransation
            // call on each before the labels are checked.
            view.CurrentLanguage = nms.CurrentLanguage = Language.Hungarian;
            view.ApplyTransation();
            nms.ApplyTransation();
            Assert.Equal("CSATLAKOZÁS", view.Connect.DisplayName);
            Assert.Equal("IP-cím:", nms.ServerIpName.DisplayName);

            // Going back to English must replace the Hungarian text, so each apply overwrites the
            // shown label.
            view.CurrentLanguage = nms.CurrentLanguage = Language.English;
            view.ApplyTransation();
            nms.ApplyTransation();
            Assert.Equal("CONNECT", view.Connect.DisplayName);
            Assert.Equal("IP Address:", nms.ServerIpName.DisplayName);

            // A lookup that knows none of the names leaves every label as it is.
            view.Translate = nms.Translate = (name, language) => translator.GetDisplayNameFromMainModuleDictionary("Unknown" + name, language);
            // The previous apply was English, so the labels are expected to stay English even
            // though Hungarian is now selected.
            view.CurrentLanguage = nms.CurrentLanguage = Language.Hungarian;
            view.ApplyTransation();
            nms.ApplyTransation();
            Assert.Equal("CONNECT", view.Connect.DisplayName);
            Assert.Equal("IP Address:", nms.ServerIpName.DisplayName);
        }
    }
}
