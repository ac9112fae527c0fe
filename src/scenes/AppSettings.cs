/*
 * ScriptableObject asset, creatable from the editor's asset menu, holding server endpoints and
 * encryption key strings, the local progress file path, application name and build number, config
 * URLs, advertising keys and an update link. Each value is set in the inspector and exposed only
 * through a read-only property.
 */
using UnityEngine;

namespace Assets.game.scenes {
  [CreateAssetMenu]
  public sealed class AppSettings : ScriptableObject {
    [Header("Server")]
    [SerializeField] private string m_serverApiUrl;

    [SerializeField] private string m_serverCryptKey;

    /// <summary>
    /// Default used unless the asset overrides it in the inspector.
    /// </summary>
    [SerializeField] private string m_progressPath = "UserLocalData.dat";

    [SerializeField] private string m_progressCryptKey;
    
    [Header("Config")]
    [SerializeField] private string m_applicationName;

    [SerializeField] private int m_applicationBuild;

    [SerializeField] private string m_serverVersionUrl;

    [SerializeField] private string m_serverConfigUrl;

    [SerializeField] private string m_dataCryptKey;

    [Header("Appodeal")]
    [SerializeField] private string m_appodealKey;
    [SerializeField] private string m_appodealProductionKey;

    [Header("Updates")]
    [SerializeField] private string m_updateLink;

    public string
    serverApiUrl => m_serverApiUrl;

    public string
    serverCryptKey => m_serverCryptKey;

    public string
    progressPath => m_progressPath;

    public string
    progressCryptKey => m_progressCryptKey;

    public string
    applicationName => m_applicationName;

    public int
    applicationBuild => m_applicationBuild;

    public string
    serverVersionUrl => m_serverVersionUrl;

    public string
    serverConfigUrl => m_serverConfigUrl;

    public string
    dataCryptKey => m_dataCryptKey;

    /// <summary>
    /// Backed by m_appodealProductionKey.
    /// </summary>
    public string
    appodealKey => m_appodealProductionKey;

    public string
    updateLink => m_updateLink;
  }
}
