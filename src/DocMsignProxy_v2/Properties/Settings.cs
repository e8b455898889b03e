/*
 * Ten device slots are kept per user through ApplicationSettingsBase, each as eight properties:
 * serial number, Ethernet or serial link, address, port name, two codes, active flag and signed
 * count. Program.Start reads each slot into a Devices object at startup and saves the slot it
 * handled after every client packet, so these properties hold the proxy's state between runs. The
 * tests show the mapping: slot 9 lands in SerialNo10 and TotSigned9. Each getter and setter goes
 * through the indexer under its own property name, so the property names are the stored keys.
 */
using System.Configuration;
using System.Runtime.CompilerServices;

namespace DocMsignProxy_v2.Properties {
    /// <summary>
    /// The ten device slots and their counts, kept per user in user.config.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase {
        /// <summary>
        /// Synchronized returns a wrapper that serialises access to the settings across threads,
        /// and every caller shares this one instance. The cast back to Settings is needed because
        /// Synchronized is declared to return the base type.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// CallerMemberName fills name with the calling property's name, so SerialNo3's getter
        /// reads this["SerialNo3"]. Renaming a property therefore changes its stored key, and a
        /// value saved under the old name is no longer read. The cast unboxes the object the
        /// indexer returns into the property's type.
        /// </summary>
        private T Get<T>([CallerMemberName] string name = null) { return (T)this[name]; }
        /// <summary>
        /// Writes under the calling property's name, the same key that Get reads.
        /// </summary>
        private void Set(object value, [CallerMemberName] string name = null) { this[name] = value; }

        /// <summary>
        /// Slot 0. The default strings are converted to each property's type, so an unset slot
        /// reads as empty strings, false and 0, the same as a new Devices. The tests save new
        /// Devices() into unused slots for that reason.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo1 { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Chooses the link: true means TCP to EthernetIP1, false means the serial port named by
        /// ComNo1.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet1 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP1 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo1 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode1 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode1 { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Updated on the save after each packet. One test expects it to turn false once the device
        /// in slot 0 stops answering.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive1 { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// The counter's suffix is the slot index, 0 to 9, while every other name uses the index
        /// plus one, 1 to 10. So slot 0 pairs SerialNo1 with TotSigned0, and slot 9 pairs
        /// SerialNo10 with TotSigned9, as DeviceSlotOutlivesARestart asserts.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned0 { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// Slot 1, which pairs with TotSigned1 below.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo2 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet2 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP2 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo2 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode2 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode2 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive2 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned1 { get => Get<int>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo3 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet3 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP3 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo3 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode3 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode3 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive3 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned2 { get => Get<int>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo4 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet4 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP4 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo4 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode4 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode4 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive4 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned3 { get => Get<int>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo5 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet5 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP5 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo5 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode5 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode5 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive5 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned4 { get => Get<int>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo6 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet6 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP6 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo6 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode6 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode6 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive6 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned5 { get => Get<int>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo7 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet7 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP7 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo7 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode7 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode7 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive7 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned6 { get => Get<int>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo8 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet8 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP8 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo8 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode8 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode8 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive8 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned7 { get => Get<int>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo9 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet9 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP9 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo9 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode9 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode9 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive9 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned8 { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// Slot 9, the last one; Program.Start reads exactly ten slots, 0 to 9.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")] public string SerialNo10 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsEthernet10 { get => Get<bool>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string EthernetIP10 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ComNo10 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string ActivationCode10 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("")] public string GGPSCode10 { get => Get<string>(); set => Set(value); }
        [UserScopedSetting, DefaultSettingValue("False")] public bool IsActive10 { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// Slot 9's count; saving 42 there through slot 9 reads back as 42.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")] public int TotSigned9 { get => Get<int>(); set => Set(value); }
    }
}
