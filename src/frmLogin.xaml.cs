/*
 * Start window that keeps saved server logins in servers.json in the working directory, fills the
 * form from the first entry and hands the chosen or typed login to MainWindow before closing. Each
 * add, edit or delete changes the items collection, rewrites the whole file and rebinds the list
 * view. Rows are found by their Guid, which each row button reads from its DataContext. The
 * constructor also registers a process-wide handler that writes unhandled exceptions to
 * exceptions.txt, and asks a version endpoint whether a newer build should be offered for
 * download.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ValnoRo
{
    /// <summary>
    /// Interaction logic for frmLogin.xaml
    /// </summary>
    public partial class frmLogin : Window
    {

        /// <summary>
        /// The constructor replaces this with the collection read from the file. It is both the
        /// list view's source and what saveItems writes.
        /// </summary>
        ObservableCollection<loginItem> items = new ObservableCollection<loginItem>();
        public frmLogin()
        {
            InitializeComponent();
            // Registered before servers.json is read, so an exception from a malformed file that
            // goes unhandled still reaches MyHandler.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);
            if (File.Exists("servers.json"))
            {
                items = JsonConvert.DeserializeObject<ObservableCollection<loginItem>>(File.ReadAllText("servers.json"));
            }
            lvItems.ItemsSource = items;
            if (items.Count > 0)
            {
                // The first entry is the latest manual login, because btnLogin_Click inserts at
                // index 0.
                if (items[0].Typ == loginType.M3U)
                {
                    radM3u.IsChecked = true;
                    txtM3U.Text = items[0].M3UUrl;

                }
                else
                {
                    radAPI.IsChecked = true;
                    txtHost.Text = items[0].Url;
                    txtUsername.Text = items[0].Username;
                    txtPassword.Text = items[0].Password;
                }
            }
            else
            {
                radAPI.IsChecked = true;
            }

            // If the request or its JSON fails, latestVersion stays 0 and no prompt appears.
            int latestVersion = 0;
            int currentVersion = 0;
            string link = "";
            try
            {
                var request = System.Net.WebRequest.Create("https://updates.example/windows_app_version.php");
                var response = request.GetResponse();
                Stream dataStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStream, Encoding.UTF8);
                string responseText = reader.ReadToEnd();
                response.Close();
                Console.WriteLine(responseText);
                var sonuc = JObject.Parse(responseText);
                latestVersion = (int)sonuc["latest_v_n"];
                link = sonuc["url"].ToString();
                //Check Last Version
                Assembly execAssembly = Assembly.GetExecutingAssembly();
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(execAssembly.Location);
                string fileVersion = fileVersionInfo.ProductVersion;
                string[] splitData = fileVersion.Split('.');

                // Packs major.minor.build into one integer: 1.4.12 gives 10000 + 400 + 12 = 10412,
                // which is compared with latest_v_n. Minor and build must stay below 100 for the
                // order to hold.
                currentVersion += Convert.ToInt32(splitData[0]) * 10000;
                currentVersion += Convert.ToInt32(splitData[1]) * 100;
                currentVersion += Convert.ToInt32(splitData[2]);

            }
            catch (Exception)
            {

            }
            if (latestVersion > currentVersion)
            {

                var result = MessageBox.Show("Uygulamanın yeni versiyonu yayınlandı, indirmek ister misiniz ?", "Yeni versiyon!", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    Uri linkUri;
                    // Only an absolute http or https link is opened, and anything else is ignored
                    // without a message.
                    if (Uri.TryCreate(link, UriKind.Absolute, out linkUri)
                        && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                    {
                        Process.Start(linkUri.AbsoluteUri);
                    }
                }
            }


        }
        private static void MyHandler(object sender, UnhandledExceptionEventArgs args)
        {
            var e = (Exception)args.ExceptionObject;
            // WriteAllText overwrites the file, so only the most recent unhandled exception is
            // kept.
            File.WriteAllText("exceptions.txt", e.Message + "\n" + e.StackTrace + "\n" + e.InnerException + "\n\n");
            Console.WriteLine("MyHandler caught : " + e.Message);
        }


        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            // A new entry starts as M3U and the dialog edits it in place. A Guid is given only
            // when the dialog left it null, so the row buttons can find the entry later.
            var newItem = new loginItem();
            newItem.Typ = loginType.M3U;
            var frmLoginEntry = new frmLoginEntry();
            frmLoginEntry.entry = newItem;
            frmLoginEntry.Owner = this;
            if (frmLoginEntry.ShowDialog() == true)
            {
                if (frmLoginEntry.entry.Guid == null)
                {
                    frmLoginEntry.entry.Guid = Guid.NewGuid().ToString();
                }
                items.Add(frmLoginEntry.entry);
                saveItems();
                // Setting ItemsSource to null first makes the list view rebuild all its rows from
                // the collection.
                lvItems.ItemsSource = null;
                lvItems.ItemsSource = items;
            }
        }
        private void saveItems()
        {
            File.WriteAllText("servers.json", JsonConvert.SerializeObject(items));
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            var guid = button.DataContext as string;
            // First throws InvalidOperationException when no item has this Guid, so the button's
            // DataContext must be the entry's Guid string.
            loginItem item = items.First(x => x.Guid == guid);
            MainWindow main = new MainWindow();
            main.entry = item;
            main.Show();
            this.Close();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            var guid = button.DataContext as string;
            loginItem item = items.First(x => x.Guid == guid);
            int index = items.IndexOf(item);
            var frmLoginEntry = new frmLoginEntry();
            // The dialog edits a deep copy made by a JSON round trip, so Cancel leaves the stored
            // item untouched, and OK puts the copy at the same index.
            frmLoginEntry.entry = JsonConvert.DeserializeObject<loginItem>(JsonConvert.SerializeObject(item));
            frmLoginEntry.Owner = this;
            if (frmLoginEntry.ShowDialog() == true)
            {
                items[index] = frmLoginEntry.entry;
                saveItems();
                lvItems.ItemsSource = null;
                lvItems.ItemsSource = items;
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            var guid = button.DataContext as string;
            loginItem item = items.First(x => x.Guid == guid);
            int index = items.IndexOf(item);
            // The removal is written to servers.json at once, with no confirmation.
            items.RemoveAt(index);
            saveItems();
            lvItems.ItemsSource = null;
            lvItems.ItemsSource = items;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            loginItem item = new loginItem();
            if (radM3u.IsChecked == true)
            {
                item.Typ = loginType.M3U;
                item.M3UUrl = txtM3U.Text;
            }
            else
            {
                item.Typ = loginType.API;
                item.Url = txtHost.Text;
                item.Username = txtUsername.Text;
                item.Password = txtPassword.Text;
            }
            // A typed login carries no Guid, so it replaces the earlier Guid-less entry instead of
            // adding another one. When there is none, FirstOrDefault gives null and Remove(null)
            // just returns false.
            items.Remove(items.FirstOrDefault(x => x.Guid == null));
            items.Insert(0, item);
            saveItems();
            MainWindow main = new MainWindow();
            main.entry = item;
            main.Show();
            this.Close();
        }

        private void radM3u_Checked(object sender, RoutedEventArgs e)
        {
            // Reads both radio buttons, so the result is the same whichever of them raised the
            // event.
            txtM3U.IsEnabled = radM3u.IsChecked == true;
            txtHost.IsEnabled = radAPI.IsChecked == true;
            txtUsername.IsEnabled = radAPI.IsChecked == true;
            txtPassword.IsEnabled = radAPI.IsChecked == true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://links.example/page1");
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Process.Start("https://links.example/page2");
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Process.Start("https://links.example/page3");
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            Process.Start("https://links.example/page4");
        }
    }
}
