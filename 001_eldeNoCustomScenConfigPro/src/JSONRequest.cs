/*
 * Asks the update service whether a newer configurator exists and raises ConfiguratorUpdateHandler
 * when the reply names a download URL. Main subscribes before it calls appUpdate, and it calls
 * appUpdate only when the startup connection test succeeded.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Windows.Forms;

namespace _eldeNo_CustomScenConfigPro
{
    class JSONRequest
    {

        public void appUpdate()
        {
            Uri uri = new Uri(Configuration.API + "action=AppUpdate");
            // Serialized as a JSON object with Version and Scenery fields, for example
            // {"Version":1234,"Scenery":"title"}, using the values that Main and Scenery stored in
            // Configuration.
            string req = JsonConvert.SerializeObject(new JSONAppRequestModel { Scenery = Configuration.Scenery, Version = Configuration.ConfiguratorVersion });
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.UserAgent] = "eldeNoSceneryConfiguratorPro";
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.Headers[HttpRequestHeader.ContentEncoding] = "UTF-8";
                // WebClient posts the string when no method is given. The reply arrives later in
                // Client_UploadStringCompletedApp.
                client.UploadStringAsync(uri, req);
                client.UploadStringCompleted += Client_UploadStringCompletedApp;
            }
        }

        void Client_UploadStringCompletedApp(object sender, UploadStringCompletedEventArgs e)
        {
            // Network errors, replies that cannot be parsed and replies without a URL all end here
            // without raising the event.
            if (e.Error == null)
            {
                JSONAppResponseModel Resp = new JSONAppResponseModel();
                try
                {
                    Resp = JsonConvert.DeserializeObject<JSONAppResponseModel>(e.Result);
                }
                catch
                {
                    Resp = null;
                }
                if (Resp != null && Resp.Url != null && Resp.Url != String.Empty)
                {
                    ConfiguratorUpdateEvent evArg = new ConfiguratorUpdateEvent();
                    evArg.Resp = Resp;
                    ConfiguratorUpdateHandler(this, evArg);
                }
            }
        }

        public class ConfiguratorUpdateEvent : EventArgs
        {
            public JSONAppResponseModel Resp { get; set; }
        }
        public event EventHandler<ConfiguratorUpdateEvent> ConfiguratorUpdateHandler;


    }
}
