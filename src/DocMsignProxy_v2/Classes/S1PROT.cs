namespace DocMsignProxy_v2.Classes {
    /// <summary>
    /// S1 devices (serial numbers starting with DLL): the commands of ESDPROT, framed as request
    /// STX, COMMAND, FS, payload, ETX and reply STX, CODE, FS, TEXT, ETX.
    /// </summary>
    internal class S1PROT : ESDPROT {
        public new const int DevicePort = 7012;
        private const char STX = '\u0002', ETX = '\u0003', FS = '\u001C';

        protected override int Send(Devices CDev, string command, string data, ref string text) {
            string reply = "";
            int r = Transfer(CDev, DevicePort, STX + command + FS + data + ETX, ETX, ref reply, ref RetErr);
            if (r != 0) return r;
            int fs = reply.IndexOf(FS);
            text = reply.Substring(fs + 1);
            return int.Parse(reply.Substring(1, fs - 1));
        }
    }
}
