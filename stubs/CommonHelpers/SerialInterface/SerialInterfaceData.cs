// Stand-in for the maker's CommonHelpers library, which can't be had: only the members FenvaRia calls.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace CommonHelpers.SerialInterface
{
    public class SerialPortEvent : EventArgs
    {
        public SerialPortEvent(Dictionary<string, string> currentPorts)
        {
            CurrentPorts = currentPorts;
        }

        /// <summary>Port name to description.</summary>
        public Dictionary<string, string> CurrentPorts { get; }
    }

    /// <summary>
    /// Watches the machine's serial ports: Start polls them every second and raises
    /// PortCollectionChanged whenever the set of ports changes.
    /// </summary>
    public class SerialInterfaceData
    {
        private Timer _timer;

        public Dictionary<string, string> PortList { get; private set; } = new Dictionary<string, string>();

        public event EventHandler<SerialPortEvent> PortCollectionChanged;

        public void Start()
        {
            _timer = new Timer(_ => Poll(), null, 0, 1000);
        }

        private void Poll()
        {
            var names = SerialPort.GetPortNames().Distinct().OrderBy(x => x).ToList();
            if (names.SequenceEqual(PortList.Keys.OrderBy(x => x)))
            {
                return;
            }
            PortList = names.ToDictionary(x => x, x => x);
            PortCollectionChanged?.Invoke(this, new SerialPortEvent(new Dictionary<string, string>(PortList)));
        }
    }
}
