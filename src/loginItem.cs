/*
 * One saved server login, serialised to servers.json. Typ chooses whether M3UUrl or Url, Port,
 * Username and Password describe the server.
 */
namespace ValnoRo
{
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

    public enum loginType
    {
        M3U,
        API
    }
}
