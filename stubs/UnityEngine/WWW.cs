// Stand-in for the engine's WWW: a real HTTP GET in the background. The game's servers are fixed
// hosts that don't resolve here, so the setting WWW_HOSTS ("host=scheme://address[:port],...") maps
// a host name to a server on this machine.
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private readonly Task _request;

        public WWW(string url)
        {
            this.url = url;
            _request = Task.Run(() => Get(MapHost(url)));
        }

        public string url { get; }

        public bool isDone
        {
            get { return _request.IsCompleted; }
        }

        public string error { get; private set; }

        public byte[] bytes { get; private set; } = new byte[0];

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        private async Task Get(string address)
        {
            try
            {
                using (var response = await Client.GetAsync(address))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>
        /// Unity sends the request to the URL as given; here a host listed in WWW_HOSTS takes the
        /// mapped scheme, host and port, the path and query stay, and unlisted hosts are not
        /// remapped.
        /// </summary>
        private static string MapHost(string url)
        {
            var uri = new UriBuilder(url);
            var mapping = (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Split('='))
                .FirstOrDefault(a => a.Length == 2 && a[0].Trim() == uri.Host);
            if (mapping != null)
            {
                var address = new Uri(mapping[1].Trim());
                uri.Scheme = address.Scheme;
                uri.Host = address.Host;
                uri.Port = address.Port;
            }

            return uri.Uri.ToString();
        }
    }
}
