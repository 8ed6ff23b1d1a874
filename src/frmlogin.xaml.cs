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

        ObservableCollection<loginItem> items = new ObservableCollection<loginItem>();
        public frmLogin()
        {
            InitializeComponent();
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);
            if (File.Exists("servers.json"))
            {
                items = JsonConvert.DeserializeObject<ObservableCollection<loginItem>>(File.ReadAllText("servers.json"));
            }
            lvItems.ItemsSource = items;
            if (items.Count > 0)
            {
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
            File.WriteAllText("exceptions.txt", e.Message + "\n" + e.StackTrace + "\n" + e.InnerException + "\n\n");
            Console.WriteLine("MyHandler caught : " + e.Message);
        }


        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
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



    public class lvItem
    {
        public int ID { get; set; }
        public int CategoryID { get; set; }
        public string Name { get; set; }
        public int SeriesID { get; set; }
        public string Logo { get; set; }
        public lvType Typ { get; set; }
        public int Count { get; set; }
        public string ContainerExtension { get; set; }
        public string Logo_
        {
            get
            {
                if (Logo == "" || Logo == null)
                {
                    switch (Typ)
                    {
                        case lvType.LiveCategory:
                        case lvType.Live:
                            return "live.png";
                        case lvType.VodCategory:
                        case lvType.Vod:
                            return "streaming.png";
                        case lvType.SeriesCategory:
                        case lvType.Series:
                        case lvType.Episode:
                            return "video-player.png";
                        default:
                            break;
                    }
                }
                return Logo.Replace("https://", "http://");
            }
        }
        public string Count_
        {
            get
            {
                if (!(Typ != lvType.Episode && Typ != lvType.Live) || Typ == lvType.Vod)
                    return "";
                else
                    return Count.ToString();
            }
        }
    }



    public class loginItem
    {
        public string Guid { get; set; }
        public loginType Typ { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Url { get; set; }
        public string M3UUrl { get; set; }
        public string Port { get; set; }
    }

    public enum lvType
    {
        Any,
        LiveCategory,
        Live,
        VodCategory,
        Vod,
        SeriesCategory,
        Series,
        Episode
    }

    public enum loginType
    {
        M3U,
        API
    }



    public class XtreamApi
    {
        public loginItem login { get; set; }
        private string _url { get; set; }
        private void fixLogin()
        {
            if (login.Typ == loginType.M3U)
            {
                var uri = new Uri(login.M3UUrl);
                _url = string.Format("{0}://{1}:{2}", uri.Scheme, uri.Host, uri.Port);
                login.Url = _url;
                Console.WriteLine(uri.AbsolutePath);
                var arguments = System.Web.HttpUtility.ParseQueryString(uri.Query);
                try
                {

                    login.Username = arguments.Get("username");
                    login.Password = arguments.Get("password");
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                if (!login.Url.ToLower().StartsWith("http"))
                {
                    string[] parts = login.Url.Split(':');
                    if (parts.Length == 1)
                    {
                        login.Url = login.Url + ":8080";
                    }
                    login.Url = "http://" + login.Url;
                }
                var uri = new Uri(login.Url);
                Console.WriteLine(uri.Port);
                string port = uri.IsDefaultPort && !string.IsNullOrEmpty(login.Port) ? login.Port : uri.Port.ToString();
                _url = string.Format("{0}://{1}:{2}", uri.Scheme, uri.Host, port);
                login.Url = _url;
            }
        }
        public string QueryString(IDictionary<string, string> dict)
        {
            List<String> list = new List<string>();
            foreach (var item in dict)
            {
                list.Add(item.Key + "=" + System.Web.HttpUtility.UrlEncode(item.Value));
            }
            return string.Join("&", list.ToArray());
        }
        private string get(string page, Dictionary<string, string> parameters)
        {

            string url = string.Format("{0}/{1}?{2}", _url, page, QueryString(parameters));
            Console.WriteLine(string.Format("{0}/{1}", _url, page));
            var request = System.Net.WebRequest.Create(url);
            var response = request.GetResponse();
            Stream dataStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(dataStream, Encoding.UTF8);
            string result = reader.ReadToEnd();
            response.Close();
            return result;

        }

        public string playerApi(string action, string subaction = null)
        {
            fixLogin();
            var p = new Dictionary<string, string>();
            p.Add("username", login.Username);
            p.Add("password", login.Password);
            p.Add("action", action);

            return get("player_api.php", p);
        }

        public List<lvItem> getStreamCategories()
        {
            var res = new List<lvItem>();
            string categories = playerApi("get_live_categories");
            Console.WriteLine(categories);
            var cats = new JArray();
            var authFound = false;
            try
            {
                
                JObject po = JObject.Parse(categories);
                if(po.ContainsKey("user_info"))
                {
                    if(((JObject)po["user_info"]).ContainsKey("auth"))
                    {
                        Console.WriteLine("-_-_-__-__-_-");
                        Console.WriteLine(po["user_info"]["auth"]);
                        authFound = true;
                    }
                }
            }
            catch (Exception)
            {

            }
            if (!authFound)
            {
                
                try
                {
                    cats = JArray.Parse(categories);
                }
                catch (JsonReaderException err)
                {
                    Console.WriteLine("-----------------------------------------");
                    Console.WriteLine(err.Data);
                    Console.WriteLine(err.Message);
                    Console.WriteLine(err.GetType());
                }
                catch (Exception)
                {
                    throw;
                }

            }
            if(!authFound)
            {
                
                Console.WriteLine(cats.Count);
                foreach (JObject item in cats.Children<JObject>())
                {
                    res.Add(new lvItem { ID = int.Parse(item["category_id"].ToString()), Name = item["category_name"].ToString(), Typ = lvType.LiveCategory });
                }
            }
            

            return res;
        }
        public List<lvItem> getVodCategories()
        {
            var res = new List<lvItem>();
            var categories = JArray.Parse(playerApi("get_vod_categories"));
            Console.WriteLine(categories.Count);
            foreach (JObject item in categories.Children<JObject>())
            {
                res.Add(new lvItem { ID = int.Parse(item["category_id"].ToString()), Name = item["category_name"].ToString(), Typ = lvType.VodCategory });
            }
            return res;
        }
        public List<lvItem> getSeriesCategories()
        {
            var res = new List<lvItem>();
            var categories = JArray.Parse(playerApi("get_series_categories"));
            Console.WriteLine(categories.Count);
            foreach (JObject item in categories.Children<JObject>())
            {
                res.Add(new lvItem { ID = int.Parse(item["category_id"].ToString()), Name = item["category_name"].ToString(), Typ = lvType.SeriesCategory });
            }
            return res;
        }
        public List<lvItem> getStreams()
        {
            var res = new List<lvItem>();
            var streams = JArray.Parse(playerApi("get_live_streams"));
            Console.WriteLine(streams.Count);
            foreach (JObject item in streams.Children<JObject>())
            {
                res.Add(new lvItem { ID = int.Parse(item["stream_id"].ToString()), Name = item["name"].ToString(), Logo = item["stream_icon"].ToString(), CategoryID = int.Parse(item["category_id"].ToString()), Typ = lvType.Live });
            }
            return res;
        }
        public List<lvItem> getVods()
        {
            var res = new List<lvItem>();
            var streams = JArray.Parse(playerApi("get_vod_streams"));
            Console.WriteLine(streams.Count);
            foreach (JObject item in streams.Children<JObject>())
            {
                res.Add(new lvItem { ID = int.Parse(item["stream_id"].ToString()), Name = item["name"].ToString(), Logo = item["stream_icon"].ToString(), CategoryID = int.Parse(item["category_id"].ToString()), ContainerExtension = item["container_extension"].ToString(), Typ = lvType.Vod });
            }
            return res;
        }
        public List<lvItem> getSeries()
        {
            var res = new List<lvItem>();
            var streams = JArray.Parse(playerApi("get_series"));
            Console.WriteLine(streams.Count);
            foreach (JObject item in streams.Children<JObject>())
            {
                res.Add(new lvItem { ID = int.Parse(item["series_id"].ToString()), Name = item["name"].ToString(), Logo = item["cover"].ToString(), CategoryID = int.Parse(item["category_id"].ToString()), Typ = lvType.Series });
            }
            return res;
        }
    }
}
