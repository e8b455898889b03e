namespace DocMsignProxy_v2.Classes {
    /// <summary>
    /// One device slot: how the device is reached and what the proxy knows of it.
    /// </summary>
    internal class Devices {
        public string SerialNO = "";
        public bool IsEthernet;
        public string EthernetIP = "";
        public string ComNo = "";
        public string ActivationCode = "";
        public string GGPSKey = "";
        public bool IsActive;
        public int TotalSigned;
        public bool InProgress;
        public string LastConnectedClient = "";
        public string BackupData = "";
    }
}
