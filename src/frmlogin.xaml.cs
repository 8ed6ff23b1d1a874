using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ValnoRo
{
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
                if (login.Url.Substring(0, 4).ToLower() != "http")
                {
                    string[] prefix = login.Url.Split(':');
                    if (prefix.Count() == 1)
                    {
                        login.Url = login.Url + ":8080";
                    }
                    login.Url = "http://" + login.Url;
                }
                var uri = new Uri(login.Url);
                Console.WriteLine(uri.Port);
                _url = string.Format("{0}://{1}:{2}", uri.Scheme, uri.Host, uri.Port);
            }
        }
        public string QueryString(IDictionary<string, string> dict)
        {
            List<String> list = new List<string>();
            foreach (var item in dict)
            {
                list.Add(item.Key + "=" + item.Value);
            }
            return string.Join("&", list.ToArray());
        }
        private string get(string page, Dictionary<string, string> parameters)
        {

            string result = "";
            string serverId = string.Format("{0}/{1}?{2}", _url, page, QueryString(parameters));
            Console.WriteLine(string.Format("{0}/{1}", _url, page));
            var serverHwid = System.Net.WebRequest.Create(serverId);
            var uygChaName = serverHwid.GetResponse();
            Stream dataStream = uygChaName.GetResponseStream();
            StreamReader reader2 = new StreamReader(dataStream, Encoding.UTF8);
            string r_html = reader2.ReadToEnd();
            result = r_html;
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
