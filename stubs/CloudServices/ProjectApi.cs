// Stand-in for the cloud-project service of 069: projects and their files, per user, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    /// <summary>
    /// GET/POST /spim/items (the user's projects), GET /spim/items/{id}/childItems (its files),
    /// DELETE /spim/items/{id}, POST /spim-document/items/{id}/childItems (upload, JSON with the
    /// bytes), GET /spim-document/items/{id}/content (download). A call without a known token
    /// gets 401.
    /// </summary>
    public class ProjectApi
    {
        private const string DateFormat = "yyyy-MM-ddTHH:mm:sszzz";
        private readonly CloudStore store;

        public ProjectApi(CloudStore store)
        {
            this.store = store;
        }

        public void Serve(Exchange exchange)
        {
            string user = store.UserOfAccessToken(exchange.AccessToken);
            if (user == null)
            {
                exchange.Send(HttpStatusCode.Unauthorized, new { status = "error", statuscode = 401, message = "invalid token" });
                return;
            }
            string[] path = exchange.Segments;
            string id = path.Length > 2 ? path[2] : null;
            string action = path.Length > 3 ? path[3] : null;
            bool document = path[0] == "spim-document";

            if (id == null && !document && exchange.Method == "GET")
            {
                SendObjects(exchange, store.Children(null, user));
            }
            else if (id == null && !document && exchange.Method == "POST")
            {
                CreateProject(exchange, user);
            }
            else if (store.Find(id, user) == null)
            {
                exchange.Send(HttpStatusCode.NotFound, new { status = "error", statuscode = 404, message = "item not found" });
            }
            else if (action == "childItems" && !document && exchange.Method == "GET")
            {
                SendObjects(exchange, store.Children(id, user));
            }
            else if (action == null && !document && exchange.Method == "DELETE")
            {
                store.Remove(store.Find(id, user));
                SendResponse(exchange, id, "deleted");
            }
            else if (action == "childItems" && document && exchange.Method == "POST")
            {
                Upload(exchange, user, id);
            }
            else if (action == "content" && document && exchange.Method == "GET")
            {
                StoredItem file = store.Find(id, user);
                exchange.Send(HttpStatusCode.OK, file.Content ?? new byte[0], file.MimeType ?? "application/octet-stream");
            }
            else
            {
                exchange.Send(HttpStatusCode.NotFound, new { status = "error", statuscode = 404, message = "not found" });
            }
        }

        private void CreateProject(Exchange exchange, string user)
        {
            JObject body = exchange.Json;
            StoredItem project = store.Add(new StoredItem
            {
                OwnerId = user,
                Name = (string)body["itemName"],
                Client = (string)body["company"],
                Description = (string)body["description"],
                StartDate = (string)body["startDate"],
                EndDate = (string)body["endDate"]
            });
            SendResponse(exchange, project.Id, "created");
        }

        private void Upload(Exchange exchange, string user, string projectId)
        {
            JObject body = exchange.Json;
            JToken content = body["content"];
            byte[] bytes = content == null ? new byte[0]
                : content.Type == JTokenType.Array ? content.Select(b => (byte)b).ToArray()
                : Convert.FromBase64String((string)content);
            StoredItem file = store.Add(new StoredItem
            {
                ParentId = projectId,
                OwnerId = user,
                Name = (string)body["documentName"],
                MimeType = (string)body["fileType"],
                Description = (string)body["description"],
                Content = bytes
            });
            SendResponse(exchange, file.Id, "uploaded");
        }

        private static void SendResponse(Exchange exchange, string id, string message)
        {
            exchange.Send(HttpStatusCode.OK, new { status = "success", objectId = id, message = message, statuscode = 200 });
        }

        private static void SendObjects(Exchange exchange, List<StoredItem> items)
        {
            exchange.Send(HttpStatusCode.OK, new
            {
                status = "success",
                statuscode = 200,
                spimTotalObjectCount = items.Count,
                spimObject = items.Select(i => new
                {
                    name = i.Name,
                    title = i.Name,
                    description = i.Description,
                    client = i.Client,
                    status = "active",
                    startDate = i.StartDate,
                    endDate = i.EndDate,
                    path = i.IsProject ? "/" + i.Name : "/" + i.ParentId + "/" + i.Name,
                    owner = i.OwnerId,
                    ownerName = i.OwnerId,
                    createdDate = i.Created.ToString(DateFormat),
                    lastModificationDate = i.Modified.ToString(DateFormat),
                    objectId = i.Id,
                    objectType = i.IsProject ? "Project" : "Document",
                    isSharedItem = false
                }).ToArray()
            });
        }
    }
}
