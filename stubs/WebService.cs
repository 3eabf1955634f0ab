// Stand-in for the app's web service, on 127.0.0.1: GET answers the JSON file of apps
// ([{"Name","Description","Icon","Package","Version"}]); a POST with form field PackageID answers that
// package's Version as text (empty when unknown).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

public class WebService : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string appsFile;

    public WebService(string appsFile, int port)
    {
        this.appsFile = appsFile;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Serve();
    }

    async void Serve()
    {
        try
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                string apps = File.ReadAllText(appsFile), reply = apps;
                if (context.Request.HttpMethod == "POST")
                {
                    string packageId = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd())["PackageID"];
                    reply = JArray.Parse(apps).FirstOrDefault(app => (string)app["Package"] == packageId)?["Version"]?.ToString() ?? "";
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
        catch (ObjectDisposedException) { }
        catch (HttpListenerException) { }
    }

    public void Dispose() => listener.Close();
}
