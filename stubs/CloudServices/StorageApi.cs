// Stand-in for the project-storage (PLM orchestrator) server of 005: projects and Base64 files, per user, in memory.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    /// <summary>
    /// GET/POST /plm/projects, GET/DELETE /plm/projects/{id} (a project with its files),
    /// POST /plm/projects/{id}/encodedfile, PUT /plm/files/{id}/encodedfile (files as Base64 in
    /// JSON), GET /plm/files/{id}/content (the raw bytes). The Authorization header holds the
    /// token of the password grant; without a known one the call gets 401.
    /// </summary>
    public class StorageApi
    {
        private readonly CloudStore store;

        public StorageApi(CloudStore store)
        {
            this.store = store;
        }

        public void Serve(Exchange exchange)
        {
            string user = store.UserOfAccessToken(exchange.AccessToken);
            if (user == null)
            {
                exchange.Send(HttpStatusCode.Unauthorized, new { error = "invalid_token" });
                return;
            }
            string[] path = exchange.Segments;
            string collection = path.Length > 1 ? path[1] : null;
            string id = path.Length > 2 ? path[2] : null;
            string action = path.Length > 3 ? path[3] : null;
            StoredItem item = store.Find(id, user);

            if (collection == "projects" && id == null && exchange.Method == "GET")
            {
                exchange.Send(HttpStatusCode.OK, new JObject(new JProperty("Project",
                    new JArray(store.Children(null, user).Select(ProjectJson)))));
            }
            else if (collection == "projects" && id == null && exchange.Method == "POST")
            {
                JObject body = exchange.Json;
                StoredItem project = store.Add(new StoredItem
                {
                    OwnerId = user,
                    Name = (string)body["title"],
                    Description = (string)body["description"]
                });
                exchange.Send(HttpStatusCode.OK, new JObject(new JProperty("project", ProjectJson(project))));
            }
            else if (item == null)
            {
                exchange.Send(HttpStatusCode.NotFound, new { error = "not_found" });
            }
            else if (collection == "projects" && action == null && exchange.Method == "GET")
            {
                JObject project = ProjectJson(item);
                project["files"] = new JArray(store.Children(item.Id, user).Select(FileJson));
                exchange.Send(HttpStatusCode.OK, project);
            }
            else if (collection == "projects" && action == null && exchange.Method == "DELETE")
            {
                store.Remove(item);
                exchange.Send(HttpStatusCode.OK, new JObject(new JProperty("project", ProjectJson(item))));
            }
            else if (collection == "projects" && action == "encodedfile" && exchange.Method == "POST")
            {
                StoredItem file = store.Add(new StoredItem { ParentId = item.Id, OwnerId = user });
                SaveFile(exchange, file);
            }
            else if (collection == "files" && action == "encodedfile" && exchange.Method == "PUT")
            {
                SaveFile(exchange, item);
            }
            else if (collection == "files" && action == "content" && exchange.Method == "GET")
            {
                exchange.Send(HttpStatusCode.OK, item.Content ?? new byte[0], item.MimeType ?? "application/octet-stream");
            }
            else
            {
                exchange.Send(HttpStatusCode.NotFound, new { error = "not_found" });
            }
        }

        private static void SaveFile(Exchange exchange, StoredItem file)
        {
            JObject body = exchange.Json;
            file.Name = (string)body["fileName"];
            file.MimeType = (string)body["mimeType"];
            file.Description = (string)body["description"];
            file.Content = Convert.FromBase64String((string)body["encodedData"] ?? "");
            file.Modified = DateTime.UtcNow;
            exchange.Send(HttpStatusCode.OK, new JObject(new JProperty("configurationFile", FileJson(file))));
        }

        private static JObject ProjectJson(StoredItem project)
        {
            return new JObject(
                new JProperty("id", project.Id),
                new JProperty("ownerId", project.OwnerId),
                new JProperty("title", project.Name),
                new JProperty("description", project.Description));
        }

        private static JObject FileJson(StoredItem file)
        {
            return new JObject(
                new JProperty("id", file.Id),
                new JProperty("fileName", file.Name),
                new JProperty("mimeType", file.MimeType),
                new JProperty("description", file.Description));
        }
    }
}
