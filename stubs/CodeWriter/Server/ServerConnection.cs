// Stand-in for the game's server connection, CodeWriter.Server.ServerConnection (plain
// replacement, no network). It answers the calls OfflineServer sends from a server-side file of
// its own, "server.json" in Application.persistentDataPath; what was uploaded is what comes back.
// The file is read on every call, so a test may write it to play another device. Its shape:
//   {"nextUserId": 2,
//    "users": {"<sign-in token>": {"userId": 1, "hash": "...", "best": 5, "gold": 10,
//                                  "tickets": 2, "data": "{...}"}}}
// Calls:
//   authGooglePlay {token}                        -> {userId}; signs in (one user per token)
//   getUserDataHash                               -> {hash} ({} before any upload)
//   getUserData                                   -> {hash, data, best, gold, tickets} as uploaded
//   setUserData {best, gold, tickets, data, hash} -> {hash}; replaces the stored fields
// A call before sign-in, an empty token or an unknown method fails with
// ServerConnectionException. The api URL and crypt key are not used.
using System;
using System.IO;
using System.Text;
using CodeWriter.Async;
using CodeWriter.Serialization.Json;
using UnityEngine;

namespace CodeWriter.Server
{
    public sealed class ServerConnection
    {
        public const string FileName = "server.json";

        private static readonly string[] UserFields = { "hash", "data", "best", "gold", "tickets" };

        private string m_token;

        public ServerConnection(string apiUrl, string cryptKey)
        {
            userId = -1;
        }

        public bool isAuthenticated
        {
            get { return m_token != null; }
        }

        public int userId { get; private set; }

        public Future<JSONObject> Send(string method)
        {
            return Send(method, null);
        }

        public Future<JSONObject> Send(string method, JSONObject args)
        {
            return Future.Run<JSONObject>(() => Answer(method, args ?? JSONObject.CreateObject()));
        }

        private JSONObject Answer(string method, JSONObject args)
        {
            var db = ReadFile();
            var users = db["users"] as JSONObject;
            if (users == null)
            {
                users = JSONObject.CreateObject();
                db.AddField("users", users);
            }

            var response = JSONObject.CreateObject();

            if (method == "authGooglePlay")
            {
                var token = args["token"] as string;
                if (string.IsNullOrEmpty(token))
                {
                    throw new ServerConnectionException("authGooglePlay: no token");
                }

                var user = users[token] as JSONObject;
                if (user == null)
                {
                    var next = db["nextUserId"] == null ? 1 : Convert.ToInt32(db["nextUserId"]);
                    user = JSONObject.CreateObject();
                    user.AddField("userId", next);
                    users.AddField(token, user);
                    db.AddField("nextUserId", next + 1);
                    WriteFile(db);
                }

                m_token = token;
                userId = Convert.ToInt32(user["userId"]);
                response.AddField("userId", userId);
                return response;
            }

            if (!isAuthenticated)
            {
                throw new ServerConnectionException(method + ": not authenticated");
            }

            var current = users[m_token] as JSONObject;
            if (current == null)
            {
                m_token = null;
                userId = -1;
                throw new ServerConnectionException(method + ": unknown user");
            }

            switch (method)
            {
                case "getUserDataHash":
                    if (current.HasField("hash"))
                    {
                        response.AddField("hash", current["hash"]);
                    }
                    return response;

                case "getUserData":
                    foreach (var field in UserFields)
                    {
                        if (current.HasField(field))
                        {
                            response.AddField(field, current[field]);
                        }
                    }
                    return response;

                case "setUserData":
                    foreach (var field in UserFields)
                    {
                        if (args.HasField(field))
                        {
                            current.AddField(field, args[field]);
                        }
                        else
                        {
                            current.RemoveField(field);
                        }
                    }
                    WriteFile(db);
                    response.AddField("hash", current["hash"]);
                    return response;

                default:
                    throw new ServerConnectionException("unknown method " + method);
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static JSONObject ReadFile()
        {
            var path = FilePath;
            if (!File.Exists(path))
            {
                return JSONObject.CreateObject();
            }
            try
            {
                return JSONObject.Parse(File.ReadAllText(path, Encoding.UTF8));
            }
            catch (Exception ex)
            {
                throw new ServerConnectionException("server file unreadable: " + ex.Message);
            }
        }

        private static void WriteFile(JSONObject db)
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temp = path + ".tmp";
            File.WriteAllText(temp, db.Stringify(), new UTF8Encoding(false));
            File.Move(temp, path, true);
        }
    }
}
