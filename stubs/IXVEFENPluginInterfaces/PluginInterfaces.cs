// Stand-in for the maker's plugin interface library, which can't be had: only the members
// FenvaRia calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using IXVEFENCommunicationInterfaces;

namespace IXVEFENPluginInterfaces
{
    public enum Language
    {
        [Description("English")]
        English,
        [Description("Magyar")]
        Hungarian,
    }

    public enum PluginState
    {
        INITIAL,
        RUNNING,
        STOPPED,
        ERROR,
    }

    public enum ParameterState
    {
        ReadSetEqual,
        ReadIniEqual,
        SystemConfigStateValid,
    }

    public enum DetectMessageType
    {
        SENDEABLE,
        EXECUTEABLE,
    }

    public delegate string TranslateText(string nameID, Language language);

    public interface IDetectMessage
    {
        DetectMessageType GetMessageType();
        bool ExecuteMessage(Dictionary<string, string> parameters, IConnection connection);
    }

    public class SupportedDevice
    {
        public SupportedDevice(string deviceName, List<CommunicationChannels> channels)
        {
            DeviceName = deviceName;
            SupportedChannels = channels;
        }

        public string DeviceName { get; }
        public List<CommunicationChannels> SupportedChannels { get; }
    }

    public interface IPlugin
    {
        PluginState GetPluginState();
        bool GetDeviceIDs(out Dictionary<string, string> deviceIDs);
        bool ParameterStateValid(out Dictionary<ParameterState, bool> reports);
        bool StopPlugin();
        bool StartPlugin(IConnection connection, Func<Dictionary<string, string>, ISubModule> getSubModule, Action<Action> passToUI, List<IDetectMessage> detectMessages);
        UserControl GetMainControl();
        List<SupportedDevice> GetSupportedDevices();
        bool GetDetectMessage(CommunicationChannels channel, Dictionary<string, string> parameters, out List<IDetectMessage> messages);
        int GetCompatibility(List<IDetectMessage> messages);
    }

    public interface ISubModule
    {
        int GetCompatibility(Dictionary<string, string> parameters);
    }

    public interface ITranslatable
    {
        Language CurrentLanguage { get; set; }
        TranslateText Translate { get; set; }
        void ApplyTransation();
    }

    public interface IRefreshOnRequest
    {
        bool RefreshOnReqest { get; set; }
    }
}
