// Stand-in for the sign-in and storage servers: users, sign-in codes, tokens, projects and files, in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CloudServices
{
    /// <summary>
    /// What the servers know. Only users given at start can sign in. Every member locks the store,
    /// so the listener's requests may come from several threads.
    /// </summary>
    public class CloudStore
    {
        private readonly object sync = new object();
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, string> refreshTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, StoredItem> items = new Dictionary<string, StoredItem>();

        public void AddUser(string userName, string password)
        {
            lock (sync) { passwords[userName] = password; }
        }

        public bool CheckPassword(string userName, string password)
        {
            lock (sync)
            {
                string known;
                return userName != null && passwords.TryGetValue(userName, out known) && known == password;
            }
        }

        /// <summary>
        /// A one-time code that the token endpoint exchanges for tokens of this user.
        /// </summary>
        public string IssueCode(string userName)
        {
            lock (sync)
            {
                string code = NewId();
                codes[code] = userName;
                return code;
            }
        }

        /// <summary>
        /// The user of a code, which can be used once; null if it is unknown.
        /// </summary>
        public string RedeemCode(string code)
        {
            lock (sync)
            {
                string userName;
                if (code == null || !codes.TryGetValue(code, out userName)) return null;
                codes.Remove(code);
                return userName;
            }
        }

        /// <summary>
        /// A new access and refresh token pair for the user: [access, refresh].
        /// </summary>
        public string[] IssueTokens(string userName)
        {
            lock (sync)
            {
                string access = NewId();
                string refresh = NewId();
                accessTokens[access] = userName;
                refreshTokens[refresh] = userName;
                return new[] { access, refresh };
            }
        }

        /// <summary>
        /// The user of a refresh token, which can be used once; null if it is unknown.
        /// </summary>
        public string RedeemRefreshToken(string refreshToken)
        {
            lock (sync)
            {
                string userName;
                if (refreshToken == null || !refreshTokens.TryGetValue(refreshToken, out userName)) return null;
                refreshTokens.Remove(refreshToken);
                return userName;
            }
        }

        public string UserOfAccessToken(string accessToken)
        {
            lock (sync)
            {
                string userName;
                return accessToken != null && accessTokens.TryGetValue(accessToken, out userName) ? userName : null;
            }
        }

        public StoredItem Add(StoredItem item)
        {
            lock (sync)
            {
                item.Id = NewId();
                item.Created = item.Modified = DateTime.UtcNow;
                items[item.Id] = item;
                return item;
            }
        }

        /// <summary>
        /// The item if it exists and belongs to the user, else null.
        /// </summary>
        public StoredItem Find(string id, string ownerId)
        {
            lock (sync)
            {
                StoredItem item;
                return id != null && items.TryGetValue(id, out item) && item.OwnerId == ownerId ? item : null;
            }
        }

        public List<StoredItem> Children(string parentId, string ownerId)
        {
            lock (sync)
            {
                return items.Values.Where(i => i.ParentId == parentId && i.OwnerId == ownerId).OrderBy(i => i.Created).ToList();
            }
        }

        /// <summary>
        /// Removes the item and what it holds.
        /// </summary>
        public void Remove(StoredItem item)
        {
            lock (sync)
            {
                foreach (StoredItem child in items.Values.Where(i => i.ParentId == item.Id).ToList())
                {
                    items.Remove(child.Id);
                }
                items.Remove(item.Id);
            }
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
