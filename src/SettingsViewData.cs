using System;
using System.ComponentModel;
using System.Windows;

namespace MelmeNex
{
    /// <summary>
    /// What the settings menus bind to: the labels of the menu rows, the accounting state, and the
    /// preset being edited. Each change raises PropertyChanged, so the bound rows follow it.
    /// </summary>
    public class SettingsViewData : INotifyPropertyChanged
    {
        App pApp = (App)Application.Current;

        public event PropertyChangedEventHandler PropertyChanged;

        public Preset currentEditPreset;

        public string fileSettingsStr { get { return MelmeNex.Properties.Resources.FileSettingsString; } }
        public string presetStr { get { return MelmeNex.Properties.Resources.PresetsString; } }
        public string systemAdminString { get { return MelmeNex.Properties.Resources.SystemAdministrationString; } }
        public string userAccountsString { get { return MelmeNex.Properties.Resources.UserAccountsString; } }

        public string accountingOn { get { return pApp.BooltoOnOffStr(pApp.appSettings.accountingActive); } }

        /// <summary>
        /// The user/global row is collapsed when no preset is loaded and for factory presets.
        /// </summary>
        public Visibility globalUserVis
        {
            get
            {
                if (currentEditPreset == null || currentEditPreset.level == PresetLevel.FACTORY_PRESET)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        public string globalUserString
        {
            get
            {
                string level = "";
                if (currentEditPreset != null)
                {
                    level = currentEditPreset.level == PresetLevel.USER_PRESET ? MelmeNex.Properties.Resources.UserString : MelmeNex.Properties.Resources.GlobalString;
                }
                return MelmeNex.Properties.Resources.UserGlobalString + ": " + level;
            }
        }

        public string presetQualityString
        {
            get { return currentEditPreset == null ? "" : currentEditPreset.defaultQuality.ToString(); }
        }

        public string editPresetName
        {
            get { return currentEditPreset == null ? "" : currentEditPreset.PresetName; }
        }

        /// <summary>
        /// Raises every property, for the menus built after a read.
        /// </summary>
        public void Init()
        {
            OnPropertyChanged(null);
        }

        public void OnChangePreset(Preset preset)
        {
            currentEditPreset = preset;
            OnPropertyChanged(null);
        }

        public void ChangePresetLevel(PresetLevel level)
        {
            if (currentEditPreset == null)
                return;
            currentEditPreset.level = level;
            OnPropertyChanged("globalUserVis");
            OnPropertyChanged("globalUserString");
        }

        /// <summary>
        /// Takes a quality name as presetQualityString shows it back to the preset's setting.
        /// </summary>
        public void OnChangeDefaultPresetQuality(string qualityName)
        {
            QUALITY_SETTING quality;
            if (currentEditPreset != null && Enum.TryParse(qualityName, out quality))
            {
                currentEditPreset.defaultQuality = quality;
                OnPropertyChanged("presetQualityString");
            }
        }

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
