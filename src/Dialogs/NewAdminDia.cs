/*
 * Adds a new administrator account or edits an existing one, depending on whether the constructor
 * gets a name. In edit mode the named user is loaded into the name and password fields. OK then
 * updates that user object, validates it through the App, and replaces the stored user by deleting
 * the old name and saving the edited one. In add mode OK builds a new Administrator-level user,
 * validates it and saves it. Validation failures appear in the dialog's error text and keep it
 * open.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for NewAdminDia.xaml
    /// </summary>
    public partial class NewAdminDia : System.Windows.Window
    {
        /// <summary>
        /// True when a name was passed in; it decides which OK handler is attached.
        /// </summary>
        bool editAdmin = false;
        /// <summary>
        /// User being edited, as returned by the App; null in add mode or when the name was not
        /// found.
        /// </summary>
        User editUser;

        public NewAdminDia(string editAdminName = null)
        {
            InitializeComponent();
            var app = Application.Current as App;

            if ( editAdminName == null)
            {
                this.title.Text = Properties.Resources.AddAdministratorString;
            }
            else
            {
                editAdmin = true;
                this.title.Text = Properties.Resources.EditUserString + " (" + Properties.Resources.AdministratorString + ")";
                editUser = app.users.GetUserInfo(editAdminName);
                // When the lookup fails, the fields stay empty and the edit title remains, but OK
                // then runs the add path.
                if (editUser != null)
                {
                    this.AdminNameControl.tBox.Text = editUser.name;
                    this.AdminPasswordControl.tBox.Text = editUser.pin;
                }
            }

            this.AdminNameControl.title.Text = Properties.Resources.UserString;
            this.AdminPasswordControl.title.Text = Properties.Resources.PasswordString;
            if (editAdmin)
            {
                this.okStack.okButton.hitButton.Click += OnOkEditAdmin;
            }
            else
            {
                this.okStack.okButton.hitButton.Click += OnOkButton;
            }
            this.okStack.cancelButton.hitButton.Click += OnCancelButton;
        }

        private void OnOkEditAdmin(object sender, RoutedEventArgs e)
        {
            // A name that was not found has no user to edit, so the typed one is added.
            if (editUser == null)
            {
                OnOkButton(sender, e);
                return;
            }
            if (string.IsNullOrEmpty(this.AdminNameControl.tBox.Text) || !NameHasNonSpaceCharacter())
            {
                errorText.Text = Properties.Resources.NameCannotBeEmptyString;
                return;
            }
            if (string.IsNullOrEmpty(this.AdminPasswordControl.tBox.Text))
            {
                errorText.Text = Properties.Resources.PasswordCannotBeEmptyString;
                return;
            }
            // Passed by reference so the App's check can supply the message shown on failure.
            string errorMessage = " ";
            App app = Application.Current as App;

            // Snapshot of every field the edit may change, so a rejected edit can be undone on the
            // live user object and the old name is still known for the delete.
            User originalUser = new User();
            originalUser.name = editUser.name;
            originalUser.pin = editUser.pin;
            originalUser.userLevel = editUser.userLevel;
            originalUser.sPass = editUser.sPass;
            originalUser.pass = editUser.pass;
            editUser.name = AdminNameControl.tBox.Text;
            // A stored administrator is already hashed; clearing the hash lets SaveUser hash a
            // changed password.
            if (editUser.pin != AdminPasswordControl.tBox.Text)
            {
                editUser.sPass = null;
                editUser.pass = null;
            }
            editUser.pin = AdminPasswordControl.tBox.Text;
            // The check receives the edited object itself, which is why a failure has to copy
            // every saved field back.
            if (!app.CheckEditUserOk(editUser, ref errorMessage))
            {
                editUser.userLevel = originalUser.userLevel;
                editUser.name = originalUser.name;
                editUser.pin = originalUser.pin;
                editUser.sPass = originalUser.sPass;
                editUser.pass = originalUser.pass;
                errorText.Text = errorMessage;
                return;
            }
            // Deleting by the old name before saving means a renamed administrator does not leave
            // the old entry behind.
            app.DeleteUser(originalUser.name);

            editUser.modified = true;
            app.SaveUser(editUser);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Returns true if the name has at least one character other than a space; false means
        /// empty or all spaces.
        /// </summary>
        private bool NameHasNonSpaceCharacter()
        {
            var result = false;
            // The loop does not stop at the first match, and only the space character counts as
            // blank, so a name made only of tabs passes.
            for (int i = 0; i < AdminNameControl.tBox.Text.Length; i++)
            {
                if (AdminNameControl.tBox.Text[i] != ' ')
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Validates a new administrator with the level fixed to Administrator, then saves it.
        /// </summary>
        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.AdminNameControl.tBox.Text) || !NameHasNonSpaceCharacter())
            {
                errorText.Text = Properties.Resources.NameCannotBeEmptyString;
                return;
            }
            if (string.IsNullOrEmpty(this.AdminPasswordControl.tBox.Text))
            {
                errorText.Text = Properties.Resources.PasswordCannotBeEmptyString;
                return;
            }

            string errorMessage = " ";
            App app = Application.Current as App;
            User newUser = new User();
            newUser.name = AdminNameControl.tBox.Text;
            newUser.pin = AdminPasswordControl.tBox.Text;
            newUser.userLevel = UserLevel.Administrator;
            // The App's check runs only after the local empty checks, and its message is shown
            // unchanged on failure.
            if (!app.CheckNewUserDetailsOk(newUser, ref errorMessage))
            {
                errorText.Text = errorMessage;
                return;
            }
            newUser.modified = true;
            app.SaveUser(newUser);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false.
        /// </summary>
        private void OnCancelButton(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BaseDia_Loaded(object sender, RoutedEventArgs e)
        {
            // Centres the dialog horizontally on the primary screen: a 600-wide dialog on a
            // 1920-wide screen gets Left 660. Top is left unchanged.
            Left = SystemParameters.PrimaryScreenWidth / 2 - this.Width / 2;
        }

    }
}
