using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ValnoRo
{
    public class XtreamApi
    {
        public loginItem login { get; set; }
        private string _url { get; set; }
        private void fixLogin()
        {
            if (login.Typ == loginType.M3U)
            {
                var uri = new Uri(login.M3UUrl);
                // Uri.Port falls back to the scheme's default (80 for http) when the playlist URL
                // names no port, so _url always carries an explicit port.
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
        /// <summary>
        /// Joins key=value pairs with "&amp;" and URL-encodes only the values, so keys go in as
        /// given. UrlEncode returns null for a null value, so that value comes out empty
        /// ("username="). An empty dictionary gives an empty string.
        /// </summary>
        public string QueryString(IDictionary<string, string> dict)
        {
            List<String> list = new List<string>();
            foreach (var item in dict)
            {
                list.Add(item.Key + "=" + System.Web.HttpUtility.UrlEncode(item.Value));
            }
            return string.Join("&", list.ToArray());
        }
        /// <summary>
        /// Needs _url already set by fixLogin. GetResponse throws WebException on an HTTP error
        /// status such as 401, and the exception reaches the caller unchanged. Only the path,
        /// without the query that holds the password, goes to the console.
        /// </summary>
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
            // Runs on every call, so a change made to login between calls takes effect on the next
            // request.
            fixLogin();
            var p = new Dictionary<string, string>();
            p.Add("username", login.Username);
            p.Add("password", login.Password);
            p.Add("action", action);

            return get("player_api.php", p);
        }

        /// <summary>
        /// Handles two response shapes. An object with user_info.auth yields an empty list. An
        /// array is mapped to LiveCategory items. For an array body JObject.Parse throws and the
        /// empty catch swallows it, leaving authFound false. Any other body also gives an empty
        /// list, because the JsonReaderException from JArray.Parse is only logged and cats stays
        /// empty.
        /// </summary>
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
                    // category_id must be numeric text for int.Parse, and a missing key makes the
                    // indexer return null, so ToString fails on it.
                    res.Add(new lvItem { ID = int.Parse(item["category_id"].ToString()), Name = item["category_name"].ToString(), Typ = lvType.LiveCategory });
                }
            }
            

            return res;
        }
        public List<lvItem> getVodCategories()
        {
            var res = new List<lvItem>();
            // Unlike the live version, a body that is not an array makes JArray.Parse throw out of
            // this method.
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
                // Every element needs stream_id, name, stream_icon and category_id. A JSON null
                // stream_icon becomes an empty string through JValue.ToString, and lvItem.Logo_
                // then swaps in a default icon.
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
                // Same fields as getStreams, plus container_extension copied into
                // ContainerExtension.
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
                // Series take their ID from series_id and their Logo from cover, not from
                // stream_id and stream_icon.
                res.Add(new lvItem { ID = int.Parse(item["series_id"].ToString()), Name = item["name"].ToString(), Logo = item["cover"].ToString(), CategoryID = int.Parse(item["category_id"].ToString()), Typ = lvType.Series });
            }
            return res;
        }
    }
}
