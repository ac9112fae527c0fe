/*
 * Keeps the player's saved data in step with a remote API after Google Play login. Local data
 * lives in a JsonFileStorage, and every dataSaved event triggers an upload while the connection is
 * authenticated. Uploads and downloads split the data into a few top-level fields plus one JSON
 * string holding the rest. An MD5 hash, stored in PlayerPrefs per user id, lets an unchanged
 * upload be skipped and lets the server be asked whether its copy differs.
 */
using System;
using System.Text;
using CodeWriter;
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Serialization.Json;
using CodeWriter.Server;
using CodeWriter.Storage.Json;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.logic.server
{
    public class OfflineServer : IServer
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof (OfflineServer));
        /// <summary>
        /// Keys sent as separate top-level request fields instead of inside the packed "data"
        /// string; GetDataFromResponse reads the same keys back, so both directions rely on this
        /// one list.
        /// </summary>
        private static readonly string[] ROOT_FIELDS = new[] {"best", "gold", "tickets"};

        private readonly ServerConnection m_connection;

        /// <summary>
        /// Resolved in the field initializer, which runs before the constructor body subscribes to
        /// dataSaved; the cast throws InvalidCastException if the registered IStorage is another
        /// type.
        /// </summary>
        private readonly JsonFileStorage m_storage =
            (JsonFileStorage) Locator.Resolve<CodeWriter.Storage.IStorage>();

        private readonly int m_timeout;

        public OfflineServer(string apiUrl, string cryptKey, int timeout = 5)
        {
            m_connection = new ServerConnection(apiUrl, cryptKey);
            m_timeout = timeout;

            m_storage.dataSaved += OnStorageDataSaved;
        }

        /// <summary>
        /// The PlayerPrefs key includes userId, so each user id keeps its own hash; the getter
        /// gives null when none was stored.
        /// </summary>
        public string userDataHash
        {
            get { return PlayerPrefs.GetString("Server.userDataHash" + userId, null); }
            private set { PlayerPrefs.SetString("Server.userDataHash" + userId, value); }
        }

        /// <summary>
        /// -1 when no id has been stored yet.
        /// </summary>
        public int userId
        {
            get { return PlayerPrefs.GetInt("Server.userId", -1); }
            private set { PlayerPrefs.SetInt("Server.userId", value); }
        }

        public bool isAuthenticated
        {
            get { return m_connection.isAuthenticated; }
        }

        private void OnStorageDataSaved()
        {
            // The returned Future is not waited on, so the save handler returns before the upload
            // finishes.
            if (m_connection.isAuthenticated)
            {
                UploadUserData();
            }
        }

        public Future AuthGooglePlay(string token)
        {
            return Future.Run(() =>
            {
                var obj = JSONObject.CreateObject();
                obj.AddField("token", token);

                m_log.Debug("AuthGooglePlay");

                // On success the connection's user id is copied into PlayerPrefs, which also
                // changes which stored hash userDataHash reads. Connection errors come back as
                // ServerException with the same message.
                return m_connection.Send("authGooglePlay", obj)
                    .Then((response) => { userId = m_connection.userId; })
                    .Timeout(m_timeout, () => Future.Value<JSONObject>(null))
                    .Catch<ServerConnectionException>((ex) => { throw new ServerException(ex.Message); });
            });
        }

        public Future<bool> CheckUserDataChangedOnServer()
        {
            return Future.Run<bool>(() =>
            {
                // Not being logged in counts as unchanged rather than as an error.
                if (!m_connection.isAuthenticated)
                {
                    return Future.Value(false);
                }

                m_log.Debug("CheckUserDataChangedOnServer");

                return m_connection.Send("getUserDataHash")
                    .Then((response) =>
                    {
                        var hash = userDataHash;
                        var modified = (string) response["hash"];
                        // True only when the server sends a hash that differs from the stored one:
                        // server "ab" with stored null gives true, while server null gives false.
                        return Future.Value(modified != null && modified != hash);
                    })
                    .Timeout(m_timeout, () => Future.Value(false))
                    .Catch<ServerConnectionException>((ex) => { throw new ServerException(ex.Message); });
            });
        }

        public Future DownloadUserData()
        {
            return Future.Run(() =>
            {
                if (!m_connection.isAuthenticated)
                {
                    throw new ServerException(ServerErrorCode.NotAuthenticated);
                }

                m_log.Debug("DownloadUserData");

                return m_connection.Send("getUserData")
                    .Then((response) =>
                    {
                        // The hash is removed before unpacking, so it is not written into storage
                        // with the game fields.
                        var hash = (string) response["hash"];
                        response.RemoveField("hash");

                        var data = GetDataFromResponse(response);

                        m_storage.SetData(data);
                        // The stored hash changes only after the new data has been handed to
                        // storage.
                        UpdateUserDataHash(hash);
                    })
                    .Timeout(m_timeout, () => Future.Value<JSONObject>(null))
                    .Catch<ServerConnectionException>((ex) => { throw new ServerException(ex.Message); });
            });
        }

        public Future UploadUserData()
        {
            return Future.Run(() =>
            {
                if (!m_connection.isAuthenticated)
                {
                    throw new ServerException(ServerErrorCode.NotAuthenticated);
                }

                var data = m_storage.GetData();
                var hash = MD5.Calculate(data.Stringify());

                // A matching hash means the server already holds this data, so no request is sent.
                if (userDataHash == hash)
                {
                    m_log.Debug("UploadUserData: not changed.");
                    return Future.Value();
                }

                m_log.DebugFormat("UploadUserData: hash={0}", hash);

                var request = JSONObject.CreateObject();
                PutDataToRequest(request, data);
                request.AddField("hash", hash);

                return m_connection.Send("setUserData", request)
                    .Then((response) =>
                    {
                        var modifiedHash = (string) response["hash"];
                        // The stored hash is the one the server returns, not the one computed
                        // above.
                        UpdateUserDataHash(modifiedHash);
                    })
                    .Timeout(m_timeout, () => Future.Value<JSONObject>(null))
                    .Catch<ServerConnectionException>((ex) => { throw new ServerException(ex.Message); });
            });
        }

        /// <summary>
        /// For data {"best":10,"gold":5,"skin":"a"} the request gets best=10 and gold=5 as fields
        /// plus data as the string {"skin":"a"}; root keys absent from data are not sent.
        /// </summary>
        private void PutDataToRequest(JSONObject request, JSONObject data)
        {
            var localData = JSONObject.CreateObject();

            foreach (var item in data)
            {
                var key = item.Key;
                var value = item.Value;

                if (Array.IndexOf(ROOT_FIELDS, key) != -1)
                {
                    request.AddField(key, value);
                }
                else
                {
                    localData.AddField(key, value);
                }
            }

            request.AddField("data", localData.Stringify());
        }

        private JSONObject GetDataFromResponse(JSONObject response)
        {
            // Reverses PutDataToRequest: parses the data string, then adds each root field from
            // the response, whether or not it is present there.
            var data = JSONObject.Parse((string) response["data"]);

            foreach (var key in ROOT_FIELDS)
            {
                data.AddField(key, response[key]);
            }

            return data;
        }

        private void UpdateUserDataHash(string hash)
        {
            userDataHash = hash;
        }
    }
}
