namespace DocMsignProxy_v2.Classes {
    /// <summary>
    /// One client slot: the request being put together for the client at IPAdr.
    /// </summary>
    internal class PcSockets {
        public string IPAdr = "";
        public string Data = "";
        public string serno = "";
        public string req = "";
        public int Totabytes;
        public bool Indexdata;
    }
}
