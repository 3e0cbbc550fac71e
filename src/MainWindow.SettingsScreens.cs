/*
 * Builds the main window's settings pages as a chain of sliding list menus held in the fields
 * menu2 to menu6, one per depth. Top-level pages replace the first menu through
 * menuSlide.SetFirstMenu, and deeper pages are pushed with SlideLeft, each wiring its Back button
 * to the handler for the level above. Rows pass context forward in their dataTextStr (preset type
 * key) and dataTextStr2 (action) strings, which later click handlers map back to a PresetType.
 * Preset editing works on settingsViewData.currentEditPreset, which OnEditPreset must load before
 * the edit page is built. Most other switches and rows write straight into pApp.appSettings or
 * call pApp. The update pages share the autoUpdateSwitch, autoSecurityUpdatesSwitch,
 * automaticUpdatesLocation and localServerDetails fields so later handlers can restyle controls on
 * a page that is already built.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Threading;
using MFPAdminInterface;
using MelmeNex.Dialogs;
using MelmeNex.Properties;
using System.Windows.Controls;
using MelmeNex.Controls;

namespace MelmeNex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds the fourth-level preset list in menu4 for one preset type and one action. The
        /// clicked row's dataTextStr is the type key (COPY, SCAN, ARCHIVE, LONGSCAN) and its
        /// dataTextStr2 the action (NEW, EDIT, DELETE, SET_DEFAULT). Both strings are copied onto
        /// every preset row, so the action handlers can work out the type again from the row alone.
        /// </summary>
        private void OnEditPresetTypeSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            // menu4 is replaced each time this page opens. Back returns to the level-three menu
            // through OnBackButtonToMenu3.
            menu4 = new ListMenuView("PRESETS");
            var thisMenu = menu4 as ListMenuView;

            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu3);

            List<Preset> lpreset = new List<Preset>();
            var thisbutton = GetMenuSelectionFromButton(sender);
            PresetType preType = PresetType.COPY_PRESET;
            // For DELETE, factory presets are filtered out below, so only presets of other levels
            // are offered for deletion.
            bool deleteStrip = false;

            if (thisbutton.dataTextStr2 == "DELETE")
            {
                deleteStrip = true;
            }

            if (thisbutton != null)
            {
                // Any key other than the four listed leaves preType at its COPY_PRESET starting
                // value.
                switch (thisbutton.dataTextStr)
                {
                    case "COPY":
                        preType = PresetType.COPY_PRESET;
                        break;
                    case "SCAN":
                        preType = PresetType.SCAN_PRESET;
                        break;
                    case "ARCHIVE":
                        preType = PresetType.COPY_AND_ARCHIVE_PRESET;
                        break;
                    case "LONGSCAN":
                        preType = PresetType.LONG_SCAN_PRESET;
                        break;
                }
            }

            // Only the SET_DEFAULT branch assigns this, and only that branch compares it against
            // preset names.
            string defaultPresetName = " ";
            switch (thisbutton.dataTextStr2)
            {

                case "NEW":
                    thisMenu.title.Text = MelmeNex.Properties.Resources.CreateNewPresetFromString;
                    break;
                case "EDIT":
                    thisMenu.title.Text = MelmeNex.Properties.Resources.EditPresetString;
                    break;
                case "DELETE":
                    thisMenu.title.Text = MelmeNex.Properties.Resources.DeleteUserPresetString;
                    break;
                case "SET_DEFAULT":
                    thisMenu.title.Text = MelmeNex.Properties.Resources.SetDefaultPresetString;
                    // Reads the stored default name for the chosen type, so the matching row can
                    // be marked as selected below.
                    switch (preType)
                    {
                        case PresetType.SCAN_PRESET:
                            defaultPresetName = pApp.appSettings.defaultPresetNameSCAN;
                            break;
                        case PresetType.COPY_PRESET:
                            defaultPresetName = pApp.appSettings.defaultPresetNameCOPY;
                            break;
                        case PresetType.COPY_AND_ARCHIVE_PRESET:
                            defaultPresetName = pApp.appSettings.defaultPresetNameCopyArchive;
                            break;
                        case PresetType.LONG_SCAN_PRESET:
                            defaultPresetName = pApp.appSettings.defaultLongScanPresetName;
                            break;

                    }
                    break;
            }

            // Fills lpreset with every preset of preType. The filtering for DELETE happens in the
            // loop, not in this call.
            pApp.presets.GetPresetsAdmin(lpreset, preType);

            foreach (var thispre in lpreset)
            {
                // A row is skipped only when both hold: the preset is a factory preset and the
                // action is DELETE. For example, a factory preset still appears under EDIT and
                // SET_DEFAULT.
                if (!(thispre.level == PresetLevel.FACTORY_PRESET && deleteStrip == true))
                {
                    var thisMS = new MenuSelection();
                    thisMS.title.Text = thispre.PresetName;
                    // Carrying both strings lets OnDeletePreset, OnEditPreset and
                    // OnChangeDefaultPreset rebuild the preset type from the row they receive as
                    // sender.
                    thisMS.dataTextStr = thisbutton.dataTextStr;
                    thisMS.dataTextStr2 = thisbutton.dataTextStr2;
                    thisMS.OnwardArrow.Visibility = Visibility.Visible;
                    // OnStackItemSelected is added before the action handler on the same button,
                    // so it runs first on each click.
                    thisMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
                    if (thisbutton.dataTextStr2 == "DELETE")
                    {
                        thisMS.hitButton.Click += new RoutedEventHandler(OnDeletePreset);
                    }
                    if (thisbutton.dataTextStr2 == "EDIT")
                    {
                        thisMS.hitButton.Click += new RoutedEventHandler(OnEditPreset);
                    }
                    if (thisbutton.dataTextStr2 == "SET_DEFAULT")
                    {
                        // The default is matched by name only. If no preset carries the stored
                        // name, no row is marked.
                        if (defaultPresetName == thispre.PresetName)
                        {
                            thisMS.selected = true;
                        }
                        // Choosing a default applies on the spot and opens no further page, so the
                        // onward arrow is hidden.
                        thisMS.OnwardArrow.Visibility = Visibility.Hidden;

                        thisMS.hitButton.Click += new RoutedEventHandler(OnChangeDefaultPreset);
                    }
                    thisMenu.scrollerPanel.Children.Add(thisMS);
                }
            }

            // Empty happens when the type has no presets, or under DELETE when every preset is a
            // factory preset. A text row then stands in for the list.
            if (thisMenu.scrollerPanel.Children.Count == 0)
            {
                var noPresetsText = new MenuTextBlock();
                noPresetsText.TBlock.Text = MelmeNex.Properties.Resources.NoPresetsString;
                thisMenu.scrollerPanel.Children.Add(noPresetsText);
            }

            SlideLeft(menu4);
        }

        /// <summary>
        /// Stores the clicked row's title as the default preset name for the row's type key. An
        /// unknown key changes no setting.
        /// </summary>
        private void OnChangeDefaultPreset(object sender, RoutedEventArgs e)
        {
            var thisButton = GetMenuSelectionFromButton(sender);

            switch (thisButton.dataTextStr)
            {
                case "SCAN":
                    pApp.appSettings.defaultPresetNameSCAN = thisButton.title.Text;
                    break;
                case "COPY":
                    pApp.appSettings.defaultPresetNameCOPY = thisButton.title.Text;
                    break;
                case "ARCHIVE":
                    pApp.appSettings.defaultPresetNameCopyArchive = thisButton.title.Text;
                    break;
                case "LONGSCAN":
                    pApp.appSettings.defaultLongScanPresetName = thisButton.title.Text;
                    break;
            }
        }

        /// <summary>
        /// Maps the row's type key, loads the named preset into settingsViewData, then builds the
        /// edit page with the same sender. The order matters, because OnPresetToEditSelected reads
        /// settingsViewData.currentEditPreset as soon as it starts.
        /// </summary>
        private void OnEditPreset(object sender, RoutedEventArgs e)
        {
            PresetType pretype = PresetType.COPY_PRESET;
            var thisbutton = GetMenuSelectionFromButton(sender);

            if (thisbutton != null)
            {
                switch (thisbutton.dataTextStr)
                {
                    case "COPY":
                        pretype = PresetType.COPY_PRESET;
                        break;
                    case "SCAN":
                        pretype = PresetType.SCAN_PRESET;
                        break;
                    case "ARCHIVE":
                        pretype = PresetType.COPY_AND_ARCHIVE_PRESET;
                        break;
                    case "LONGSCAN":
                        pretype = PresetType.LONG_SCAN_PRESET;
                        break;
                }
            }

            // The preset is looked up by the row title, which FillUserRows-style rows set to
            // PresetName in OnEditPresetTypeSelected, together with the mapped type.
            settingsViewData.OnChangePreset(pApp.GetPresetAdmin(thisbutton.title.Text, pretype));

            OnPresetToEditSelected(sender, null);
        }

        /// <summary>
        /// Builds the fifth-level edit page in menu5 for settingsViewData.currentEditPreset, which
        /// must already be set. It is dereferenced without a null check at the first level test.
        /// </summary>
        private void OnPresetToEditSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            menu5 = new ListMenyViewEditPreset("PRESETS");
            var thisMenu = menu5 as ListMenyViewEditPreset;

            var thisbutton = GetMenuSelectionFromButton(sender);

            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu4);

            // Factory presets get their own page title. The same level test decides below whether
            // the quality row is offered.
            if (settingsViewData.currentEditPreset.level == PresetLevel.FACTORY_PRESET)
            {
                thisMenu.title.Text = MelmeNex.Properties.Resources.EditFactoryPresetString;
            }
            else
            {
                thisMenu.title.Text = MelmeNex.Properties.Resources.EditUserPresetString;
            }

            var isFavourite = new MenuSelectionSwitch();
            isFavourite.SetTitleText(MelmeNex.Properties.Resources.FavouritesString + ": ", MaxSwitchTextSize, true, true);
            isFavourite.hitButton.Click += new RoutedEventHandler(OnIsFavourite);
            // The switch starts from isFavorite. OnIsFavourite then flips the flag on every click
            // rather than reading the switch, so the two agree only because they start equal here.
            if (settingsViewData.currentEditPreset.isFavorite)
            {
                isFavourite.SetSwitch(true);
            }
            else
            {
                isFavourite.SetSwitch(false);
            }
            thisMenu.scrollerPanel.Children.Add(isFavourite);

            var isDisplayed = new MenuSelectionSwitch();
            isDisplayed.SetTitleText(MelmeNex.Properties.Resources.DisplayString + ": ", MaxSwitchTextSize, true, true);
            isDisplayed.hitButton.Click += new RoutedEventHandler(OnSetPresetDisplayed);
            // Same pattern as the favourite switch: the start state comes from presetDisplayed,
            // and OnSetPresetDisplayed toggles the flag on each click.
            isDisplayed.SetSwitch(settingsViewData.currentEditPreset.presetDisplayed);
            thisMenu.scrollerPanel.Children.Add(isDisplayed);

            var globalUserPreset = new MenuSelection();
            globalUserPreset.OnwardArrow.Visibility = Visibility.Visible;
            globalUserPreset.hitButton.Click += new RoutedEventHandler(OnGlobalUser);
            globalUserPreset.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);

            // This row's visibility and title are not set in code. They come from the bindings
            // named globalUserVis and globalUserString.
            BindUserControlVisability(globalUserPreset, "globalUserVis");        
            BindTextBlock(globalUserPreset.title, "globalUserString");               
            thisMenu.scrollerPanel.Children.Add(globalUserPreset);

            // Quality is offered only when the preset is not a factory preset and not a long-scan
            // preset. For example, a user SCAN preset gets the row, while a user LONG_SCAN preset
            // does not.
            if (settingsViewData.currentEditPreset.level != PresetLevel.FACTORY_PRESET &&
                settingsViewData.currentEditPreset.type != PresetType.LONG_SCAN_PRESET)
            {
                var quality = new MenuSelection();
                quality.title.Text = MelmeNex.Properties.Resources.QualityString + ": ";
                // Only title2 is bound, so the label stays fixed and the shown quality follows
                // presetQualityString.
                BindTextBlock(quality.title2, "presetQualityString");
                quality.OnwardArrow.Visibility = Visibility.Visible;
                quality.hitButton.Click += new RoutedEventHandler(OnPresetQuality);
                quality.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
                thisMenu.scrollerPanel.Children.Add(quality);
            }

            BindTextBlock(thisMenu.ScrollerTitle.title, "editPresetName");


            // Same type-to-setting mapping as in OnEditPresetTypeSelected, but driven by the
            // edited preset's own type.
            string defaultPresetName = " ";
            switch (settingsViewData.currentEditPreset.type)
            {
                case PresetType.SCAN_PRESET:
                    defaultPresetName = pApp.appSettings.defaultPresetNameSCAN;
                    break;
                case PresetType.COPY_PRESET:
                    defaultPresetName = pApp.appSettings.defaultPresetNameCOPY;
                    break;
                case PresetType.COPY_AND_ARCHIVE_PRESET:
                    defaultPresetName = pApp.appSettings.defaultPresetNameCopyArchive;
                    break;
                case PresetType.LONG_SCAN_PRESET:
                    defaultPresetName = pApp.appSettings.defaultLongScanPresetName;
                    break;
            }

            // The note is added only when the edited preset's name equals the stored default name
            // for its type.
            if(defaultPresetName == settingsViewData.currentEditPreset.PresetName)
            {
                var thisTB = new MenuTextBlock();
                thisTB.TBlock.FontSize = 18.0;
                thisTB.TBlock.Text = MelmeNex.Properties.Resources.ThisisthedefaultPresetString;
                thisMenu.scrollerPanel.Children.Add(thisTB);
            }

            SlideLeft(menu5);
        }

        /// <summary>
        /// Builds the sixth-level level picker in menu6 with Global and User rows, and Back to
        /// menu5. Each row changes the edited preset's level through settingsViewData.
        /// </summary>
        private void OnGlobalUser(object sender, RoutedEventArgs e)
        {
            menu6 = new ListMenuView("PRESETS");
            var thisMenu = menu6 as ListMenuView;

            
            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu5);
            thisMenu.title.Text = MelmeNex.Properties.Resources.UserGlobalString;

            var globalMenuSelection = new MenuSelection();
            globalMenuSelection.title.Text = MelmeNex.Properties.Resources.GlobalString;
            globalMenuSelection.hitButton.Click += new RoutedEventHandler(OnGlobalUserLevel);
            globalMenuSelection.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            thisMenu.scrollerPanel.Children.Add(globalMenuSelection);
            var userMenuSelection = new MenuSelection();
            userMenuSelection.title.Text = MelmeNex.Properties.Resources.UserString;
            userMenuSelection.hitButton.Click += new RoutedEventHandler(OnUserPresetLevel);
            userMenuSelection.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            thisMenu.scrollerPanel.Children.Add(userMenuSelection);

            // With no preset loaded, neither row is marked. Any level other than USER_PRESET,
            // factory included, marks Global.
            if (settingsViewData.currentEditPreset != null)
            {
                if (settingsViewData.currentEditPreset.level == PresetLevel.USER_PRESET)
                {
                    userMenuSelection.selected = true;
                    globalMenuSelection.selected = false;
                }
                else
                {
                    userMenuSelection.selected = false;
                    globalMenuSelection.selected = true;
                }
            }

            SlideLeft(menu6);
        }

        /// <summary>
        /// Sixth-level picker for the default quality of a preset that is not a long-scan preset.
        /// Each row's title is the name presetQualityString shows; the current quality is marked.
        /// </summary>
        private void OnPresetQuality(object sender, RoutedEventArgs e)
        {
            // menu6 is shared with OnGlobalUser. Whichever of the two pages opened last owns the
            // field.
            menu6 = new ListMenuView("PRESETS");
            var thisMenu = menu6 as ListMenuView;

            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu5);
            thisMenu.title.Text = MelmeNex.Properties.Resources.QualityString;

            // The three qualities are listed in this fixed order: low, standard, high.
            foreach (QUALITY_SETTING quality in new[] { QUALITY_SETTING.QUALITY_LOW, QUALITY_SETTING.QUALITY_STANDARD, QUALITY_SETTING.QUALITY_HIGH })
            {
                var qualityMenuSelection = new MenuSelection();
                // The title is the enum member's name. OnPresetDefaultQualitySelected hands this
                // exact text to OnChangeDefaultPresetQuality, so the title must not be replaced
                // with display text.
                qualityMenuSelection.title.Text = quality.ToString();
                // Exactly one row is marked when defaultQuality is one of the three listed values.
                // Otherwise none is.
                qualityMenuSelection.selected = settingsViewData.currentEditPreset.defaultQuality == quality;
                qualityMenuSelection.hitButton.Click += new RoutedEventHandler(OnPresetDefaultQualitySelected);
                qualityMenuSelection.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
                thisMenu.scrollerPanel.Children.Add(qualityMenuSelection);
            }

            SlideLeft(menu6);
        }

        private void OnUserPresetLevel(object sender, RoutedEventArgs e)
        {
            settingsViewData.ChangePresetLevel(PresetLevel.USER_PRESET);
        }

        private void OnGlobalUserLevel(object sender, RoutedEventArgs e)
        {
            settingsViewData.ChangePresetLevel(PresetLevel.GLOBAL_PRESET);
        }

        /// <summary>
        /// Toggles the flag instead of reading the switch, so it relies on the switch having
        /// started from the same value.
        /// </summary>
        private void OnSetPresetDisplayed(object sender, System.Windows.RoutedEventArgs e)
        {
            settingsViewData.currentEditPreset.presetDisplayed = !settingsViewData.currentEditPreset.presetDisplayed;
        }

        /// <summary>
        /// After each click isFavoritePowerUser equals isFavorite, whatever it held before.
        /// </summary>
        private void OnIsFavourite(object sender, RoutedEventArgs e)
        {
            settingsViewData.currentEditPreset.isFavorite = !settingsViewData.currentEditPreset.isFavorite;
            settingsViewData.currentEditPreset.isFavoritePowerUser = settingsViewData.currentEditPreset.isFavorite;
        }

        private void OnPresetDefaultQualitySelected(object sender, RoutedEventArgs e)
        {
            var thisMenuSelection = GetMenuSelectionFromButton(sender);
            // Passes the row title, which OnPresetQuality sets to a QUALITY_SETTING name.
            settingsViewData.OnChangeDefaultPresetQuality(thisMenuSelection.title.Text);
        }

        /// <summary>
        /// Hides the clicked row first, then maps its type key and deletes the preset it names. No
        /// confirmation is asked for here.
        /// </summary>
        private void OnDeletePreset(object sender, RoutedEventArgs e)
        {
            var thisMS = GetMenuSelectionFromButton(sender);
            if (thisMS != null)
            {
                // The row is collapsed before the lookup, so it disappears even when no preset
                // with that name and type is found.
                thisMS.Visibility = Visibility.Collapsed;
            }

            PresetType presetType = PresetType.COPY_PRESET;

            switch (thisMS.dataTextStr)
            {
                case "COPY":
                    presetType = PresetType.COPY_PRESET;
                    break;
                case "SCAN":
                    presetType = PresetType.SCAN_PRESET;
                    break;
                case "ARCHIVE":
                    presetType = PresetType.COPY_AND_ARCHIVE_PRESET;
                    break;
                case "LONGSCAN":
                    presetType = PresetType.LONG_SCAN_PRESET;
                    break;
            }

            var presetDel = GetPresetAdmin(thisMS.title.Text, presetType);
            // A name that no longer resolves to a preset is skipped, so no delete call is made.
            if (presetDel != null)
            {
                pApp.DeletePreset(presetDel);
            }
        }

        /// <summary>
        /// Public pass-through to pApp.presets for a single preset by name and type.
        /// </summary>
        public Preset GetPresetAdmin(string presetName, PresetType presetType)
        {
            return pApp.presets.GetPresetAdmin(presetName, presetType);
        }

        /// <summary>
        /// Builds the top-level system administration page in menu2 and installs it as the first
        /// menu. Each row opens a deeper page or dialog, and the printer help switch acts in place.
        /// </summary>
        private void OnSystemAdmin(object sender, System.Windows.RoutedEventArgs e)
        {
            menu2 = new ListMenuView("SETTINGS");
            var thisMenu = menu2 as ListMenuView;

            thisMenu.title.Text = MelmeNex.Properties.Resources.SystemAdministrationString;

            // The privileges row appears only while user accounts are off. The check is made when
            // this page is built, so toggling accounts elsewhere shows up only on the next build.
            if (!pApp.appSettings.UsersActive)
            {
                var noUserPrivileges = new MenuSelection();
                noUserPrivileges.title.Text = MelmeNex.Properties.Resources.PrivilegesSting;
                noUserPrivileges.OnwardArrow.Visibility = Visibility.Visible;
                noUserPrivileges.hitButton.Click += new RoutedEventHandler(OnNoUsersPrivileges);
                thisMenu.scrollerPanel.Children.Add(noUserPrivileges);
            }

            var usersMS = new MenuSelection();
            // The title comes from the userAccountsString binding rather than a fixed resource.
            BindTextBlock(usersMS.title, "userAccountsString");                       
            usersMS.OnwardArrow.Visibility = Visibility.Visible;
            usersMS.hitButton.Click += new RoutedEventHandler(OnUsersButton);
            usersMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            thisMenu.scrollerPanel.Children.Add(usersMS);

            var emailMS = new MenuSelection();
            emailMS.title.Text = MelmeNex.Properties.Resources.EmailSettingsString;
            emailMS.OnwardArrow.Visibility = Visibility.Visible;
            emailMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            emailMS.hitButton.Click += new RoutedEventHandler(OnEmailSettings);
            thisMenu.scrollerPanel.Children.Add(emailMS);

            var accountMS = new MenuSelection();
            accountMS.title.Text = MelmeNex.Properties.Resources.AccountingString + ": ";
            accountMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            accountMS.hitButton.Click += new RoutedEventHandler(OnAccountingSelected);
            accountMS.OnwardArrow.Visibility = Visibility.Visible;
            // The label is fixed, and the on/off part in title2 follows the accountingOn binding.
            BindTextBlock(accountMS.title2, "accountingOn");
            thisMenu.scrollerPanel.Children.Add(accountMS);

            var printerHelp = new MenuSelectionSwitch();
            printerHelp.SetTitleText(MelmeNex.Properties.Resources.PrinterHelpString + ": ", MaxSwitchTextSize, true, true);
            printerHelp.hitButton.Click += new RoutedEventHandler(OnAllowPrinterHelp);
            // OnAllowPrinterHelp toggles allowPrinterHelp on each click, so the switch must start
            // from that same value.
            printerHelp.SetSwitch(pApp.appSettings.allowPrinterHelp);
            thisMenu.scrollerPanel.Children.Add(printerHelp);

            var updatesMenuSelection = new MenuSelection();
            updatesMenuSelection.title.Text = MelmeNex.Properties.Resources.SystemUpdatesString;
            updatesMenuSelection.OnwardArrow.Visibility = Visibility.Visible;
            updatesMenuSelection.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            updatesMenuSelection.hitButton.Click += new RoutedEventHandler(OnSystemUpdateSettings);
            thisMenu.scrollerPanel.Children.Add(updatesMenuSelection);

            var keyOperatorMS = new MenuSelection();
            keyOperatorMS.title.Text = MelmeNex.Properties.Resources.KeyOperativeSettingsString;
            keyOperatorMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            keyOperatorMS.hitButton.Click += new RoutedEventHandler(OnKeyOperativeSettings);
            keyOperatorMS.OnwardArrow.Visibility = Visibility.Visible;
            thisMenu.scrollerPanel.Children.Add(keyOperatorMS);

            // SetFirstMenu makes this the root of the slide stack instead of pushing it with
            // SlideLeft.
            menuSlide.SetFirstMenu(menu2);
        }

        /// <summary>
        /// Builds the third-level update page in menu3. The two switches and the location row are
        /// stored in fields because SetAutomticLocationText and the switch handlers restyle them
        /// later.
        /// </summary>
        private void OnSystemUpdateSettings(object sender, RoutedEventArgs e)
        {
            menu3 = new ListMenuView("SETTINGS");
            var thisMenu = menu3 as ListMenuView;

            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu2);
           

            thisMenu.title.Text = MelmeNex.Properties.Resources.SystemUpdatesString;

            autoUpdateSwitch = new MenuSelectionSwitch();
            autoUpdateSwitch.title.Text = MelmeNex.Properties.Resources.AutoSystemUpdatesString + ": ";
            // Image updates imply security updates, since IsAutoSecurityUpdatesOn is also true for
            // image. The security switch is therefore locked while image updates are on.
            bool imageUpdatesOn = IsAutoImageUpdateOn();
            autoUpdateSwitch.SetSwitch(imageUpdatesOn);
            autoUpdateSwitch.hitButton.Click += new RoutedEventHandler(OnAutoUpdateSwitch);
            thisMenu.scrollerPanel.Children.Add(autoUpdateSwitch);

            autoSecurityUpdatesSwitch = new MenuSelectionSwitch();
            autoSecurityUpdatesSwitch.title.Text = MelmeNex.Properties.Resources.AutomaticSecurityUpdatesString + ": ";
            autoSecurityUpdatesSwitch.SetSwitch(IsAutoSecurityUpdatesOn());
            if (imageUpdatesOn)
            {
                autoSecurityUpdatesSwitch.IsEnabled = false;
                // Hiding onSwitchVB together with disabling leaves the locked switch without its
                // on indicator.
                autoSecurityUpdatesSwitch.onSwitchVB.Visibility = Visibility.Hidden;
            }
            autoSecurityUpdatesSwitch.hitButton.Click += new RoutedEventHandler(OnAutoSecurityUpdatesSwitch);
            thisMenu.scrollerPanel.Children.Add(autoSecurityUpdatesSwitch);

            automaticUpdatesLocation = new MenuSelection();
            // This must follow the creation of both switches, because it sets their visibility and
            // may lock the security switch.
            SetAutomticLocationText();

            automaticUpdatesLocation.OnwardArrow.Visibility = Visibility.Visible;
            automaticUpdatesLocation.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            automaticUpdatesLocation.hitButton.Click += new RoutedEventHandler(OnAutomaticUpdateLocaction);
            thisMenu.scrollerPanel.Children.Add(automaticUpdatesLocation);

            SlideLeft(menu3);
        }

        /// <summary>
        /// Rebuilds the location row's text and sets the switches to match. When onlineupdate is
        /// disabled it stops after the bare label, leaving the switches as they are. WEB_SERVER
        /// appends the online text, shows both switches and, when image updates are on, turns both
        /// on and locks security. INTERNAL_SERVER appends the internal text and hides both
        /// switches.
        /// </summary>
        private void SetAutomticLocationText()
        {
            automaticUpdatesLocation.title.Text = MelmeNex.Properties.Resources.AutomaticUpdatesLocationString + ": ";

            if (pApp.appSettings.onlineupdate == ONLINEUPDATE.disabled)
            {
                return;
            }
            if (pApp.appSettings.onlineupdateLocation == ONLINEUPDATE_LOCATION.WEB_SERVER)
            {
                automaticUpdatesLocation.title.Text += MelmeNex.Properties.Resources.OnlineString;
                autoSecurityUpdatesSwitch.Visibility = Visibility.Visible;
                autoUpdateSwitch.Visibility = Visibility.Visible;
                // When neither image nor security updates are on, neither branch runs and the
                // switches keep their current state.
                if (IsAutoImageUpdateOn())
                {
                    autoSecurityUpdatesSwitch.SetSwitch(true);
                    autoUpdateSwitch.SetSwitch(true);
                    autoSecurityUpdatesSwitch.IsEnabled = false;
                    autoSecurityUpdatesSwitch.hitButton.IsEnabled = false;
                    autoSecurityUpdatesSwitch.onSwitchVB.Visibility = Visibility.Hidden;
                }
                else if (IsAutoSecurityUpdatesOn())
                {
                    autoSecurityUpdatesSwitch.hitButton.IsEnabled = true;
                    autoSecurityUpdatesSwitch.IsEnabled = true;
                    autoSecurityUpdatesSwitch.onSwitchVB.Visibility = Visibility.Visible;
                }
            }
            if (pApp.appSettings.onlineupdateLocation == ONLINEUPDATE_LOCATION.INTERNAL_SERVER)
            {
                automaticUpdatesLocation.title.Text += MelmeNex.Properties.Resources.InternalServerString;
                // This writes the setting, not just the display. After it runs, onlineupdate is
                // local, which both IsAuto checks report as off.
                pApp.appSettings.onlineupdate = ONLINEUPDATE.local;
                autoSecurityUpdatesSwitch.Visibility = Visibility.Collapsed;
                autoUpdateSwitch.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds the fourth-level location picker in menu4 with Online and Internal Server rows,
        /// plus a row that opens the internal server settings dialog.
        /// </summary>
        private void OnAutomaticUpdateLocaction(object sender, RoutedEventArgs e)
        {
            menu4 = new ListMenuView("SETTINGS");
            var thisMenu = menu4 as ListMenuView;

            thisMenu.title.Text = MelmeNex.Properties.Resources.AutomaticUpdatesLocationString;

            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu3);

            var webServerMS = new MenuSelection();
            webServerMS.title.Text = MelmeNex.Properties.Resources.OnlineString;
            webServerMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            webServerMS.hitButton.Click += new RoutedEventHandler(OnAutoUpdatesWebServer);
            thisMenu.scrollerPanel.Children.Add(webServerMS);

            var internalServerMS = new MenuSelection();
            internalServerMS.title.Text = MelmeNex.Properties.Resources.InternalServerString;
            internalServerMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            internalServerMS.hitButton.Click += new RoutedEventHandler(OnInternalServer);
            thisMenu.scrollerPanel.Children.Add(internalServerMS);

            // Kept in a field so OnInternalServer and OnAutoUpdatesWebServer can show or hide it
            // after the page is built.
            localServerDetails = new MenuSelection();
            localServerDetails.title.Text = MelmeNex.Properties.Resources.InternalServerSettingsString;
            localServerDetails.OnwardArrow.Visibility = Visibility.Visible;
            localServerDetails.hitButton.Click += new RoutedEventHandler(OnAutoUpdateServerSettings);
            thisMenu.scrollerPanel.Children.Add(localServerDetails);

            // At most one of the two rows is marked. A location that is neither value marks none.
            if (pApp.appSettings.onlineupdateLocation == ONLINEUPDATE_LOCATION.WEB_SERVER)
            {
                webServerMS.selected = true;
            }
            if (pApp.appSettings.onlineupdateLocation == ONLINEUPDATE_LOCATION.INTERNAL_SERVER)
            {
                internalServerMS.selected = true;
            }

           
            
            SlideLeft(menu4);
        }

        private void OnAutoUpdateServerSettings(object sender, RoutedEventArgs e)
        {
            // The dialog is modal, and its result is not used here.
            var remoteUpdateConfig = new RemoteUpdatesConfigFolderDia("remote updates");
            remoteUpdateConfig.ShowDialog();
        }

        /// <summary>
        /// Sets the internal location, shows the server details row, and refreshes the menu3 row
        /// text. Through SetAutomticLocationText this also sets onlineupdate to local.
        /// </summary>
        private void OnInternalServer(object sender, RoutedEventArgs e)
        {
            pApp.appSettings.onlineupdateLocation = ONLINEUPDATE_LOCATION.INTERNAL_SERVER;
            localServerDetails.Visibility = Visibility.Visible;
            SetAutomticLocationText();
        }

        private void OnAutoUpdatesWebServer(object sender, RoutedEventArgs e)
        {
            pApp.appSettings.onlineupdateLocation = ONLINEUPDATE_LOCATION.WEB_SERVER;
            // Hidden rather than Collapsed, so the row keeps its space in the list.
            localServerDetails.Visibility = Visibility.Hidden;
            SetAutomticLocationText();
        }

        /// <summary>
        /// Cycles the security setting based on the current onlineupdate value. With image it only
        /// shows a message box. With defenderonly it sets disabled. With disabled or any other
        /// value, such as local, it sets defenderonly.
        /// </summary>
        private void OnAutoSecurityUpdatesSwitch(object sender, RoutedEventArgs e)
        {
            if (IsAutoImageUpdateOn())
            {
                MessageBox.Show("error");
            }
            else if (IsAutoSecurityUpdatesOn())
            {
                pApp.appSettings.onlineupdate = ONLINEUPDATE.disabled;
            }
            else
            {
                pApp.appSettings.onlineupdate = ONLINEUPDATE.defenderonly;
            }
        }

        /// <summary>
        /// Toggles image updates. Turning them on sets image and locks the security switch on.
        /// Turning them off drops to defenderonly, so security updates stay on, and unlocks the
        /// switch.
        /// </summary>
        private void OnAutoUpdateSwitch(object sender, RoutedEventArgs e)
        {
            if (!IsAutoImageUpdateOn())
            {
                pApp.appSettings.onlineupdate = ONLINEUPDATE.image;
                // The field is checked before use, in case no update page has assigned it.
                if (autoSecurityUpdatesSwitch != null)
                {
                    autoSecurityUpdatesSwitch.SetSwitch(true);
                    autoSecurityUpdatesSwitch.IsEnabled = false;
                    autoSecurityUpdatesSwitch.onSwitchVB.Visibility = Visibility.Hidden;
                }

            }
            else
            {
                pApp.appSettings.onlineupdate = ONLINEUPDATE.defenderonly;
                if (autoSecurityUpdatesSwitch != null)
                {
                    autoSecurityUpdatesSwitch.onSwitchVB.Visibility = Visibility.Visible;
                    autoSecurityUpdatesSwitch.IsEnabled = true;
                    autoSecurityUpdatesSwitch.hitButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// True only for image. Every other value, including local, gives false.
        /// </summary>
        private bool IsAutoImageUpdateOn()
        {
            bool boolOn = false;
            switch (pApp.appSettings.onlineupdate)
            {
                case ONLINEUPDATE.disabled:
                    boolOn = false;
                    break;
                case ONLINEUPDATE.defenderonly:
                    boolOn = false;
                    break;
                case ONLINEUPDATE.image:
                    boolOn = true;
                    break;
            }

            return boolOn;
        }

        /// <summary>
        /// True for defenderonly and image, false for any other value. For example, disabled and
        /// local both give false.
        /// </summary>
        private bool IsAutoSecurityUpdatesOn()
        {
            bool boolOn = false;
            switch (pApp.appSettings.onlineupdate)
            {
                case ONLINEUPDATE.disabled:
                    boolOn = false;
                    break;
                case ONLINEUPDATE.defenderonly:
                    boolOn = true;
                    break;
                case ONLINEUPDATE.image:
                    boolOn = true;
                    break;
            }

            return boolOn;
        }

        /// <summary>
        /// Opens the key operator dialog modally, with false as its constructor argument. Its
        /// result is not read.
        /// </summary>
        private void OnKeyOperativeSettings(object sender, RoutedEventArgs e)
        {
            var key = new KeyOperatorDialog(false);
            key.ShowDialog();
        }

        /// <summary>
        /// Adds a switch row that shows value and hands each new state to onChange. The switch's
        /// own click handler has already flipped it when onChange runs.
        /// </summary>
        private MenuSelectionSwitch AddSwitch(ListMenuView menu, string text, bool value, Action<bool> onChange, string onText = null, string offText = null)
        {
            // When onText is null the switch keeps its own on/off labels. offText is used only
            // together with onText.
            var thisSwitch = new MenuSelectionSwitch();
            if (onText != null)
            {
                thisSwitch.SetOnOffText(onText, offText);
            }
            // The ": " suffix is added here, so callers pass the bare label.
            thisSwitch.SetTitleText(text + ": ", MaxSwitchTextSize, true, true);
            thisSwitch.SetSwitch(value);
            // The lambda captures this switch and reads onSwitch.on at click time, so onChange
            // receives the state after the flip.
            thisSwitch.hitButton.Click += (s, e) => onChange(thisSwitch.onSwitch.on);
            menu.scrollerPanel.Children.Add(thisSwitch);
            return thisSwitch;
        }

        /// <summary>
        /// Builds the top-level program preferences page: a timeout slider with a live label, and
        /// switches for units and sliding menus.
        /// </summary>
        private void OnProgramPreferences(object sender, RoutedEventArgs e)
        {
            menu2 = new ListMenuView("SETTINGS");
            var thisMenu = menu2 as ListMenuView;
            thisMenu.title.Text = MelmeNex.Properties.Resources.ProgramPreferencesString;

            var timeoutText = new MenuTextBlock();
            timeoutText.TBlock.Text = MelmeNex.Properties.Resources.TimeoutMinutesString + ": " + pApp.appSettings.TimeOutMins;
            thisMenu.scrollerPanel.Children.Add(timeoutText);
            var timeoutSlider = new SliderControl();
            // The slider runs from 2 to 60 minutes in steps of 1.
            timeoutSlider.SetMaxMinStep(2, 60, 1);
            timeoutSlider.mainSlider.Value = pApp.appSettings.TimeOutMins;
            timeoutSlider.mainSlider.ValueChanged += (s, args) =>
            {
                // The slider value is rounded before use, for example 14.6 becomes 15. The label
                // is then read back from TimeOutMins, so it shows whatever SetAppTimer stored.
                pApp.SetAppTimer((int)Math.Round(args.NewValue));
                timeoutText.TBlock.Text = MelmeNex.Properties.Resources.TimeoutMinutesString + ": " + pApp.appSettings.TimeOutMins;
            };
            thisMenu.scrollerPanel.Children.Add(timeoutSlider);

            // On means millimetres and off means inches. GetCustomPaperSizeText reads this same
            // flag when building its row text.
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.UnitsString, pApp.appSettings.usesMM, on => pApp.appSettings.usesMM = on,
                      MelmeNex.Properties.Resources.mmString, MelmeNex.Properties.Resources.InchesString);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.SlideMenusString, pApp.appSettings.slideMenus, on => pApp.appSettings.slideMenus = on);

            menuSlide.SetFirstMenu(menu2);
        }

        private void OnPrinterSettings(object sender, RoutedEventArgs e)
        {
            menu2 = new ListMenuView("SETTINGS");
            var thisMenu = menu2 as ListMenuView;
            thisMenu.title.Text = MelmeNex.Properties.Resources.PrinterSettingsString;

            bool iso, ansi, arch, jisb, custom;
            // PaperSizesInfo supplies the start states. Each switch then writes its own papersizes
            // flag directly.
            pApp.PaperSizesInfo(out iso, out ansi, out arch, out jisb, out custom);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.ISOString, iso, on => pApp.appSettings.papersizesISOActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.ANSIString, ansi, on => pApp.appSettings.papersizesANSIActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.ARCHString, arch, on => pApp.appSettings.papersizesARCHActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.JISBString, jisb, on => pApp.appSettings.papersizesJISBActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.CustomString, custom, on => pApp.appSettings.papersizesCUSTOMActive = on);

            var customSizes = new MenuSelection();
            customSizes.title.Text = MelmeNex.Properties.Resources.EditCustomPaperSizesString;
            customSizes.OnwardArrow.Visibility = Visibility.Visible;
            customSizes.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            customSizes.hitButton.Click += new RoutedEventHandler(OnEditCustomPaperSizes);
            thisMenu.scrollerPanel.Children.Add(customSizes);

            menuSlide.SetFirstMenu(menu2);
        }

        /// <summary>
        /// One row per custom size. GetUserPaperSize takes the 0-based row index, SetUserPaperSize
        /// the 1-based slot number.
        /// </summary>
        private void OnEditCustomPaperSizes(object sender, RoutedEventArgs e)
        {
            menu3 = new ListMenuView("SETTINGS");
            var thisMenu = menu3 as ListMenuView;
            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu2);
            thisMenu.title.Text = MelmeNex.Properties.Resources.EditCustomPaperSizesString;

            // Six fixed rows, one per custom size slot.
            for (int i = 0; i < 6; i++)
            {
                // Copies the loop variable so each click lambda keeps its own row index. A
                // for-loop variable is shared by all iterations in C#.
                int index = i;
                var sizeMS = new MenuSelection();
                sizeMS.title.Text = GetCustomPaperSizeText(index);
                sizeMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
                sizeMS.hitButton.Click += (s, args) =>
                {
                    var dlg = new EditPaperSizesDialog(pApp.GetUserPaperSize(index));
                    if (dlg.ShowDialog() == true)
                    {
                        // For example, the third row reads index 2 and writes slot 3. Sizes are
                        // stored in millimetres, and the row text is refreshed only when the
                        // dialog returns true.
                        pApp.SetUserPaperSize(index + 1, dlg.currentWidthMM, dlg.currentLengthMM);
                        sizeMS.title.Text = GetCustomPaperSizeText(index);
                    }
                };
                thisMenu.scrollerPanel.Children.Add(sizeMS);
            }

            SlideLeft(menu3);
        }

        /// <summary>
        /// For example "Custom 1: 210.0 x 297.0 mm", in the chosen units.
        /// </summary>
        private string GetCustomPaperSizeText(int index)
        {
            userPaperSizeMM size = pApp.GetUserPaperSize(index);
            // 25.4 is millimetres per inch. For example, 297 mm shows as 11.7 in inches and as
            // 297.0 in millimetres, with one decimal from the "0.0" format.
            double divisor = pApp.appSettings.usesMM ? 1 : 25.4;
            string units = pApp.appSettings.usesMM ? MelmeNex.Properties.Resources.mmString : MelmeNex.Properties.Resources.InchesString;
            return MelmeNex.Properties.Resources.CustomString + " " + (index + 1) + ": " + (size.width / divisor).ToString("0.0") + " x " + (size.length / divisor).ToString("0.0") + " " + units;
        }

        private void OnScanSettings(object sender, RoutedEventArgs e)
        {
            menu2 = new ListMenuView("SETTINGS");
            var thisMenu = menu2 as ListMenuView;
            thisMenu.title.Text = MelmeNex.Properties.Resources.ScannerSettingsString;

            // On holds the media after the scan, off ejects it at the rear.
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.AfterScanString, !pApp.appSettings.scanEjectRear,
                      on => pApp.SetPostScanMediaHandling(on ? MelmeNex.Properties.Resources.HoldMediaString : MelmeNex.Properties.Resources.EjectRearString),
                      MelmeNex.Properties.Resources.HoldMediaString, MelmeNex.Properties.Resources.EjectRearString);
            // The switch shows on only when GetAutoSizeStr returns exactly StandardString. Any
            // other string shows off, and turning it off writes QualityVHighString.
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.AutoSizeString, pApp.GetAutoSizeStr() == MelmeNex.Properties.Resources.StandardString,
                      on => pApp.SetAutoSizeType(on ? MelmeNex.Properties.Resources.StandardString : MelmeNex.Properties.Resources.QualityVHighString),
                      MelmeNex.Properties.Resources.StandardString, MelmeNex.Properties.Resources.QualityVHighString);

            menuSlide.SetFirstMenu(menu2);
        }

        /// <summary>
        /// Builds the top-level file settings page: the default scan folder row, which opens a
        /// folder dialog, and the local browsing switch.
        /// </summary>
        private void OnFileSettings(object sender, RoutedEventArgs e)
        {
            menu2 = new ListMenuView("SETTINGS");
            var thisMenu = menu2 as ListMenuView;
            thisMenu.title.Text = MelmeNex.Properties.Resources.FileSettingsString;

            var scanFolderMS = new MenuSelection();
            scanFolderMS.title.Text = GetDefaultScanFolderText();
            scanFolderMS.OnwardArrow.Visibility = Visibility.Visible;
            scanFolderMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
            scanFolderMS.hitButton.Click += (s, args) =>
            {
                var dlg = new DefaultScanFolderDialog(treeList);
                if (dlg.ShowDialog() == true)
                {
                    // The folder is read back from appSettings after the dialog, and the presets
                    // are told about it before the row text is redrawn.
                    pApp.presets.OnDefaultScanFolderChanged(GetDefaultScanFolder());
                    scanFolderMS.title.Text = GetDefaultScanFolderText();
                }
            };
            thisMenu.scrollerPanel.Children.Add(scanFolderMS);

            AddSwitch(thisMenu, MelmeNex.Properties.Resources.AllowLocalFolderBrowsingString, pApp.appSettings.allowLocalFolderBrowsing,
                      on => pApp.appSettings.allowLocalFolderBrowsing = on);

            menuSlide.SetFirstMenu(menu2);
        }

        /// <summary>
        /// The local default folder, or server\folder for a network default.
        /// </summary>
        private string GetDefaultScanFolder()
        {
            if (pApp.appSettings.isDefaultScanFolderNetwork)
            {
                // For a network default, the path is built from the server and folder settings
                // through ConnectToSharedFolder.GetServerPath.
                return ConnectToSharedFolder.GetServerPath(pApp.appSettings.defaultNetworkServer, pApp.appSettings.defaultNetworkScanFolder);
            }
            return pApp.appSettings.defaultScanFolder;
        }

        private string GetDefaultScanFolderText()
        {
            return MelmeNex.Properties.Resources.ScanToFolderString + " [" + MelmeNex.Properties.Resources.DefaultString + "]: " + GetDefaultScanFolder();
        }

        /// <summary>
        /// Third-level page for the functions every user has while user accounts are off.
        /// </summary>
        private void OnNoUsersPrivileges(object sender, RoutedEventArgs e)
        {
            menu3 = new ListMenuView("SETTINGS");
            var thisMenu = menu3 as ListMenuView;
            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu2);
            thisMenu.title.Text = MelmeNex.Properties.Resources.PrivilegesSting;

            bool copy, scan, print, edit, archive;
            // GetFunctionsAvailable gives the start states. Each switch writes its own carousel
            // flag in appSettings.
            pApp.GetFunctionsAvailable(out copy, out scan, out print, out edit, out archive);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.CopyString, copy, on => pApp.appSettings.carouselCopyActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.ScanToPCString, scan, on => pApp.appSettings.carouselScanToPCActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.PrintString, print, on => pApp.appSettings.carouselPrintActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.EditString, edit, on => pApp.appSettings.carouselEditActive = on);
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.CopyAndArchiveString, archive, on => pApp.appSettings.carouselCopyAndArchiveActive = on);

            SlideLeft(menu3);
        }

        /// <summary>
        /// Third-level user accounts page: the on/off switch, new user and administrator rows, one
        /// row per user to edit it, and the delete page.
        /// </summary>
        private void OnUsersButton(object sender, RoutedEventArgs e)
        {
            menu3 = new ListMenuView("SETTINGS");
            var thisMenu = menu3 as ListMenuView;
            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu2);
            thisMenu.title.Text = MelmeNex.Properties.Resources.UserAccountsString;

            // Toggling accounts does not rebuild the admin page, so its privileges row changes
            // only when that page is opened again.
            AddSwitch(thisMenu, MelmeNex.Properties.Resources.UserAccountsString, pApp.appSettings.UsersActive, on => pApp.appSettings.UsersActive = on);

            // One panel is shared by the new user, new administrator, edit and delete handlers.
            // Each of them refills it in place instead of rebuilding the whole page.
            var userRows = new StackPanel();

            var newUserMS = new MenuSelection();
            newUserMS.title.Text = MelmeNex.Properties.Resources.NewUserString;
            newUserMS.hitButton.Click += (s, args) =>
            {
                // The rows are refilled only when the dialog returns true. A cancel leaves them
                // unchanged.
                if (new NewUserDialog(treeList).ShowDialog() == true)
                    FillUserRows(userRows);
            };
            thisMenu.scrollerPanel.Children.Add(newUserMS);

            var newAdminMS = new MenuSelection();
            newAdminMS.title.Text = MelmeNex.Properties.Resources.AddAdministratorString;
            newAdminMS.hitButton.Click += (s, args) =>
            {
                if (new NewAdminDia().ShowDialog() == true)
                    FillUserRows(userRows);
            };
            thisMenu.scrollerPanel.Children.Add(newAdminMS);

            var deleteMS = new MenuSelection();
            deleteMS.title.Text = MelmeNex.Properties.Resources.DeleteUserString;
            deleteMS.OnwardArrow.Visibility = Visibility.Visible;
            // The delete page receives the panel so its Back button can refill it.
            deleteMS.hitButton.Click += (s, args) => OnDeleteUserList(userRows);
            thisMenu.scrollerPanel.Children.Add(deleteMS);

            FillUserRows(userRows);
            thisMenu.scrollerPanel.Children.Add(userRows);

            SlideLeft(menu3);
        }

        /// <summary>
        /// A row per user, the name in title and the level in title2. A click edits the user,
        /// administrators in NewAdminDia and others in NewUserDialog, and the rows are built again
        /// when the dialog returns true.
        /// </summary>
        private void FillUserRows(Panel userRows)
        {
            // Clearing first stops a refill from adding duplicate rows.
            userRows.Children.Clear();
            foreach (User user in pApp.users.usersList)
            {
                string name = user.name;
                bool isAdmin = user.userLevel == UserLevel.Administrator;
                var userMS = new MenuSelection();
                userMS.title.Text = name;
                userMS.title2.Text = GetUserLevelString(user.userLevel);
                userMS.OnwardArrow.Visibility = Visibility.Visible;
                userMS.hitButton.Click += new RoutedEventHandler(OnStackItemSelected);
                userMS.hitButton.Click += (s, args) =>
                {
                    // The dialog is chosen from the level captured when the row was built, not
                    // from the user's current level.
                    Window dlg = isAdmin ? (Window)new NewAdminDia(name) : new NewUserDialog(treeList, name);
                    if (dlg.ShowDialog() == true)
                    {
                        // A rename deletes the old name in the program; the controller drops it too.
                        if (pApp.users.GetUserInfo(name) == null)
                            deleteUserList.Add(name);
                        // Refilling replaces this row too, so the new rows hold fresh names and
                        // levels.
                        FillUserRows(userRows);
                    }
                };
                userRows.Children.Add(userMS);
            }
        }

        /// <summary>
        /// Any level other than Administrator or PowerUser is shown as a plain user.
        /// </summary>
        private string GetUserLevelString(UserLevel level)
        {
            switch (level)
            {
                case UserLevel.Administrator:
                    return MelmeNex.Properties.Resources.AdministratorString;
                case UserLevel.PowerUser:
                    return MelmeNex.Properties.Resources.PowerUserString;
                default:
                    return MelmeNex.Properties.Resources.UserString;
            }
        }

        /// <summary>
        /// Fourth-level list of users to delete. A confirmed delete removes the user, keeps the
        /// name for the controller in deleteUserList and hides the row. Back shows the user
        /// accounts page again with its user rows rebuilt.
        /// </summary>
        private void OnDeleteUserList(Panel userRows)
        {
            // Builds the fourth-level delete list in menu4 from the current user list. Deleted
            // rows are only collapsed, not removed.
            menu4 = new ListMenuView("SETTINGS");
            var thisMenu = menu4 as ListMenuView;
            thisMenu.BackButton.Visibility = Visibility.Visible;
            // The user rows are refilled before going back, so users deleted here are gone from
            // the menu3 page.
            thisMenu.BackButton.hitButton.Click += (s, args) =>
            {
                FillUserRows(userRows);
                OnBackButtonToMenu3(s, args);
            };
            thisMenu.title.Text = MelmeNex.Properties.Resources.DeleteUserString;

            foreach (User user in pApp.users.usersList)
            {
                var userMS = new MenuSelection();
                userMS.title.Text = user.name;
                userMS.title2.Text = GetUserLevelString(user.userLevel);
                userMS.hitButton.Click += new RoutedEventHandler(OnDeleteUser);
                thisMenu.scrollerPanel.Children.Add(userMS);
            }

            SlideLeft(menu4);
        }

        /// <summary>
        /// Asks for confirmation with the user's name shown. On true it deletes the user by name,
        /// records the name in deleteUserList and collapses the row. A cancel changes nothing.
        /// </summary>
        private void OnDeleteUser(object sender, RoutedEventArgs e)
        {
            var thisMS = GetMenuSelectionFromButton(sender);
            var dlg = new AreYouSureDialog();
            dlg.title2.Text = thisMS.title.Text;
            if (dlg.ShowDialog() == true)
            {
                pApp.DeleteUser(thisMS.title.Text);
                deleteUserList.Add(thisMS.title.Text);
                thisMS.Visibility = Visibility.Collapsed;
            }
        }

        private void OnEmailSettings(object sender, RoutedEventArgs e)
        {
            // emailDetailsSet is only ever set to true here. A cancelled dialog leaves its current
            // value.
            if (new EmailSettingsDialog().ShowDialog() == true)
            {
                pApp.appSettings.emailDetailsSet = true;
            }
        }

        /// <summary>
        /// Third-level accounting page. The user logs go out through the info email account, so
        /// its settings open when they are not valid.
        /// </summary>
        private void OnAccountingSelected(object sender, RoutedEventArgs e)
        {
            menu3 = new ListMenuView("SETTINGS");
            var thisMenu = menu3 as ListMenuView;
            thisMenu.BackButton.Visibility = Visibility.Visible;
            thisMenu.BackButton.hitButton.Click += new RoutedEventHandler(OnBackButtonToMenu2);
            thisMenu.title.Text = MelmeNex.Properties.Resources.AccountingString;

            AddSwitch(thisMenu, MelmeNex.Properties.Resources.AccountingString, pApp.appSettings.accountingActive, on =>
            {
                // settingsViewData.Init runs after each change to accountingActive.
                pApp.appSettings.accountingActive = on;
                settingsViewData.Init();
            });

            var emailLogsMS = new MenuSelection();
            emailLogsMS.title.Text = MelmeNex.Properties.Resources.EmailUserLogDataString;
            emailLogsMS.hitButton.Click += (s, args) =>
            {
                var dlg = new EmailLogsDialog();
                dlg.ShowDialog();
                // The info email settings open only when the logs dialog reports success and
                // CheckInfoEmailSettings returns false.
                if (dlg.GetResult() && !pApp.CheckInfoEmailSettings())
                {
                    new InfoEmailSettingsDialog().ShowDialog();
                }
            };
            thisMenu.scrollerPanel.Children.Add(emailLogsMS);

            SlideLeft(menu3);
        }

        /// <summary>
        /// Toggles the setting instead of reading the switch, so it stays in step with the switch
        /// only because OnSystemAdmin sets the switch from this same value.
        /// </summary>
        private void OnAllowPrinterHelp(object sender, RoutedEventArgs e)
        {
            pApp.appSettings.allowPrinterHelp = !pApp.appSettings.allowPrinterHelp;
        }
    }
}
