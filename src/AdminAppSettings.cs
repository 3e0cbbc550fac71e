using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace MelmeNex {
    public class AdminAppSettings {
        public List<String> mfpIpAdresses;
        public List<String> ports;
        public string language;
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to load saved settings.
        /// </summary>
        public AdminAppSettings() {
        }
    }
}
