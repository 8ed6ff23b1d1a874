/*
 * A WPF dialog that edits the loginItem a caller places in entry. Window_Loaded copies that item
 * into the radio buttons and text boxes, and radM3u_Checked switches which inputs are enabled and
 * sets or clears the port. btnSave_Click writes every field back into entry, validates it, and
 * sets DialogResult to true only when all checks pass. The constructor also installs a
 * process-wide handler that logs unhandled exceptions to a file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace ValnoRo
{
    /// <summary>
    /// Interaction logic for frmLoginEntry.xaml
    /// </summary>
    public partial class frmLoginEntry : Window
    {
        /// <summary>
        /// Must be set before the window loads, because Window_Loaded and radM3u_Checked read it
        /// without a null check.
        /// </summary>
        public loginItem entry;

        public frmLoginEntry()
        {
            InitializeComponent();
            // Removed first, so dialogs opened one after another leave a single handler on the app
            // domain.
            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(MyHandler);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);
        }

        /// <summary>
        /// WriteAllText replaces exceptions.txt in the working directory, so only the most recent
        /// exception is kept.
        /// </summary>
        static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            
            File.WriteAllText("exceptions.txt", e.Message + "\n" + e.StackTrace + "\n" + e.InnerException + "\n\n");

            Console.WriteLine("MyHandler caught : " + e.Message);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (entry.Typ == loginType.M3U)
            {
                radM3u.IsChecked = true;
            }
            else
            {
                radAPI.IsChecked = true;
            }

            txtName.Text = entry.Name;
            txtM3U.Text = entry.M3UUrl;
            txtServer.Text = entry.Url;
            txtUsername.Text = entry.Username;
            txtPassword.Text = entry.Password;
            txtPort.Text = entry.Port;
        }

        private void radM3u_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and null counts as unchecked here.
            bool enable = radM3u.IsChecked ?? false;

            txtM3U.IsEnabled = enable;
            txtServer.IsEnabled = !enable;
            txtUsername.IsEnabled = !enable;
            txtPassword.IsEnabled = !enable;
            txtPort.IsEnabled = !enable;

            // In API mode, an existing port is kept and a null one becomes "8080". M3U mode clears
            // the port, so the port box shows empty.
            if (!enable)
            {
                if(entry.Port == null)
                    entry.Port = "8080";
            }
            else
                entry.Port = null;

            txtPort.Text = entry.Port;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The fields are copied into entry before validation, so a rejected save still leaves
            // entry holding the typed values.
            entry.Typ = radM3u.IsChecked ?? false ? loginType.M3U : loginType.API;
            entry.Name = txtName.Text;
            entry.M3UUrl = txtM3U.Text;
            entry.Url = txtServer.Text;
            entry.Username = txtUsername.Text;
            entry.Password = txtPassword.Text;
            entry.Port = txtPort.Text;

            // An empty name shows the message and leaves DialogResult unset, so the dialog stays
            // open.
            if(txtName.Text == "")
            {
                MessageBox.Show("Please fill all empty fields");
            }
            else
            {
                if(entry.Typ == loginType.M3U)
                {
                    if (txtM3U.Text == "")
                    {
                        MessageBox.Show("Please fill all empty fields");
                        return;
                    }

                    if(!(Uri.TryCreate(txtM3U.Text, UriKind.Absolute, out Uri uriResult) 
                        && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps)))
                    {
                        MessageBox.Show("Please enter a valid M3U Url");
                        return;
                    }
                }
                else
                {
                    if (txtServer.Text == "" || txtUsername.Text == "" || txtPassword.Text == "" || txtPort.Text == "")
                    {
                        MessageBox.Show("Please fill all empty fields");
                        return;
                    }

                    if (!(Uri.TryCreate(txtServer.Text, UriKind.Absolute, out Uri uriResult)
                        && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps)))
                    {
                        MessageBox.Show("Please enter a valid Server Url");
                        return;
                    }

                    // The port only has to parse as an int, so "99999" or "-1" is accepted.
                    if(!int.TryParse(txtPort.Text, out int port))
                    {
                        MessageBox.Show("Please enter valid port number");
                        return;
                    }
                }

                // Setting DialogResult closes a window opened with ShowDialog, which then returns
                // this value to the caller.
                DialogResult = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
