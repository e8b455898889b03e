/*
 * Turns text packets from client connections into device commands, and stores each device's
 * settings in application settings. ProcessRequestPacket reads a 40-character header and buffers
 * payload in the client's PcSockets slot until the declared length has arrived. It then picks a
 * device, retrying after FindForReactivation when none is found, calls the S1PROT or ESDPROT
 * handler and writes a status reply on the connection. The caller owns the Devices and PcSockets
 * arrays, and this code changes them in place. Every scan covers indices 0 to 9, so both arrays
 * need at least ten entries.
 */
using System;

namespace DocMsignProxy_v2.Classes {
    internal class Util {
        /// <summary>
        /// Handles devices whose SerialNO starts with "DLL"; ESD handles every other serial number.
        /// </summary>
        private S1PROT SDE = new S1PROT();
        private ESDPROT ESD = new ESDPROT();
        private struct PendingSigns {
            private string ComIP;
            private string Data;
        }
        private PendingSigns[] PendingSignatures = new PendingSigns[20];
        private int PendPos = 0;
        private int Retries;
        private string backupdata = "";

        /// <summary>
        /// Probes one device through ESD, whatever its serial prefix, and copies ESD.RetErr into
        /// stat. FindForReactivation treats a return of 0 as online.
        /// </summary>
        public int IsDevOnline(Devices CDev, ref string stat) {
            int i = ESD.IsDevON(CDev);
            stat = ESD.RetErr;
            return i;
        }

        /// <summary>
        /// Handles one chunk received from remoteip and returns the device index used, or 0 when
        /// the chunk was only buffered, was rejected or found no device. A chunk whose characters
        /// 12-16 match a request keyword is a header: characters 0-10 are the serial number, 17-39
        /// the declared payload length, and anything from 40 on is payload. Any other chunk is
        /// appended to the client's pending request. Example: a header declaring 150 with 100
        /// payload characters leaves 50 outstanding, and a later 50-character chunk brings that to
        /// 0 and dispatches.
        /// </summary>
        public int ProcessRequestPacket(string data, int len, Devices[] CDevs, PcSockets[] Pcs, tcpServer.TcpServerConnection ws,
                                        string remoteip, string curpath) {
            bool gotsocket = false;
            bool islarge = false;
            bool isinfo = false;
            string msg = "";
            int retries = 0;
            int t = -1;
            int readbytes = 0;
            int is_sign = -1;
            int is_edat = -1;
            int is_z = -1;
            int is_sfil = -1;
            int is_stat = -1;
            int is_sno = -1;
            int is_time = -1;
            // A chunk shorter than 40 characters never matches a keyword, so it is always treated
            // as continuation data.
            if (data.Length >= 40) {
                switch (data.Substring(12, 5)) {
                    case "SIGN ":
                        //{0A} NULLs #5# 00000001 12 filelen(filename+data) filename(17) [bytesdata]
                        is_sign = 1;
                        break;
                    case "EDAT ":
                        is_edat = 1;
                        //{0A} NULLs #5# 00000001 15 filelen(filename+data) filename(17) [bytesdata]
                        break;
                    case "Z    ":
                        is_z = 1;
                        //{0A}#9# 00000008 5 filelen(filename+data) filename(17)
                        break;
                    case "SFIL ":
                        is_sfil = 1;
                        // {0A}#3#       ##########{filelen(17)}  filename(17)[filedata]
                        // 0123456789012 345678901234567890f123456 78901234567890123
                        break;
                    case "STAT ":
                        is_stat = 1;
                        //{0A}#4#       ##########
                        break;
                    case "SNO  ":
                        is_sno = 1;
                        //{0A}#7#       ##########
                        break;
                    case "TIME ":
                        is_time = 1;
                        //{0A}#8#       ##########
                        break;
                }
            }
            // islarge means the header chunk also carries payload. The info requests (Z, SFIL,
            // STAT, SNO, TIME) are forced onto the free-device search below.
            if ((is_sign >= 0) || (is_edat >= 0) || (is_z >= 0) || (is_sfil >= 0) || (is_stat >= 0) || (is_sno >= 0) ||
                (is_time >= 0)) {
                if (data.Length > 40) islarge = true;
                gotsocket = true;
                if ((is_z >= 0) || (is_sfil >= 0) || (is_stat >= 0) || (is_sno >= 0) || (is_time >= 0)) isinfo = true;
            }
            // Binds remoteip to a PcSockets slot, reusing its own slot or taking an empty one.
            // When all ten slots hold other addresses, the chunk is dropped without a reply.
            int pos = SearchForIPSocket(Pcs, remoteip);
            if (pos < 0) return 0;
            string irequired = "";
            if (gotsocket == true) {
                // A new header discards whatever the slot had buffered, so an unfinished earlier
                // request from this client is abandoned.
                Pcs[pos].Data = "";
                Pcs[pos].Totabytes = 0;
                Pcs[pos].serno = data.Substring(0, 11);
                Pcs[pos].req = data.Substring(12, 5);
                // 23-character length field. A blank field means 0; a non-numeric or negative
                // value clears the slot, including its IPAdr, and drops the request silently.
                irequired = data.Substring(17, 23);
                if (irequired.Trim() == "") irequired = "0";
                int declared;
                if (!int.TryParse(irequired, out declared) || declared < 0) {
                    Pcs[pos].Data = ""; Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    return 0;
                }
                Pcs[pos].Totabytes = declared;
                // SIGN and the info requests search for a free device; EDAT looks for the device
                // this client claimed with an earlier SIGN.
                if (is_sign >= 0) Pcs[pos].Indexdata = false;
                if (is_edat >= 0) Pcs[pos].Indexdata = true;
                if (isinfo == true) Pcs[pos].Indexdata = false;
            }
            // Payload inside the header chunk counts toward the declared length, a bare header
            // counts 0, and a continuation chunk counts in full. Lengths are string characters,
            // because chunks are joined as strings.
            if (islarge == true) {
                Pcs[pos].Data += data.Substring(40);
                readbytes = data.Substring(40).Length;
            } else {
                if (gotsocket == true) {
                    Pcs[pos].Data = Pcs[pos].Data ?? "";
                    readbytes = 0;
                } else {
                    Pcs[pos].Data += data;
                    readbytes = data.Length;
                }
            }
            // Every request, info requests included, counts the bytes read against its declared count.
            Pcs[pos].Totabytes = Pcs[pos].Totabytes - readbytes;
            // More data than declared clears the whole slot, including its IPAdr, and drops the
            // request without a reply.
            if (Pcs[pos].Totabytes < 0) {
                Pcs[pos].Data = ""; Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                return 0;
            }
            // While bytes are outstanding nothing is sent and the buffer stays in the slot. A
            // 40-character STAT header with a blank length gives 0 - 0 = 0, so it goes straight to
            // dispatch.
            if (Pcs[pos].Totabytes != 0) return 0;
            if (Pcs[pos].Indexdata == true) {
                // At most three searches, with a reactivation pass between them. The first two
                // failures leave retries at 1 and then 2 and each runs FindForReactivation; the
                // third failure sees retries at 2 and breaks with t still -1.
                while (true) {
                    t = FindPendingFreeDevice(CDevs, Pcs[pos].IPAdr);
                    if (t >= 0) break;
                    if (retries++ >= 2) break;
                    FindForReactivation(CDevs);
                }
                // Without a device the slot is cleared and the client gets the same "+7 0E/00/00"
                // reply that a device failure produces.
                if (t < 0) {
                    Pcs[pos].Data = ""; Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    ws.sendData("+7 0E/00/00");
                    return 0;
                }
            } else {
                while (true) {
                    // Matches the serial number from the header, or any unclaimed active device
                    // when the header's serial field is all asterisks.
                    t = FindFreeDevice(Pcs[pos].serno, CDevs);
                    if (t >= 0) break;
                    if (retries++ >= 2) break;
                    FindForReactivation(CDevs);
                }
                if (t < 0) {
                    Pcs[pos].Data = ""; Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    ws.sendData("+7 0E/00/00");
                    return 0;
                }
                // Marks the chosen device busy before its handler runs; only some of the result
                // cases below set it back to false.
                CDevs[t].InProgress = true;
            }
            // Set on the shared ESD instance for every request before dispatch, whichever handler
            // then runs.
            ESD.currentpath = curpath;
            // Each device case calls S1PROT when SerialNO starts with "DLL" and ESDPROT otherwise,
            // so SerialNO needs at least three characters. The int result picks the reply: 3 and
            // 13 send "+7 0E/00/00", 25 sends "+1 " plus the serial number, 28 sends "+3 00/00/00"
            // and 0 sends "00 " plus the returned text (Z sends fixed text). Any other value sends
            // nothing.
            switch (Pcs[pos].req) {
                case "SIGN ":
                    // Claims the device for this client's address before signing. On result 0 the
                    // claim and InProgress are kept, so the client's later EDAT finds this device
                    // through FindPendingFreeDevice.
                    CDevs[t].LastConnectedClient = Pcs[pos].IPAdr;
                    string sign = "";
                    if (CDevs[t].SerialNO.Substring(0, 3) == "DLL") is_sign = SDE.SignDocument(CDevs[t], Pcs[pos].Data, ref sign);
                    else is_sign = ESD.SignDocument(CDevs[t], Pcs[pos].Data, ref sign);
                    CDevs[t].BackupData = "";
                    // IPAdr is kept here, so the PcSockets slot stays bound to this client for the
                    // follow-up request.
                    Pcs[pos].Data = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0;
                    switch (is_sign) {
                        // Results 3 and 13 also mark the device inactive. Searches then skip it
                        // until FindForReactivation finds no device active and probes them all
                        // again.
                        case 3:
                        case 13:
                            CDevs[t].IsActive = false;
                            CDevs[t].LastConnectedClient = "";
                            CDevs[t].InProgress = false;
                            ws.sendData("+7 0E/00/00");
                            break;
                        case 25:
                            CDevs[t].LastConnectedClient = "";
                            CDevs[t].InProgress = false;
                            ws.sendData("+1 " + CDevs[t].SerialNO);
                            break;
                        case 28:
                            CDevs[t].LastConnectedClient = "";
                            CDevs[t].InProgress = false;
                            ws.sendData("+3 00/00/00");
                            break;
                        case 0:
                            ws.sendData("00 " + sign);
                            break;
                    }
                    break;
                case "SFIL ":
                    if (CDevs[t].SerialNO.Substring(0, 3) == "DLL") is_sfil = SDE.Upload_S_DATA(CDevs[t], Pcs[pos].Data, ref msg);
                    else is_sfil = ESD.Upload_S_DATA(CDevs[t], Pcs[pos].Data, ref msg);
                    // Unlike SIGN, this case and every later one clear IPAdr, which frees the
                    // PcSockets slot. The client's next chunk takes a slot again through
                    // SearchForIPSocket.
                    Pcs[pos].Data = "";
                    Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    // The client claim is released for every result, so FindFreeDevice can pick
                    // this device again while it stays active.
                    CDevs[t].LastConnectedClient = "";
                    switch (is_sfil) {
                        case 3:
                        case 13:
                            CDevs[t].IsActive = false;
                            CDevs[t].InProgress = false;
                            ws.sendData("+7 0E/00/00");
                            break;
                        case 25:
                            CDevs[t].InProgress = false;
                            ws.sendData("+1 " + CDevs[t].SerialNO);
                            break;
                        case 28:
                            CDevs[t].InProgress = false;
                            ws.sendData("+3 00/00/00");
                            break;
                        case 0:
                            ws.sendData("00 " + msg);
                            break;
                    }
                    break;
                case "EDAT ":
                    if (CDevs[t].SerialNO.Substring(0, 3) == "DLL") is_edat = SDE.Sign_E_DATA(CDevs[t], Pcs[pos].Data, ref msg);
                    else is_edat = ESD.Sign_E_DATA(CDevs[t], Pcs[pos].Data, ref msg);
                    Pcs[pos].Data = "";
                    Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    // Any result releases the device to other clients; only a successful EDAT is counted.
                    CDevs[t].BackupData = ""; CDevs[t].LastConnectedClient = "";
                    // TotalSigned changes only in memory here; SaveDeviceSettings is what writes
                    // it to the TotSigned settings.
                    if (is_edat == 0) CDevs[t].TotalSigned++;
                    switch (is_edat) {
                        case 3:
                        case 13:
                            CDevs[t].IsActive = false;
                            ws.sendData("+7 0E/00/00");
                            break;
                        case 25:
                            CDevs[t].InProgress = false;
                            ws.sendData("+1 " + CDevs[t].SerialNO);
                            break;
                        case 28:
                            CDevs[t].InProgress = false;
                            ws.sendData("+3 00/00/00");
                            break;
                        case 0:
                            ws.sendData("00 " + msg);
                            break;
                    }
                    break;
                case "Z    ":
                    //{0A}#9# 00000008 5 filelen(filename+data) filename(17)
                    if (CDevs[t].SerialNO.Substring(0, 3) == "DLL") is_z = SDE.IssueZreport(CDevs[t]);
                    else is_z = ESD.IssueZreport(CDevs[t]);
                    Pcs[pos].Data = "";
                    Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    CDevs[t].BackupData = ""; CDevs[t].LastConnectedClient = "";
                    switch (is_z) {
                        case 3:
                        case 13:
                            ws.sendData("+7 0E/00/00");
                            break;
                        case 25:
                            CDevs[t].InProgress = false;
                            ws.sendData("+1 " + CDevs[t].SerialNO);
                            break;
                        case 28:
                            CDevs[t].InProgress = false;
                            ws.sendData("+3 00/00/00");
                            break;
                        case 0:
                            ws.sendData("00 00/00/00");
                            break;
                    }
                    break;
                case "CHK  ":
                case "STAT ":
                    if (CDevs[t].SerialNO.Substring(0, 3) == "DLL") is_stat = SDE.ReadDevStat(CDevs[t], ref msg);
                    else is_stat = ESD.ReadDevStat(CDevs[t], ref msg);
                    Pcs[pos].Data = "";
                    Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    CDevs[t].BackupData = ""; CDevs[t].LastConnectedClient = "";
                    switch (is_stat) {
                        case 3:
                        case 13:
                            ws.sendData("+7 0E/00/00");
                            break;
                        case 25:
                            CDevs[t].InProgress = false;
                            ws.sendData("+1 " + CDevs[t].SerialNO);
                            break;
                        case 28:
                            CDevs[t].InProgress = false;
                            ws.sendData("+3 00/00/00");
                            break;
                        case 0:
                            ws.sendData("00 " + msg);
                            break;
                    }
                    break;
                case "SNO  ":
                    if (CDevs[t].SerialNO.Substring(0, 3) == "DLL") is_sno = SDE.ReadDeviceID(CDevs[t], ref msg);
                    else is_sno = ESD.ReadDeviceID(CDevs[t], ref msg);
                    Pcs[pos].Data = "";
                    Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    CDevs[t].BackupData = ""; CDevs[t].LastConnectedClient = "";
                    switch (is_sno) {
                        case 3:
                        case 13:
                            ws.sendData("+7 0E/00/00");
                            break;
                        case 25:
                            CDevs[t].InProgress = false;
                            ws.sendData("+1 " + CDevs[t].SerialNO);
                            break;
                        case 28:
                            CDevs[t].InProgress = false;
                            ws.sendData("+3 00/00/00");
                            break;
                        case 0:
                            ws.sendData("00 " + msg);
                            break;
                    }
                    break;
                // The reply comes from the local clock, not the device. A device must still have
                // been found above, or the client gets "+7 0E/00/00"; here it is released at once.
                case "TIME ":
                    // Reply example: "00 20240131/235959/".
                    DateTime now = DateTime.Now;
                    string yyyymmdd = now.ToString("yyyyMMdd");
                    string hhmmss = now.ToString("HHmmss");
                    Pcs[pos].Data = "";
                    Pcs[pos].IPAdr = ""; Pcs[pos].serno = ""; Pcs[pos].Totabytes = 0; Pcs[pos].Indexdata = false;
                    CDevs[t].LastConnectedClient = "";
                    CDevs[t].InProgress = false;
                    ws.sendData("00 " + String.Format("{0}/{1}/", yyyymmdd, hhmmss));
                    break;
            }
            return t;
        }

        /// <summary>
        /// Scans ten slots for IPP and returns the index of a match at once. Otherwise IPP is
        /// written into the last empty slot seen (IPAdr equal to "", so a null IPAdr never counts)
        /// and that index is returned, or -1 when no slot is empty. Example: with slots 2 and 5
        /// empty and no match, the result is 5.
        /// </summary>
        public int SearchForIPSocket(Classes.PcSockets[] Pcs, string IPP) {
            int free = -1;
            string ip = "";
            for (int t = 0; t < 10; t++) {
                ip = Pcs[t].IPAdr;
                if (ip == "") free = t;
                if (ip == IPP) {
                    Pcs[t].IPAdr = IPP;
                    return t;
                }
            }
            if (free >= 0) Pcs[free].IPAdr = IPP;
            return free;
        }

        /// <summary>
        /// Returns 1 without probing as soon as any of the first ten devices is active. Only when
        /// none is active does it probe all ten with IsDevOnline, mark each one that returns 0 as
        /// active, and return 0; devices that fail the probe stay inactive.
        /// </summary>
        public int FindForReactivation(Devices[] CDevs) {
            string stat = "";
            for (int t = 0; t < 10; t++) {
                if (CDevs[t].IsActive == true) {
                    return 1;
                }
            }
            for (int t = 0; t < 10; t++) {
                if (IsDevOnline(CDevs[t], ref stat) == 0) {
                    CDevs[t].IsActive = true;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the first active device whose LastConnectedClient equals IPP, which is the claim
        /// left by a successful SIGN, or -1 when there is none.
        /// </summary>
        public int FindPendingFreeDevice(Classes.Devices[] CDevs, string IPP) {
            for (int t = 0; t < 10; t++) {
                if ((CDevs[t].IsActive == true) && (CDevs[t].LastConnectedClient == IPP)) {
                    return t;
                }
            }
            return -1;
        }

        /// <summary>
        /// For the all-asterisk serial, returns the first active device that no client has claimed;
        /// otherwise the first active, unclaimed device with exactly that SerialNO. Only
        /// LastConnectedClient is checked, not InProgress. Returns -1 when no device qualifies.
        /// </summary>
        public int FindFreeDevice(string serialno, Classes.Devices[] CDevs) {
            if (serialno == "***********") {
                for (int t = 0; t < 10; t++) {
                    if ((CDevs[t].IsActive == true) && (CDevs[t].LastConnectedClient == "")) {
                        return t;
                    }
                }
            } else {
                for (int t = 0; t < 10; t++) {
                    if ((CDevs[t].SerialNO == serialno) && (CDevs[t].LastConnectedClient == "") && (CDevs[t].IsActive == true)) {
                        return t;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Copies one device's fields into the numbered settings and saves them. Slot devpos uses
        /// settings numbered devpos+1, except TotSigned, which uses devpos: devpos 2 writes
        /// SerialNo3 through IsActive3, plus TotSigned2. A devpos outside 0-9 assigns nothing, but
        /// Save still runs.
        /// </summary>
        public void SaveDeviceSettings(int devpos, Classes.Devices CDev) {
            switch (devpos) {
                case 0:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo1 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet1 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP1 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo1 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode1 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode1 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive1 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned0 = CDev.TotalSigned;
                    break;
                case 1:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo2 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet2 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP2 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo2 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode2 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode2 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive2 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned1 = CDev.TotalSigned;
                    break;
                case 2:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo3 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet3 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP3 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo3 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode3 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode3 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive3 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned2 = CDev.TotalSigned;
                    break;
                case 3:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo4 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet4 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP4 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo4 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode4 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode4 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive4 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned3 = CDev.TotalSigned;
                    break;
                case 4:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo5 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet5 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP5 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo5 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode5 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode5 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive5 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned4 = CDev.TotalSigned;
                    break;
                case 5:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo6 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet6 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP6 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo6 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode6 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode6 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive6 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned5 = CDev.TotalSigned;
                    break;
                case 6:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo7 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet7 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP7 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo7 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode7 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode7 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive7 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned6 = CDev.TotalSigned;
                    break;
                case 7:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo8 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet8 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP8 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo8 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode8 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode8 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive8 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned7 = CDev.TotalSigned;
                    break;
                case 8:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo9 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet9 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP9 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo9 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode9 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode9 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive9 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned8 = CDev.TotalSigned;
                    break;
                case 9:
                    DocMsignProxy_v2.Properties.Settings.Default.SerialNo10 = CDev.SerialNO;
                    DocMsignProxy_v2.Properties.Settings.Default.IsEthernet10 = CDev.IsEthernet;
                    DocMsignProxy_v2.Properties.Settings.Default.EthernetIP10 = CDev.EthernetIP;
                    DocMsignProxy_v2.Properties.Settings.Default.ComNo10 = CDev.ComNo;
                    DocMsignProxy_v2.Properties.Settings.Default.ActivationCode10 = CDev.ActivationCode;
                    DocMsignProxy_v2.Properties.Settings.Default.GGPSCode10 = CDev.GGPSKey;
                    DocMsignProxy_v2.Properties.Settings.Default.IsActive10 = CDev.IsActive;
                    DocMsignProxy_v2.Properties.Settings.Default.TotSigned9 = CDev.TotalSigned;
                    break;
            }
            DocMsignProxy_v2.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Reverses SaveDeviceSettings with the same mapping, including TotSigned numbered by
        /// devpos itself. For a devpos outside 0-9, CDev is left unchanged. CDev is filled in
        /// place, so the caller sees the values only if Devices is a reference type.
        /// </summary>
        public void ReadDeviceSettings(int devpos, Classes.Devices CDev) {
            switch (devpos) {
                case 0:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo1;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet1;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP1;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo1;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode1;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode1;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive1;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned0;
                    break;
                case 1:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo2;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet2;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP2;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo2;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode2;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode2;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive2;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned1;
                    break;
                case 2:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo3;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet3;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP3;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo3;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode3;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode3;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive3;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned2;
                    break;
                case 3:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo4;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet4;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP4;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo4;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode4;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode4;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive4;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned3;
                    break;
                case 4:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo5;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet5;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP5;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo5;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode5;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode5;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive5;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned4;
                    break;
                case 5:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo6;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet6;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP6;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo6;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode6;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode6;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive6;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned5;
                    break;
                case 6:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo7;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet7;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP7;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo7;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode7;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode7;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive7;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned6;
                    break;
                case 7:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo8;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet8;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP8;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo8;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode8;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode8;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive8;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned7;
                    break;
                case 8:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo9;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet9;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP9;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo9;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode9;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode9;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive9;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned8;
                    break;
                case 9:
                    CDev.SerialNO = DocMsignProxy_v2.Properties.Settings.Default.SerialNo10;
                    CDev.IsEthernet = DocMsignProxy_v2.Properties.Settings.Default.IsEthernet10;
                    CDev.EthernetIP = DocMsignProxy_v2.Properties.Settings.Default.EthernetIP10;
                    CDev.ComNo = DocMsignProxy_v2.Properties.Settings.Default.ComNo10;
                    CDev.ActivationCode = DocMsignProxy_v2.Properties.Settings.Default.ActivationCode10;
                    CDev.GGPSKey = DocMsignProxy_v2.Properties.Settings.Default.GGPSCode10;
                    CDev.IsActive = DocMsignProxy_v2.Properties.Settings.Default.IsActive10;
                    CDev.TotalSigned = DocMsignProxy_v2.Properties.Settings.Default.TotSigned9;
                    break;
            }
        }
    }
}
