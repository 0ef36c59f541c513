// The app web API of the stand-in (WebAPI_App_Path), its fields in a POST's form body: action=Find lists the apps of www/apps.json
// with the user's install state (IsState) and picture address (Picurl, served from
// www/AppFiles/<ID>.png), action=Add and action=Delete install and uninstall an app for that user.
// Install states are kept in memory.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PortalServer
{
    public partial class Server
    {
        private readonly HashSet<string> installed = new HashSet<string>();

        private void AppApi(HttpListenerContext context)
        {
            var query = Form(context);
            string userId = query["UserID"];
            string result;
            lock (installed)
            {
                switch (query["action"])
                {
                    case "Find":
                        JsonArray apps = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, "apps.json"))).AsArray();
                        foreach (JsonNode app in apps)
                        {
                            app["IsState"] = installed.Contains(userId + "/" + app["ID"]) ? "1" : "0";
                            // The app's picture on this server's own address, in the last field the client reads.
                            app["Picurl"] = "|||||http://" + context.Request.Url.Authority + "/AppFiles/" + app["ID"] + ".png";
                        }
                        result = new JsonObject { ["isLogin"] = "true", ["msg"] = apps }.ToJsonString();
                        break;
                    case "Add":
                        installed.Add(userId + "/" + query["AppID"]);
                        result = "{\"isState\":\"true\"}";
                        break;
                    case "Delete":
                        installed.Remove(userId + "/" + query["AppID"]);
                        result = "{\"isState\":\"true\"}";
                        break;
                    default:
                        result = "{\"isState\":\"false\"}";
                        break;
                }
            }
            Send(context.Response, result, "application/json");
        }
    }
}
