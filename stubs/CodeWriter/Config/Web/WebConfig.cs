// Stand-in for the framework's CodeWriter.Config.Web.WebConfig (plain replacement): config files
// fetched over HTTP (System.Net.Http) from the two AppSettings URLs, the bundled config for
// anything not fetched. Empty URLs, network errors, timeouts and bad answers all fall back to
// the bundled config; the returned futures never fail.
//
// What the URLs must answer (GET, query "?app=<appName>&build=<appBuild>" appended):
//   version URL: {"build": <latest application build>}; an update is available when that build
//                is greater than the running one.
//   config URL:  {"version": <config version>, "files": {"settings.json": {...}, ...}}; each
//                entry is the whole content of the config file of that name. Files left out stay
//                the bundled ones.
// Each answer is either that JSON text or the JSON text XORed with the data crypt key, as Base64.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using CodeWriter.Async;
using CodeWriter.Security.Crypt;
using OEPFramework;
using UnityEngine;

namespace CodeWriter.Config.Web
{
    public sealed class WebConfig : IConfig
    {
        private const double TimeoutSeconds = 10;

        private static HttpClient m_client;

        private readonly string m_appName;
        private readonly int m_appBuild;
        private readonly string m_versionUrl;
        private readonly string m_configUrl;
        private readonly XorCrypt m_crypt;
        private readonly IConfig m_fallback;
        private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();
        private int m_version;

        public WebConfig(string appName, int appBuild, string serverVersionUrl, string serverConfigUrl,
            XorCrypt crypt, IConfig fallback)
        {
            m_appName = appName;
            m_appBuild = appBuild;
            m_versionUrl = serverVersionUrl;
            m_configUrl = serverConfigUrl;
            m_crypt = crypt;
            m_fallback = fallback;
        }

        public int build
        {
            get { return m_appBuild; }
        }

        public int version
        {
            get { return m_texts.Count > 0 ? m_version : m_fallback.version; }
        }

        public RawNode GetRawNode(string name)
        {
            string text;
            if (m_texts.TryGetValue(name, out text))
            {
                return ConfigText.ToRawNode(name, text);
            }
            return m_fallback.GetRawNode(name);
        }

        public T GetScriptableObject<T>(string name) where T : ScriptableObject
        {
            string text;
            if (m_texts.TryGetValue(name, out text))
            {
                return ConfigText.ToScriptableObject<T>(text);
            }
            return m_fallback.GetScriptableObject<T>(name);
        }

        // True when the server names a newer build; false when it does not or cannot be asked.
        public Future<bool> CheckVersion()
        {
            if (string.IsNullOrEmpty(m_versionUrl))
            {
                return Future.Value(false);
            }

            var completer = new Completer<bool>();
            Fetch(m_versionUrl, body =>
            {
                var update = false;
                if (body != null)
                {
                    try
                    {
                        using (var doc = JsonDocument.Parse(body))
                        {
                            JsonElement latest;
                            if (doc.RootElement.TryGetProperty("build", out latest))
                            {
                                update = latest.GetInt32() > m_appBuild;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogWarning("WebConfig: bad version answer: " + ex.Message);
                    }
                }
                completer.Complete(update);
            });
            return completer.future;
        }

        // Fetches the named files; completes once they are in use or the bundled ones are kept.
        public Future Load(string[] names)
        {
            if (string.IsNullOrEmpty(m_configUrl))
            {
                return Future.Value();
            }

            var completer = new Completer();
            Fetch(m_configUrl, body =>
            {
                if (body != null)
                {
                    try
                    {
                        Apply(body, names);
                    }
                    catch (Exception ex)
                    {
                        m_texts.Clear();
                        Debug.LogWarning("WebConfig: bad config answer, using the bundled config: " + ex.Message);
                    }
                }
                completer.Complete();
            });
            return completer.future;
        }

        private void Apply(string body, string[] names)
        {
            var texts = new Dictionary<string, string>();
            int version = 0;
            using (var doc = JsonDocument.Parse(body))
            {
                JsonElement v;
                if (doc.RootElement.TryGetProperty("version", out v))
                {
                    version = v.GetInt32();
                }

                JsonElement files;
                if (doc.RootElement.TryGetProperty("files", out files))
                {
                    foreach (var name in names)
                    {
                        JsonElement file;
                        if (files.TryGetProperty(name, out file))
                        {
                            var text = file.GetRawText();
                            ConfigText.ToRawNode(name, text);
                            texts[name] = text;
                        }
                    }
                }
            }

            m_texts.Clear();
            foreach (var pair in texts)
            {
                m_texts.Add(pair.Key, pair.Value);
            }
            m_version = version;
        }

        // GETs the URL off the main thread and hands the decoded body (null on any failure) to
        // done on the main thread, from the next engine frame update.
        private void Fetch(string url, Action<string> done)
        {
            Task<string> task;
            try
            {
                if (m_client == null)
                {
                    m_client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
                }
                var separator = url.IndexOf('?') >= 0 ? "&" : "?";
                var full = url + separator + "app=" + Uri.EscapeDataString(m_appName ?? string.Empty)
                    + "&build=" + m_appBuild;
                task = m_client.GetStringAsync(full);
            }
            catch (Exception ex)
            {
                Debug.LogWarning("WebConfig: cannot fetch " + url + ": " + ex.Message);
                done(null);
                return;
            }

            Action poll = null;
            poll = () =>
            {
                // The host runs frames faster than real time, so the next frame waits for the
                // answer (at most the timeout): it always comes at the same game time.
                ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
                EngineHost.frameUpdate -= poll;

                string body = null;
                if (task.Status == TaskStatus.RanToCompletion)
                {
                    body = Decode(task.Result);
                }
                else
                {
                    var error = task.Exception != null ? task.Exception.GetBaseException().Message : "timed out";
                    Debug.LogWarning("WebConfig: cannot fetch " + url + ": " + error);
                }
                done(body);
            };
            EngineHost.frameUpdate += poll;
        }

        private string Decode(string body)
        {
            try
            {
                var text = body.Trim();
                if (!text.StartsWith("{") && m_crypt != null)
                {
                    text = m_crypt.DecryptString(text);
                }
                return text;
            }
            catch (Exception ex)
            {
                Debug.LogWarning("WebConfig: cannot decode answer: " + ex.Message);
                return null;
            }
        }
    }
}
